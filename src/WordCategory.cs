/*
 * Holds a category's words with parallel question and folder arrays, its color, and a counter of
 * pictures taken capped at maxCount (5). It hands out random word indexes that differ from the
 * previous pick.
 */
using UnityEngine;

// Script to set Word categories
public class WordCategory : MonoBehaviour
{
    public string labelName;
    public string folderName;
    private int currentCount = 0;
    private int maxCount = 5;
    private int lastRandomWordIndex = -1;
    public string[] words;
    public string[] wordQuestions;
    public string[] wordFolders;
    public Color color;

    /// <summary>
    /// Once the count reaches the cap of 5, further calls do nothing.
    /// </summary>
    public void IncreaseCount() {
        if (currentCount >= maxCount) {
            return;
        }

        currentCount++;
    }

    public int GetCount() {
        return currentCount;
    }

    public int GetMaxCount() {
        return maxCount;
    }

    public void ResetCount() {
        currentCount = 0;
    }

    public int GetRandomWordIndex() {
        int wordIndex = Random.Range (0, words.Length);

        // Draws again while the pick equals the last one. With a single word the loop is skipped
        // and index 0 is returned.
        while (wordIndex == lastRandomWordIndex && words.Length > 1) {
            wordIndex = Random.Range (0, words.Length);
        }

        lastRandomWordIndex = wordIndex;

        return wordIndex;
    }

    public string GetWordByIndex(int index) {
        return words[index];
    }

    public int GetWordCount() {
        return words.Length;
    }

    public string[] GetWords() {
        return words;
    }

    public string[] GetWordFolders() {
        return wordFolders;
    }

    /// <summary>
    /// wordFolders and wordQuestions are read with the same index as words, so all three arrays
    /// must line up.
    /// </summary>
    public string GetWordPathByIndex(int index) {
        return wordFolders[index];
    }

    public string GetWordQuestionByIndex(int index) {
        return wordQuestions[index];
    }
}
