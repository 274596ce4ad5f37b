/*
 * Drives the app's screen flow by fading CanvasGroup panels in and out, and records the visible
 * screen in panelIndex (0 logo, 1 category, 2 photo, 3 edit, 4 gallery, 5 book) so Escape in
 * Update can step back. Selection and counts come from the AppController singleton: picking a
 * category stores the category and a random word there, then colors the backgrounds and labels
 * from it. The gallery rebuild shows only categories that have pictures, pads the last block and
 * updates the mission counter. Update recolors the gallery background as the user scrolls. Awake
 * shows the logo screen, and Start then fills the category tiles and the gallery.
 */
using UnityEngine;
using UnityEngine.UI;

// Script for the control of the start screen
public class UIManagerStartscreen : MonoBehaviour
{   

    [Header("Panels")]
    // Panels
    public CanvasGroup LogoPanel;
    public CanvasGroup DescriptionPanel;
    public CanvasGroup CategoryPanel;
    public CanvasGroup WordPanel;
    public CanvasGroup TakeAPhotoPanel;
    public CanvasGroup EditScreenPanel;
    public CanvasGroup GalleryScreenPanel;
    public CanvasGroup BookScreenPanel;
    public CanvasGroup DeletePictureOverlay;

    /// <summary>
    /// Index of the visible screen. Update uses it for Escape navigation and runs the gallery
    /// scroll check only when it is 4.
    /// </summary>
    private int panelIndex = 0;
    /// <summary>
    /// Category last picked in SelectCategory. It stays null until then, and while it is null
    /// RefreshCategories leaves the tile highlights untouched.
    /// </summary>
    private WordCategory currentWordCategory;
    

    // Images
    public Image FullScreenImage;

    [Header("Info")]
    // Info Button
    public Sprite infoButtonIdle;
    public Sprite infoButtonActive;
    public Button infoButtonCategory;
    public Button infoButtonGallery;
    public Button infoButtonEditMode;
    public Button infoButtonBook;

    [Header("Menu Buttons")]
    // menu buttons
    public Button categoryMenuButtonGallery;
    public Button categoryMenuButtonBook;
    public Button galleryMenuButtonStart;
    public Button galleryMenuButtonBook;
    public Button bookMenuButtonStart;
    public Button bookMenuButtonGallery;

    [Header("Backgrounds")]
    // go through category panel
    public Image CategoryPanelBackground;
    public Image EditScreenPanelBackground;
    public Image GalleryScreenPanelBackground;
    // Category Lables & Textfields
    [Header("Labels & Textfields")]
    public Text CategoryCurrentWordLabel;
    public InputField EditScreenTextField;
    public Text EditScreenQuestionLabel;
    [Header("Categories")]
    // Categories
    public UICategoryObject[] uiCatrogrieObjects;

    // Gallery
    [Header("Gallery")]
    public GalleryBlockController[] galleryBlocks;
    public ScrollRect galleryScrollrect;
    public RectTransform galleryScrollrectContent;

    [Header("InfoHints")]
    public GameObject CategoryHint;
    public GameObject EditHint;
    public GameObject GalleryHint;

    // Mission info PopUp
    [Header("MissionInfo")]
    public GameObject missionInfoBasicLabel;
    public GameObject missionInfoDoneLabel;
    /// <summary>
    /// Format string filled by ShowMissionInfo: {0} is the pictures taken, {1} the required count
    /// and {2} the remaining count.
    /// </summary>
    private string missionInfoBasicText = "{0} von {1} Begriffen geschafft!\r\nNur noch {2} Begriffe und du kannst ein Bilderbuch erstellen.";

    /// <summary>
    /// Last scroll offset seen by Update, so the background color is worked out again only after
    /// the gallery content has moved.
    /// </summary>
    private Vector2 lastGalleryContentPosition = Vector2.zero;

    void Awake()
    {
        // Hides every panel except the logo and clears gallery edit mode, so
        // AppController.Instance must already exist when this Awake runs.
        SwitchToLogoPanel();
    }

