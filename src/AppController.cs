/*
 * Holds the configured word categories, the current category and word selection, the gallery index
 * and the gallery edit state, and routes user actions between the camera controller and the
 * start-screen UI manager. The gallery index is created and loaded in Awake, so images and counts
 * can only be queried after that. Deleting takes two steps: a picture is first remembered and the
 * confirm overlay shown, then the remembered picture is removed from disk and index and the
 * gallery is rebuilt.
 */
using UnityEngine;

public class AppController : Singleton<AppController>
{
    public DeviceCameraController deviceCameraController;
    public UIManagerStartscreen uiManager;

    public WordCategory[] wordCategories;

    /// <summary>
    /// Indices into wordCategories; together they pick the word a new photo is saved under.
    /// </summary>
    private int currentSelectedCategoryIndex;
    private int currentSelectedCategoryWordIndex;

    private bool galleryEditMode;
    private GalleryImage selectedImageForDelete;
    public GalleryIndex fileIndex;

    public string surveyLink = string.Empty;

    public bool GalleryEditMode
    {
        get
        {
            return galleryEditMode;
        }
    }

    void Awake()
    {
        fileIndex = new GalleryIndex();
        fileIndex.Load();
    }

    public WordCategory GetWordCategory(int index)
    {
        return wordCategories[index];
    }

    public int GetWordCategoryLength()
    {
        return wordCategories.Length;
    }

    public void IncreaseCount(int index)
    {
        wordCategories[index].IncreaseCount();
    }

    public void GoToPhotoMode()
    {
        deviceCameraController.StartCamera();
        uiManager.SwitchToTakeAPhotoPanel();
    }

    public GalleryImage[] GetImagesForWord(string word)
    {
        
        return fileIndex.GetImagesOfWord(word);
    }

    public void SetCurrentSelectedCategory(int index)
    {
        currentSelectedCategoryIndex = index;
        // Resetting the word index keeps the pair valid when the new category has fewer words than
        // the previous one.
        currentSelectedCategoryWordIndex = 0;
    }

    public void SetCurrentSelectedWord(int index)
    {
        currentSelectedCategoryWordIndex = index;
    }

    public WordCategory GetCurrentSelectedCategory()
    {
        return wordCategories[currentSelectedCategoryIndex];
    }

    public string GetCurrentSelectedWord()
    {
        return wordCategories[currentSelectedCategoryIndex].GetWordByIndex(currentSelectedCategoryWordIndex);
    }

    public string GetCurrentSelectedWordPath()
    {
        return wordCategories[currentSelectedCategoryIndex].GetWordPathByIndex(currentSelectedCategoryWordIndex);
    }

    public int GetCountForCategory(int index)
    {
        // Counts words with at least one photo. The index is read by position, so it must list
        // categories in the same order as wordCategories.
        return fileIndex.GetCountForCategoryByIndex(index);
    }

    public void PrepareDeletePicture(GalleryImage galleryImage)
    {
        selectedImageForDelete = galleryImage;
        uiManager.ShowDeletePictureOverlay();        
    }

    public void DeleteSelectedPicture()
    {
        DeletePicture(selectedImageForDelete);
    }

    public void DeletePicture(GalleryImage galleryImage)
    {
        fileIndex.RemoveImage(galleryImage.word, galleryImage.label);
        fileIndex.Save();
        uiManager.RefreshGallery();
        uiManager.ShowGallery();
    }


    public void SetGalleryEditMode(bool status)
    {
        galleryEditMode = status;
        deviceCameraController.SetGalleryMode(status);
    }

    public void ShowPictureInGalleryEditMode(GalleryImage picture)
    {
        deviceCameraController.ShowEditScreenForGalleryImage(picture);
        uiManager.SwitchToEditScreenPanel();
    }

    public void OpenSurvey()
    {
        if (!string.IsNullOrEmpty(surveyLink))
        {
            Application.OpenURL(surveyLink);
        }
    }

}
