/*
 * Builds one gallery block. It sets the headline, destroys earlier rows, then creates picture
 * prefabs in rows of three under the container. The created rows and pictures are kept in lists so
 * the next call can clear them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


// Script for a block in the gallery
public class UIWordController : MonoBehaviour
{
    public Text Headline;
    public Transform GalleryPictureBlockContainer;
    // Prefabs
    [Header("Prefabs")]
    public GameObject GalleryPictureBlockPrefab;
    public UIGalleryPicture GalleryPicturePrefab;
    private List<GameObject> pictureBlocks = new List<GameObject>();
    public List<UIGalleryPicture> pictureInstances = new List<UIGalleryPicture>();

    private int columnCount = 3;

    public void SetupWordBlock(string headline, params GalleryImage[] pictures)
    {
        Headline.text = headline;

        transform.SetParent(transform.parent, false);

        
        GameObject currentRowBlock = null;
        UIGalleryPicture currentPictureBlock = null;

        // Clear image list
        ClearPictureList();

        // Create the row and column object
        for (int i = 0; i < pictures.Length; i++) {
            // The float and integer quotients match only when i is a multiple of columnCount, so a
            // new row starts at 0, 3 and 6. Seven pictures give rows of 3, 3 and 1.
            if ((float) i / (float) columnCount == (i / columnCount)) {
                currentRowBlock = GameObject.Instantiate(GalleryPictureBlockPrefab);
                pictureBlocks.Add(currentRowBlock);
                currentRowBlock.transform.SetParent(this.GalleryPictureBlockContainer, false);
                currentRowBlock.transform.localScale = Vector3.one;
            }

            currentPictureBlock = GameObject.Instantiate(GalleryPicturePrefab);
            currentPictureBlock.transform.SetParent(currentRowBlock.transform, false);
            currentPictureBlock.transform.localScale = Vector3.one;

            currentPictureBlock.SetWordPicture(pictures[i]);

			pictureInstances.Add(currentPictureBlock);
        }
    }

    /// <summary>
    /// Destroying a row in Unity also destroys the pictures parented to it, and both lists are then
    /// emptied.
    /// </summary>
    public void ClearPictureList() {
        // Clear image list
        for (int i = 0; i < pictureBlocks.Count; i++) {
            Destroy(pictureBlocks[i].gameObject);
        }
        pictureBlocks.Clear();
        pictureInstances.Clear();
    }
}
