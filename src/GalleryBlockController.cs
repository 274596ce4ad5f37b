/*
 * Fills the gallery block for one category with the saved photos of each of its words, laid out in
 * rows of three picture prefabs. The container is emptied first, so repeated calls rebuild the
 * block instead of adding to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GalleryBlockController : MonoBehaviour
{
    public Text Headline;
    public Image Background;
    public Transform wordsContainer;
    public GameObject GalleryPictureBlockPrefab;
    public UIGalleryPicture GalleryPicturePrefab;

    [Header("Prefabs")]
    public UIWordController wordContainerPrefab;

    public List<UIGalleryPicture> pictureInstances = new List<UIGalleryPicture>();   

    public void SetWordPictures(WordCategory category)
    {
        string[] wordFolders = category.GetWordFolders();
        string[] words = category.GetWords();
        ClearWordList();

        Background.color = category.color;

        GalleryImage[] images;
        GameObject pictureBlock = null;
        UIGalleryPicture newPicture = null;

        int picturesPerRow = 3;
        int currentImageCount = 0;

        // Loops over wordFolders but reads words at the same index, so both arrays must have equal
        // length; words without photos add nothing.
        for(int i = 0; i < wordFolders.Length; i++)
        {
            images = Singleton<AppController>.Instance.GetImagesForWord(words[i]);

            if (images != null && images.Length > 0)
            {
                for (int j = 0; j < images.Length; j++)
                {
                    // The counter runs across all words, so rows are shared: two photos of word A
                    // and two of word B give rows A1 A2 B1, then B2.
                    if (currentImageCount % picturesPerRow == 0)
                    {
                        pictureBlock = Instantiate(GalleryPictureBlockPrefab);
                        pictureBlock.transform.SetParent(wordsContainer, false);
                        pictureBlock.transform.localScale = Vector3.one;
                    }
                    newPicture = Instantiate(GalleryPicturePrefab);
                    newPicture.transform.SetParent(pictureBlock.transform, false);
                    newPicture.transform.localScale = Vector3.one;
                    newPicture.SetWordPicture(images[j]);                    
                    pictureInstances.Add(newPicture);
                    currentImageCount++;
                }
            }
        }        
    }    

    public void ClearWordList()
    {
        // The textures were loaded for this block alone; each picture destroys its own sprite.
        foreach (UIGalleryPicture picture in pictureInstances)
        {
            Destroy(picture.thumbnail.sprite.texture);
        }
        pictureInstances.Clear();
        foreach (Transform child in wordsContainer)
        {
            Destroy(child.gameObject);
        }
    }
}