    void Start()
    {
        // Fills the category tiles and the gallery from the current counts once at startup.
        RefreshCategories();
        RefreshGallery();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // From the logo or category screen Escape quits. From the photo, gallery or book
            // screen it returns to the category screen. From the edit screen it goes back to where
            // the user came from.
            switch (panelIndex) {
                case 0:
                    Application.Quit();
                    break;
                case 1:
                    Application.Quit();
                    break;
                case 2:
                    SwitchToCategoryPanel();
                    break;
                case 3:
                    // Gallery edit mode is set only by SwitchToGalleryScreenPanel and is cleared
                    // by the logo, category and photo switches, so it shows whether the edit
                    // screen was opened from the gallery.
                    if (AppController.Instance.GalleryEditMode) {
                        SwitchToGalleryScreenPanel();
                    }
                    else {
                        SwitchToTakeAPhotoPanel();
                    }
                    break;
                case 4:
                    SwitchToCategoryPanel();
                    break;
                case 5:
                    SwitchToCategoryPanel();
                    break;
                default:
                    break;
            }
        }

        // Chooses the gallery background color from the block at the top of the scroll view.
        if (panelIndex == 4) {
            Vector2 contentPosition = galleryScrollrectContent.anchoredPosition;
            if (contentPosition != lastGalleryContentPosition) {
                RectTransform rt;
                float sectionEndY = 0;
                bool backgroundColorSet = false;
                // Each active block's bottom edge is its distance from the content top plus its
                // height, and the first block whose bottom lies past the scroll offset sets the
                // color. Example: block 0 at y 0 with height 500 ends at 500, and block 1 at y
                // -500 with height 400 ends at 900, so at offset 600 block 1's category color is
                // used. Block index i doubles as the category index, so galleryBlocks must be in
                // category order.
                for (int i = 0; i < galleryBlocks.Length; i++ ) {
                    rt = galleryBlocks[i].GetComponent<RectTransform>();
                    if (galleryBlocks[i].gameObject.activeSelf) {
                        sectionEndY = Mathf.Abs(rt.anchoredPosition.y) + rt.sizeDelta.y;
                        if (!backgroundColorSet && contentPosition.y < sectionEndY) {
                            WordCategory category = AppController.Instance.GetWordCategory(i);
                            SetGalleryViewBaseColor(category.color);
                            backgroundColorSet = true;
                        }
                    }
                }
                lastGalleryContentPosition = contentPosition;
            }

            
        }
    }

    /// <summary>
    /// Shows only the logo panel (the word panel is hidden too), clears gallery edit mode and sets
    /// panelIndex to 0.
    /// </summary>
    public void SwitchToLogoPanel() {
        ChangeCanvasGroupVisibility(LogoPanel, true);

        ChangeCanvasGroupVisibility(DescriptionPanel, false);
        ChangeCanvasGroupVisibility(CategoryPanel, false);
        ChangeCanvasGroupVisibility(WordPanel, false);
        ChangeCanvasGroupVisibility(TakeAPhotoPanel, false);
        ChangeCanvasGroupVisibility(EditScreenPanel, false);
        ChangeCanvasGroupVisibility(GalleryScreenPanel, false);
        ChangeCanvasGroupVisibility(BookScreenPanel, false);

        AppController.Instance.SetGalleryEditMode(false);
        panelIndex = 0;
    }

    public void SwitchToDescriptionPanel() {
        ChangeCanvasGroupVisibility(LogoPanel, false);
        ChangeCanvasGroupVisibility(DescriptionPanel, true);

        ChangeCanvasGroupVisibility(CategoryPanel, false);
        ChangeCanvasGroupVisibility(WordPanel, false);
        ChangeCanvasGroupVisibility(TakeAPhotoPanel, false);
        ChangeCanvasGroupVisibility(EditScreenPanel, false);
        ChangeCanvasGroupVisibility(GalleryScreenPanel, false);
        ChangeCanvasGroupVisibility(BookScreenPanel, false);
    }

    public void SelectRandomCategory() {
        Debug.Log("Select Random");
        // The int overload of Random.Range excludes its upper bound, so the index falls in 0 to
        // count minus 1.
        SelectCategory(Random.Range(0, AppController.Instance.GetWordCategoryLength()));
    }

    public void SwitchToCategoryPanel() {
        ChangeCanvasGroupVisibility(LogoPanel, false);
        ChangeCanvasGroupVisibility(DescriptionPanel, false);

        ChangeCanvasGroupVisibility(CategoryPanel, true);
        ChangeCanvasGroupVisibility(TakeAPhotoPanel, false);
        ChangeCanvasGroupVisibility(EditScreenPanel, false);
        ChangeCanvasGroupVisibility(GalleryScreenPanel, false);
        ChangeCanvasGroupVisibility(BookScreenPanel, false);

        // Each time the category screen opens, a new random category and word are picked.
        SelectRandomCategory();
        HideFullScreenImage();
        AppController.Instance.SetGalleryEditMode(false);

        panelIndex = 1;
    }

    /// <summary>
    /// Recounts the category tiles before switching, for callers that have just changed the picture
    /// counts.
    /// </summary>
    public void SwitchToCategoryPanelWithRefresh() {
        RefreshCategories();
        SwitchToCategoryPanel();
    }

    public void SwitchToTakeAPhotoPanel() {
        ChangeCanvasGroupVisibility(LogoPanel, false);
        ChangeCanvasGroupVisibility(DescriptionPanel, false);

        ChangeCanvasGroupVisibility(CategoryPanel, false);
        ChangeCanvasGroupVisibility(TakeAPhotoPanel, true);
        ChangeCanvasGroupVisibility(EditScreenPanel, false);
        ChangeCanvasGroupVisibility(GalleryScreenPanel, false);
        ChangeCanvasGroupVisibility(BookScreenPanel, false);

        HideFullScreenImage();
        AppController.Instance.SetGalleryEditMode(false);
        panelIndex = 2;
    }

    public void SwitchToEditScreenPanel() {
        ChangeCanvasGroupVisibility(LogoPanel, false);
        ChangeCanvasGroupVisibility(DescriptionPanel, false);

        ChangeCanvasGroupVisibility(CategoryPanel, false);
        ChangeCanvasGroupVisibility(TakeAPhotoPanel, false);
        ChangeCanvasGroupVisibility(EditScreenPanel, true);
        ChangeCanvasGroupVisibility(GalleryScreenPanel, false);
        ChangeCanvasGroupVisibility(BookScreenPanel, false);

        HideFullScreenImage();
        // Leaves gallery edit mode as it was, so the flag set by the previous screen decides where
        // Escape returns.
        panelIndex = 3;
    }

    public void SwitchToGalleryScreenPanel() {
        ChangeCanvasGroupVisibility(LogoPanel, false);
        ChangeCanvasGroupVisibility(DescriptionPanel, false);

        ChangeCanvasGroupVisibility(CategoryPanel, false);
        ChangeCanvasGroupVisibility(TakeAPhotoPanel, false);
        ChangeCanvasGroupVisibility(EditScreenPanel, false);
        ChangeCanvasGroupVisibility(GalleryScreenPanel, true);
        ChangeCanvasGroupVisibility(BookScreenPanel, false);

        HideFullScreenImage();
        // Sets edit mode so that an edit screen opened from here returns to the gallery on Escape.
        AppController.Instance.SetGalleryEditMode(true);
        panelIndex = 4;
    }

    public void SwitchToBookScreenPanel() {
        ChangeCanvasGroupVisibility(LogoPanel, false);
        ChangeCanvasGroupVisibility(DescriptionPanel, false);

        ChangeCanvasGroupVisibility(CategoryPanel, false);
        ChangeCanvasGroupVisibility(TakeAPhotoPanel, false);
        ChangeCanvasGroupVisibility(EditScreenPanel, false);
        ChangeCanvasGroupVisibility(GalleryScreenPanel, false);
        ChangeCanvasGroupVisibility(BookScreenPanel, true);
        panelIndex = 5;
    }

    /// <summary>
    /// Updates each tile's label and its taken/max count from AppController. It highlights the tile
    /// whose labelName matches the selected category and unhighlights the others, so two categories
    /// with the same label would both be highlighted.
    /// </summary>
    public void RefreshCategories() 
    {
        WordCategory wc;
        // Tile i is paired with category i, so the tile array order must match the category order.
        for (int i = 0; i < uiCatrogrieObjects.Length; i++) {
            wc = AppController.Instance.GetWordCategory(i);
            uiCatrogrieObjects[i].SetLabel(wc.labelName);
            int wordCount = AppController.Instance.GetCountForCategory(i);
            uiCatrogrieObjects[i].SetCount(wordCount, wc.GetMaxCount());
            if (currentWordCategory != null && currentWordCategory.labelName == wc.labelName) {
                uiCatrogrieObjects[i].Highlight();
            } else if (currentWordCategory != null) {
                uiCatrogrieObjects[i].UnHighlight();    
            }
        }
    }

    /// <summary>
    /// Stores the category and a random word in AppController first, then shows them in the UI.
    /// With more than one word, GetRandomWordIndex avoids repeating that category's previous word.
    /// </summary>
    public void SelectCategory(int index)
    {
        // refresh Data model
        AppController.Instance.SetCurrentSelectedCategory(index);
        currentWordCategory = AppController.Instance.GetWordCategory(index);
        int randomWordIndex = currentWordCategory.GetRandomWordIndex();
        AppController.Instance.SetCurrentSelectedWord(randomWordIndex);

        CategoryPanelBackground.color = currentWordCategory.color;
        EditScreenPanelBackground.color = currentWordCategory.color;
        // current chosen word for the edit panel
        EditScreenQuestionLabel.text = currentWordCategory.GetWordByIndex(randomWordIndex).ToUpper();
        // Headline "ready for #word"
        CategoryCurrentWordLabel.text = currentWordCategory.GetWordByIndex(randomWordIndex).ToUpper();

        // refresh this category object
        uiCatrogrieObjects[index].SetCount(AppController.Instance.GetCountForCategory(index), currentWordCategory.GetMaxCount());
        // Highlights the chosen tile at once. RefreshCategories at the end then unhighlights the
        // previously selected tile.
        uiCatrogrieObjects[index].Highlight();

        // Reveals the word panel next to the category list. The panel switch methods other than
        // logo and description leave it as it is.
        ChangeCanvasGroupVisibility(WordPanel, true);

        RefreshCategories();
    }

    /// <summary>
    /// Only recolors the edit screen and sets its label for the given category and word. The
    /// model's current selection is left unchanged.
    /// </summary>
    public void SetEditScreenCategory(int categoryIndex, int wordIndex) {
        WordCategory currentWc = AppController.Instance.wordCategories[categoryIndex];
        EditScreenPanelBackground.color = currentWc.color;
        EditScreenQuestionLabel.text = currentWc.GetWordByIndex(wordIndex).ToUpper();
    }

    /// <summary>
    /// Shows a gallery block only for a category with at least one picture, sums all counts for the
    /// mission info, and takes the initial background color from the first category that has
    /// pictures.
    /// </summary>
    public void RefreshGallery() {
        WordCategory wc;
        int pictureCount = 0;
        int totalPictureCount = 0;
        bool backgroundColorSet = false;

        int lastBlockWithImages = 0;
        // Default bottom padding for each shown block. The last shown block may get a different
        // value below.
        int cellBottomPadding = 24;
        
        int shownBlockCount = 0;
        for (int i = 0; i < galleryBlocks.Length; i++) {
            wc = AppController.Instance.GetWordCategory(i);
            pictureCount = AppController.Instance.GetCountForCategory(i);
            totalPictureCount += pictureCount;
            if (pictureCount > 0) {
                if (!backgroundColorSet) {
                    SetGalleryViewBaseColor(wc.color);
                    backgroundColorSet = true;
                }
                
                galleryBlocks[i].gameObject.SetActive(true);
                galleryBlocks[i].Headline.text = wc.labelName + " " + pictureCount + "/" + wc.GetWordCount();
                galleryBlocks[i].SetWordPictures(wc);
                galleryBlocks[i].GetComponent<VerticalLayoutGroup>().padding.bottom = cellBottomPadding;
                
                lastBlockWithImages = i;
                shownBlockCount++;
            } else {
                galleryBlocks[i].gameObject.SetActive(false);
            }
        }

        // With more than one block shown, the last one is padded up to a height of 470. Example: a
        // height of 320 gives padding 150, and a height of 500 gives 0, which replaces the default
        // 24.
        if (shownBlockCount > 1) {
            // Forces a layout pass so that sizeDelta includes the pictures just added before it is
            // measured.
            Canvas.ForceUpdateCanvases();
            VerticalLayoutGroup layoutGroup = galleryBlocks[lastBlockWithImages].GetComponent<VerticalLayoutGroup>();
            int padding = 0;
            RectTransform rect = galleryBlocks[lastBlockWithImages].GetComponent<RectTransform>();
            Debug.Log(rect.sizeDelta.y);
            if (rect.sizeDelta.y < 470) {
                padding = Mathf.RoundToInt(470 - rect.sizeDelta.y);
            }

            layoutGroup.padding.bottom = padding;

            // Runs the layout again after the padding change so the new height applies in this
            // frame.
            Canvas.ForceUpdateCanvases();
            layoutGroup.CalculateLayoutInputHorizontal();
            layoutGroup.CalculateLayoutInputVertical();
            layoutGroup.SetLayoutHorizontal();
            layoutGroup.SetLayoutVertical();   
        }

        ShowMissionInfo(totalPictureCount);
        
    }

    public void ShowGallery() {
        SwitchToGalleryScreenPanel();
    }

    public void SetGalleryViewBaseColor(Color color) {
        GalleryScreenPanelBackground.color = color;
    }

    public void ToogleGalleryHint() {
        // The icon and the hint both use the negated current state, computed before the toggle, so
        // the icon shows the active sprite exactly while the hint is visible.
        ChangeInfoButtonIcon(infoButtonGallery.GetComponentInChildren<Image>(), !GalleryHint.activeSelf);
        ChangeGameObjectSelfActive(GalleryHint, !GalleryHint.activeSelf);
    }

    public void ToogleEditHint() {
        ChangeInfoButtonIcon(infoButtonEditMode.GetComponentInChildren<Image>(), !EditHint.activeSelf);
        ChangeGameObjectSelfActive(EditHint, !EditHint.activeSelf);
    }

    public void ToogleCategoryHint() {
        ChangeInfoButtonIcon(infoButtonCategory.GetComponentInChildren<Image>(), !CategoryHint.activeSelf);
        ChangeGameObjectSelfActive(CategoryHint, !CategoryHint.activeSelf);
    }

    private void ChangeInfoButtonIcon(Image icon, bool status) {
        // True picks the active sprite and false the idle one.
        icon.sprite = !status ? infoButtonIdle : infoButtonActive;
    }

    public void GoToGalleryTop() {
        // In Unity's normalized scroll position, 1 is the top of the scroll range.
        galleryScrollrect.verticalNormalizedPosition = 1;
    }

    public void ShowFullScreenImage(Image imageReference) {
        FullScreenImage.sprite = imageReference.sprite;
        FullScreenImage.gameObject.SetActive(true);
    }

    public void HideFullScreenImage() {
        FullScreenImage.gameObject.SetActive(false);
        // Clearing the sprite after hiding drops the reference to the last picture shown.
        FullScreenImage.sprite = null;
    }

    public void ShowDeletePictureOverlay() {
        ChangeCanvasGroupVisibility(DeletePictureOverlay, true);
    }

    public void HideDeletePictureOverlay() {
        ChangeCanvasGroupVisibility(DeletePictureOverlay, false);
    }

    /// <summary>
    /// The required count is 15. Example: 9 pictures fill the text with 9, 15 and 6 and show the
    /// basic label. At 15 or more the done label replaces it and the text is not rewritten.
    /// </summary>
    public void ShowMissionInfo(int pictureCount) {
        int requiredWordCount = 15;
        int remainingCount = requiredWordCount - pictureCount;
        bool show = pictureCount < requiredWordCount;
        if (show) {
            missionInfoBasicLabel.GetComponent<Text>().text = string.Format(missionInfoBasicText, pictureCount, requiredWordCount, remainingCount);   
        }
        missionInfoBasicLabel.SetActive(show);
        missionInfoDoneLabel.SetActive(!show);
    }

    /// <summary>
    /// Hides a panel through alpha and input flags without deactivating it, so its objects stay
    /// active while invisible and ignoring clicks.
    /// </summary>
    private void ChangeCanvasGroupVisibility(CanvasGroup canvasGroup, bool status) {
        canvasGroup.alpha = status ? 1 : 0;
        canvasGroup.interactable = status;
        canvasGroup.blocksRaycasts = status;
    }

    private void ChangeGameObjectSelfActive(GameObject theGameObject, bool status) {
        theGameObject.SetActive(status);
    }
}
