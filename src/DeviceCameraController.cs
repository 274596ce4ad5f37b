/*
 * Drives the device camera feed, photo capture and the detail screen where a description is
 * entered, both for new photos and for editing gallery pictures. A WebCamTexture is prepared on
 * Start and played on demand. After a capture it is stopped and replaced by a fresh unplayed one,
 * so Update always has a texture to read. The galleryMode flag decides whether Save and Redo act
 * on a new frame or on the picture stored by ShowEditScreenForGalleryImage. Saving writes a PNG
 * under the persistent data folder and records it in AppController's gallery index.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class DeviceCameraController : MonoBehaviour
{
    [Header("PreviewScreen Settings")]
    public RawImage previewScreen;

    [Header("DetailScreen Settings")]
    public CanvasGroup detailScreen;
    public Image detailImageThumbnail;
    public Text detialQuestion;
    public InputField detailTextDescription;
    public GameObject switchCameraButton;

    [Header("EditMode Buttons")]
    public Button redoButton;
    public Button backButton;
    public Button deleteButton;

    private WebCamTexture webcamTexture;
    private Texture2D capturedFrame;
    private byte[] capturedBytes;

    private bool captureMode;
    private bool galleryMode;

    private Sprite detailImageThumbnailSource;

    private int cameraDeviceIndex;
    private GalleryImage currentEditGalleryImage;

    void Awake()
    {
        Application.RequestUserAuthorization(UserAuthorization.WebCam);
    }

    void Start()
    {
        PrepareCamera();
    }

    /// <summary>
    /// An empty deviceName uses the default camera, otherwise the named one. The requested size
    /// matches the screen, and the switch button is shown only when more than one camera exists.
    /// </summary>
    public void PrepareCamera(string deviceName="")
    {
        if (string.IsNullOrEmpty(deviceName))
        {
            webcamTexture = new WebCamTexture();
        }
        else
        {
            webcamTexture = new WebCamTexture(deviceName);
        }
        webcamTexture.requestedHeight = Screen.height;
        webcamTexture.requestedWidth = Screen.width;
        previewScreen.texture = webcamTexture;
        previewScreen.enabled = true;
        SetupCamera();

        switchCameraButton.SetActive(WebCamTexture.devices.Length > 1);
    }

    void Update()
    {
        // Below a width of 100 the feed's size and rotation are not usable yet, so layout is
        // re-applied each frame only once the camera delivers real frames.
        if(webcamTexture.width < 100)
        {
            return;
        }
        SetupCamera();
    }

    /// <summary>
    /// Turns the preview against the feed's rotation angle and adds 180 degrees when the feed is
    /// vertically mirrored, flipping the UV rect horizontally in that case; the turn plus the flip
    /// give a vertical flip. Example: angle 90, mirrored: -90 + 180 = 90.
    /// </summary>
    void SetupCamera()
    {
        int orient = -webcamTexture.videoRotationAngle;
        if (webcamTexture.videoVerticallyMirrored) orient += 180;

        previewScreen.transform.localEulerAngles = new Vector3(0, 0, orient);

        // Width over height, e.g. 1280 by 720 gives 1.78, so the preview keeps the camera's
        // proportions.
        float videoRatio = (float)webcamTexture.width /
                           webcamTexture.height;

        previewScreen.GetComponent<AspectRatioFitter>().aspectRatio = videoRatio;

        if (webcamTexture.videoVerticallyMirrored)
            previewScreen.uvRect = new UnityEngine.Rect(1, 0, -1, 1);
        else
            previewScreen.uvRect = new UnityEngine.Rect(0, 0, 1, 1);
    }

    public void StartCamera()
    {
        webcamTexture.Play();
        captureMode = true;
    }

    public void StopCamera()
    {
        captureMode = false;
        webcamTexture.Stop();
        webcamTexture = null;
        previewScreen.enabled = false;
        // A new default-device texture is prepared right away so later calls and Update always
        // find one.
        PrepareCamera();
    }

    public void SwitchCamera()
    {
        StopCamera();
        // Moves to the next device and wraps around: with two cameras, 0 becomes 1 and 1 becomes
        // 0. The default texture StopCamera prepared is replaced by the chosen device.
        cameraDeviceIndex = cameraDeviceIndex + 1 >= WebCamTexture.devices.Length ? 0 : cameraDeviceIndex + 1;
        PrepareCamera(WebCamTexture.devices[cameraDeviceIndex].name);
        StartCamera();
    }

    /// <summary>
    /// In gallery mode returns to the gallery and drops the edited picture; otherwise restarts the
    /// camera for a new shot.
    /// </summary>
    public void RedoPhoto()
    {
        cameraDeviceIndex = 0;
        if(galleryMode)
        {
            HideDetailScreen();
            Singleton<AppController>.Instance.uiManager.SwitchToGalleryScreenPanel();
            currentEditGalleryImage = null;
        }
        else
        {
            HideDetailScreen();
            StartCamera();
            Singleton<AppController>.Instance.uiManager.SwitchToTakeAPhotoPanel();
        }
    }

    public void DeleteSelectedPhoto()
    {
        Singleton<AppController>.Instance.PrepareDeletePicture(currentEditGalleryImage);        
        Singleton<AppController>.Instance.uiManager.ShowDeletePictureOverlay();
    }

    public void SavePhoto()
    {
        cameraDeviceIndex = 0;
        if (galleryMode)
        {
            UpdateGalleryEditPicture(currentEditGalleryImage);
            currentEditGalleryImage = null;
            Singleton<AppController>.Instance.uiManager.SwitchToGalleryScreenPanel();
        }
        else
        {
            // The PNG and index entry are written before the switch, so the category panel
            // refreshes with the new count.
            SaveCurrentFrameToDisc();
            Singleton<AppController>.Instance.uiManager.SwitchToCategoryPanelWithRefresh();
        }
    }

    public void CaptureCurrentFrame()
    {
        // Copies the current frame into a texture of the same size; Apply uploads the pixels for
        // the sprite ShowDetailScreen builds. The previous capture is no longer shown or saved.
        Destroy(capturedFrame);
        capturedFrame = new Texture2D(webcamTexture.width, webcamTexture.height);
        Color[] pixels = webcamTexture.GetPixels();
        if ( pixels != null && pixels.Length > 0)
        {
            capturedFrame.SetPixels(pixels);
            capturedFrame.Apply();
        }

        StopCamera();        
        ShowDetailScreen();
    }

    void SaveCurrentFrameToDisc()
    {
        WordCategory category = Singleton<AppController>.Instance.GetCurrentSelectedCategory();
        string path = Application.persistentDataPath + "/";        
        // The tick count is both the file name and the image label in the index, which later
        // updates and deletions match on.
        string filename = DateTime.Now.Ticks.ToString();
        string mainFolderPath = path + category.folderName;
        string wordFolderPath = mainFolderPath +"/"+Singleton<AppController>.Instance.GetCurrentSelectedWordPath();
        string filePath = wordFolderPath + "/" + filename + ".png";

        capturedBytes = capturedFrame.EncodeToPNG();

        // The index gains an entry only after the file is written; any exception skips the
        // remaining steps and is only written to the console.
        try
        {
            // Determine whether the directory exists.
            if (!Directory.Exists(mainFolderPath))
            {
                // Try to create the directory.
                Directory.CreateDirectory(mainFolderPath);
                Debug.Log(string.Format("The directory was created successfully at {0}.", Directory.GetCreationTime(mainFolderPath)));
            }

            if (!Directory.Exists(wordFolderPath))
            {
                // Try to create the directory.
                Directory.CreateDirectory(wordFolderPath);
                Debug.Log(string.Format("The directory was created successfully at {0}.", Directory.GetCreationTime(mainFolderPath)));
            }

            // save file
            File.WriteAllBytes(filePath, capturedBytes);
            Debug.Log(string.Format("The image was created successfully at {0}.", Directory.GetCreationTime(filePath)));
            Debug.Log(filePath);

            // save index
            string word = Singleton<AppController>.Instance.GetCurrentSelectedWord();
            Singleton<AppController>.Instance.fileIndex.AddImage(word, filename, filePath, detailTextDescription.text);

            // update index
            Singleton<AppController>.Instance.fileIndex.Save();

            //update gallery
            Singleton<AppController>.Instance.uiManager.RefreshGallery();
        }
        catch (Exception e)
        {
            Console.WriteLine("The process failed: {0}", e.ToString());
        }
        finally { }
    }

    void UpdateGalleryEditPicture(GalleryImage picture)
    {
        try
        {
            // Updates both the in-memory picture and its index entry, found by word and label.
            picture.description = detailTextDescription.text;
            Singleton<AppController>.Instance.fileIndex.UpdateImageDescription(picture.word, picture.label, detailTextDescription.text);            
            Singleton<AppController>.Instance.fileIndex.Save();
        }
        catch (Exception e)
        {
            Console.WriteLine("The process failed: {0}", e.ToString());
        }
        finally { }
    }

    public void ShowDetailScreen()
    {
        detailTextDescription.text = string.Empty;

        Destroy(detailImageThumbnailSource);
        detailImageThumbnailSource = Sprite.Create(capturedFrame, new Rect(0f, 0f, capturedFrame.width, capturedFrame.height), new Vector2(0.5f, 0.5f));
        detailImageThumbnail.sprite = detailImageThumbnailSource;
        detailScreen.alpha = 1;
        detailScreen.interactable = true;
        detailScreen.blocksRaycasts = true;
    }

    public void ShowEditScreenForGalleryImage(GalleryImage picture)
    {
        // Stored so a later SavePhoto, RedoPhoto or DeleteSelectedPhoto acts on this picture.
        currentEditGalleryImage = picture;
        Destroy(detailImageThumbnailSource);
        detailImageThumbnailSource = Sprite.Create(picture.image, new Rect(0f, 0f, picture.image.width, picture.image.height), new Vector2(0.5f, 0.5f));
        detailImageThumbnail.sprite = detailImageThumbnailSource;
        Singleton<AppController>.Instance.uiManager.SetEditScreenCategory(picture.categoryIndex, picture.wordIndex);
        detailScreen.alpha = 1;
        detailScreen.interactable = true;
        detailScreen.blocksRaycasts = true;

        detailTextDescription.text = picture.description;
    }

    void FadeDetailScreen(float value)
    {
    }

    public void HideDetailScreen()
    {        
        detailScreen.alpha = 0;
        detailScreen.interactable = false;
        detailScreen.blocksRaycasts = false;
    }

    public void ShowGallery()
    {
        var fileList = Directory.GetFiles(Application.persistentDataPath + "/");
        foreach(string curFile in fileList)
        {
            detailTextDescription.text += curFile + ";\n";
            byte[] fileData = File.ReadAllBytes(curFile);            
            Texture2D tex = new Texture2D(2, 2);
            tex.LoadImage(fileData); 
        }
    }

    public void SetGalleryMode(bool status)
    {
        // Back and delete apply only to an existing gallery picture, redo only to a new capture.
        galleryMode = status;
        backButton.gameObject.SetActive(galleryMode);
        deleteButton.gameObject.SetActive(galleryMode);
        redoButton.gameObject.SetActive(!galleryMode);
    }
}
