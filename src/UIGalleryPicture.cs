/*
 * Shows one gallery photo as a thumbnail labelled with its word in the category colour, and passes
 * edit and delete taps for that photo to AppController.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGalleryPicture : MonoBehaviour
{
    public Image thumbnail;
    public Text label;

    private GalleryImage galleryImage;
    private string description;    

    
    private Sprite sprite;

    public void SetWordPicture(GalleryImage picture)
    {
        galleryImage = picture;
        sprite = Sprite.Create(picture.image, new Rect(0f, 0f, picture.image.width, picture.image.height), new Vector2(0.5f, 0.5f));
        thumbnail.sprite = sprite;
        description = picture.description;

        // The word text and colour come from the configured categories by the stored positions, so
        // the index order must match wordCategories.
        WordCategory category = Singleton<AppController>.Instance.wordCategories[picture.categoryIndex];
        label.text = category.words[picture.wordIndex];
        label.color = category.color;
    }

    void OnDestroy()
    {
        Destroy(sprite);
    }

    public void StartGalleryEditMode()
    {
        Singleton<AppController>.Instance.ShowPictureInGalleryEditMode(galleryImage);
    }

    public void DeletePicture()
    {
        Singleton<AppController>.Instance.PrepareDeletePicture(galleryImage);        
    }
}
