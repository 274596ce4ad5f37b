/*
 * Shows a category's name and its "number/maxNumber" progress, with a background sprite chosen by
 * that number.
 */
using UnityEngine;
using UnityEngine.UI;


public class UICategoryObject : MonoBehaviour
{
    public Image Background;
    public Text Label;
    public Text Count;
    public Color color;
    public Sprite[] normalsprites;
    public Sprite[] hightlightSprites;

    private int currentNumber;

    public void SetLabel(string label)
    {
        Label.text = label;
    }

    public void SetCount(int number, int maxNumber)
    {
        Count.text = number + "/" + maxNumber;
        currentNumber = number;
    }

    public void Highlight()
    {
        // The count indexes both sprite arrays, so each needs entries for counts 0 through
        // maxNumber.
        Background.sprite = hightlightSprites[currentNumber];
    }

    public void UnHighlight()
    {
        Background.sprite = normalsprites[currentNumber];
    }
}
