/*
 * One test for each thing the app does, each driven through the example's scene as a user would:
 * taps, typing and keys, with a fresh data folder and two camera images that the test writes.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets its own temporary root that holds the data folder and the two camera PNGs. The
/// constructor points the environment variables at them and then loads the scene, and Dispose
/// removes the whole root. Environment variables and the loaded scene are shared by the whole
/// process, so the assembly attribute above turns off parallel runs; otherwise one test could load
/// its scene with another test's folders.
/// </summary>
public class AppTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for every fact, so each test gets a fresh folder, and
    /// everything it writes stays under this one path for Dispose to delete.
    /// </summary>
    readonly string root = Directory.CreateTempSubdirectory("app").FullName;
    readonly string data;
    readonly string front;
    readonly string back;

    public AppTests()
    {
        data = Directory.CreateDirectory(Path.Combine(root, "data")).FullName;
        // The front image is landscape and the back image portrait, so the preview's aspect ratio
        // shows which camera is live: 160/120 ≈ 1.33 for the front one and 120/160 = 0.75 for the
        // back one.
        front = CameraImage("front.png", 160, 120);
        back = CameraImage("back.png", 120, 160);
        // The variables have to be set before Scene.Load, which reads them. The two image paths
        // are joined with the platform's separator, ':' on Unix and ';' on Windows. The survey
        // link is cleared so a link set by another test cannot carry over.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        Environment.SetEnvironmentVariable("WEBCAM_IMAGES", front + Path.PathSeparator + back);
        Environment.SetEnvironmentVariable("SURVEY_LINK", null);
        Scene.Load();
    }

    /// <summary>
    /// Deletes recursively, so the data folder, index.json, the saved photos and both camera images
    /// go in one call.
    /// </summary>
    public void Dispose()
    {
        Directory.Delete(root, true);
    }

    /// <summary>
    /// These properties look the objects up again on each access, so after a test calls Scene.Load
    /// they give the new scene's objects rather than ones from the previous load.
    /// </summary>
    static AppController App => AppController.Instance;
    static UIManagerStartscreen Ui => Object.FindObjectOfType<UIManagerStartscreen>();
    static DeviceCameraController Camera => Object.FindObjectOfType<DeviceCameraController>();
    static string MissionText => Ui.missionInfoBasicLabel.GetComponent<Text>().text;

    [Fact]
    public void StartMakesTheIndexFromTheCategoriesAndShowsTheLogo()
    {
        // Reads index.json from disk rather than App.fileIndex, so the test checks what start
        // wrote to the file.
        GalleryIndex index = ReadIndex();
        Assert.Equal(new[] { "Natur", "Zuhause", "Formen" }, index.categories.Select(c => c.label));
        // 3 categories holding 15 words in total, with every tile at "0/5", which means 5 words in
        // each category.
        Assert.Equal(15, index.categories.Sum(c => c.words.Length));
        Assert.All(index.categories.SelectMany(c => c.words), w => Assert.Empty(w.images));
        Assert.Equal(new[] { "LogoPanel" }, ShownPanels());
        Assert.All(Ui.uiCatrogrieObjects, tile => Assert.Equal("0/5", tile.Count.text));
        Assert.StartsWith("0 von 15 Begriffen geschafft!", MissionText);

        string path = Path.Combine(data, "index.json");
        // Renames the first category's folder from "natur" to "wald" in the saved JSON. The reload
        // must keep "wald", which shows that start reads an existing index instead of building a
        // new one from the categories.
        File.WriteAllText(path, File.ReadAllText(path).Replace("\"natur\"", "\"wald\""));
        Scene.Load();
        Assert.Equal("wald", App.fileIndex.categories[0].folderName);
    }

    [Fact]
    public void PanelsFollowTheTapsAndTheCategoryPanelSelectsACategory()
    {
        Tap("UIManagerStartscreen.SwitchToDescriptionPanel");
        Assert.Equal(new[] { "DescriptionPanel" }, ShownPanels());
        Tap("UIManagerStartscreen.SwitchToCategoryPanel");
        Assert.Equal(new[] { "CategoryPanel" }, ShownPanels());
        Assert.Equal(1, Ui.WordPanel.alpha);
        WordCategory category = App.GetCurrentSelectedCategory();
        string word = App.GetCurrentSelectedWord().ToUpper();
        Assert.Equal(word, Ui.CategoryCurrentWordLabel.text);
        Assert.Equal(word, Ui.EditScreenQuestionLabel.text);
        Assert.Equal(category.color, Ui.CategoryPanelBackground.color);
        Assert.Equal(category.color, Ui.EditScreenPanelBackground.color);
        // Only the tile of the category picked at random shows highlight sprite 0; every other
        // tile shows normal sprite 0.
        for (int i = 0; i < Ui.uiCatrogrieObjects.Length; i++)
        {
            UICategoryObject tile = Ui.uiCatrogrieObjects[i];
            Assert.Same(App.wordCategories[i] == category ? tile.hightlightSprites[0] : tile.normalsprites[0], tile.Background.sprite);
        }
        Tap("UIManagerStartscreen.SwitchToBookScreenPanel");
        Assert.Equal(new[] { "BookScreenPanel" }, ShownPanels());
        Tap("UIManagerStartscreen.ShowGallery");
        Assert.Equal(new[] { "GalleryScreenPanel" }, ShownPanels());
        // Going from the gallery back to the category panel has to work as well as going there
        // from the description panel.
        Tap("UIManagerStartscreen.SwitchToCategoryPanel");
        Assert.Equal(new[] { "CategoryPanel" }, ShownPanels());
    }

    [Fact]
    public void SelectCategoryNeverGivesTheSameWordTwiceInARow()
    {
        // Starts at null so the first pick cannot fail the inequality check. The 20 picks from
        // category 2 are each compared with the one just before, and the label holds upper-cased
        // words, so the category's words are upper-cased before the membership check.
        string last = null;
        for (int n = 0; n < 20; n++)
        {
            Tap("UIManagerStartscreen.SelectCategory", "2");
            string word = Ui.CategoryCurrentWordLabel.text;
            Assert.Contains(word, App.wordCategories[2].words.Select(w => w.ToUpper()));
            Assert.NotEqual(last, word);
            last = word;
        }
    }

    [Fact]
    public void PhotoModeShowsTheCameraSwitchesItAndCapturesAFrame()
    {
        // The fitter is fetched once, before the taps, and read again after each camera switch.
        AspectRatioFitter preview = Camera.previewScreen.GetComponent<AspectRatioFitter>();
        Tap("AppController.GoToPhotoMode");
        Assert.Equal(new[] { "TakeAPhotoPanel" }, ShownPanels());
        Assert.Equal(160f / 120f, preview.aspectRatio);
        Assert.True(Camera.switchCameraButton.activeSelf);
        Tap("DeviceCameraController.SwitchCamera");
        Assert.Equal(120f / 160f, preview.aspectRatio);
        Tap("DeviceCameraController.SwitchCamera");
        Assert.Equal(160f / 120f, preview.aspectRatio);

        // Typing text before the capture checks that capturing clears the description box, which
        // must be empty afterwards.
        Camera.detailTextDescription.text = "alt";
        Tap("DeviceCameraController.CaptureCurrentFrame");
        Assert.Equal(new[] { "EditScreenPanel" }, ShownPanels());
        Assert.Equal(1, Camera.detailScreen.alpha);
        // The captured thumbnail must match the front PNG pixel for pixel once both are decoded,
        // so after two switches the capture has to come from the front camera.
        Assert.Equal(Pixels(front), Camera.detailImageThumbnail.sprite.texture.GetPixels());
        Assert.Equal(string.Empty, Camera.detailTextDescription.text);

        Tap("DeviceCameraController.RedoPhoto");
        Assert.Equal(new[] { "TakeAPhotoPanel" }, ShownPanels());
        Assert.Equal(0, Camera.detailScreen.alpha);
        Assert.Equal(160f / 120f, preview.aspectRatio);

        // With only one camera image configured, the reload must hide the switch button.
        Environment.SetEnvironmentVariable("WEBCAM_IMAGES", front);
        Scene.Load();
        Assert.False(Camera.switchCameraButton.activeSelf);
    }

    [Fact]
    public void SavePhotoWritesThePictureAndCountsIt()
    {
        // Category 1 is "Zuhause", whose photos are expected under the data folder in "zuhause"
        // and then the word's folder.
        Tap("UIManagerStartscreen.SelectCategory", "1");
        string word = App.GetCurrentSelectedWord();
        string folder = App.GetCurrentSelectedWordPath();
        Tap("AppController.GoToPhotoMode");
        Tap("DeviceCameraController.CaptureCurrentFrame");
        Camera.detailTextDescription.text = "Rot wie eine Tomate";
        Tap("DeviceCameraController.SavePhoto");

        // Single fails if the save wrote no file or more than one.
        string file = Directory.GetFiles(Path.Combine(data, "zuhause", folder)).Single();
        // The saved name must be digits only plus ".png", and its bytes must equal front.png, so
        // the captured frame is stored unchanged.
        Assert.Matches(@"^\d+\.png$", Path.GetFileName(file));
        Assert.Equal(File.ReadAllBytes(front), File.ReadAllBytes(file));
        // The index entry must store the full file path and the typed description.
        GalleryIndex.ImageElement entry = ReadIndex().categories[1].words.Single(w => w.label == word).images.Single();
        Assert.Equal(file, entry.path);
        Assert.Equal("Rot wie eine Tomate", entry.description);
        Assert.Equal(new[] { "CategoryPanel" }, ShownPanels());
        // One save must update three places at once: the category tile, the gallery headline and
        // the mission text.
        Assert.Equal("1/5", Ui.uiCatrogrieObjects[1].Count.text);
        Assert.Equal("Zuhause 1/5", Ui.galleryBlocks[1].Headline.text);
        Assert.StartsWith("1 von 15", MissionText);
    }

    [Fact]
    public void GalleryShowsBlocksWithPhotosFollowsTheScrollAndShowsPicturesAndHints()
    {
        // Four photos go to category 0 and one to category 2, so category 1 stays empty and its
        // gallery block must be hidden.
        for (int n = 0; n < 4; n++)
        {
            TakePhoto(0, "Natur " + n);
        }
        TakePhoto(2, "Form");
        Tap("UIManagerStartscreen.ShowGallery");

        Assert.Equal(new[] { true, false, true }, Ui.galleryBlocks.Select(b => b.gameObject.activeSelf));
        // Rows gives the picture count of each row, so category 0's four pictures must fill rows
        // of three and one.
        Assert.Equal(new[] { 3, 1 }, Rows(Ui.galleryBlocks[0].wordsContainer));
        Assert.Equal(new[] { 1 }, Rows(Ui.galleryBlocks[2].wordsContainer));
        Assert.Equal(App.wordCategories[0].color, Ui.GalleryScreenPanelBackground.color);
        // Moving the content directly and then running one frame checks that the background
        // follows the block now in view without any tap.
        Ui.galleryScrollrectContent.anchoredPosition = new Vector2(0, 1500);
        Scene.Frame();
        Assert.Equal(App.wordCategories[2].color, Ui.GalleryScreenPanelBackground.color);
        Tap("UIManagerStartscreen.GoToGalleryTop");
        Assert.Equal(App.wordCategories[0].color, Ui.GalleryScreenPanelBackground.color);

        // The argument selects the thumbnail that the full-screen image takes its sprite from.
        Tap("UIManagerStartscreen.ShowFullScreenImage", "thumbnail");
        Image thumbnail = Object.FindObjectsOfType<UIGalleryPicture>()[0].thumbnail;
        Assert.True(Ui.FullScreenImage.gameObject.activeSelf);
        Assert.Same(thumbnail.sprite, Ui.FullScreenImage.sprite);
        Tap("UIManagerStartscreen.HideFullScreenImage");
        Assert.False(Ui.FullScreenImage.gameObject.activeSelf);

        // Casting a UnityEngine.Object to bool gives false once it has been destroyed. Refreshing
        // must therefore destroy both the old sprite and its texture, not just drop them, while
        // the new thumbnail's texture is still live.
        Sprite before = thumbnail.sprite;
        Ui.RefreshGallery();
        Assert.False((bool)before);
        Assert.False((bool)before.texture);
        Assert.True((bool)Object.FindObjectsOfType<UIGalleryPicture>()[0].thumbnail.sprite.texture);

        // Each hint is tapped twice: the first tap shows it and gives its button the active
        // sprite, and the second hides it and brings back the idle sprite.
        foreach ((string toggle, GameObject hint, Button button) in new[]
        {
            ("ToogleCategoryHint", Ui.CategoryHint, Ui.infoButtonCategory),
            ("ToogleGalleryHint", Ui.GalleryHint, Ui.infoButtonGallery),
            ("ToogleEditHint", Ui.EditHint, Ui.infoButtonEditMode),
        })
        {
            Tap("UIManagerStartscreen." + toggle);
            Assert.True(hint.activeSelf);
            Assert.Same(Ui.infoButtonActive, button.GetComponent<Image>().sprite);
            Tap("UIManagerStartscreen." + toggle);
            Assert.False(hint.activeSelf);
            Assert.Same(Ui.infoButtonIdle, button.GetComponent<Image>().sprite);
        }
    }

    [Fact]
    public void EditingAPictureStoresTheNewDescriptionAndRedoLeavesItAlone()
    {
        string word = TakePhoto(0, "alt");
        Tap("UIManagerStartscreen.ShowGallery");
        Tap("UIGalleryPicture.StartGalleryEditMode", "0");
        Assert.Equal(new[] { "EditScreenPanel" }, ShownPanels());
        Assert.Equal(word.ToUpper(), Ui.EditScreenQuestionLabel.text);
        // Edit mode from the gallery loads the stored description into the same box that capture
        // uses.
        Assert.Equal("alt", Camera.detailTextDescription.text);
        Camera.detailTextDescription.text = "neu";
        Tap("DeviceCameraController.SavePhoto");
        Assert.Equal(new[] { "GalleryScreenPanel" }, ShownPanels());

        // The reload shows that the edited description was written to index.json, not only kept in
        // memory.
        Scene.Load();
        Assert.Equal("neu", App.GetImagesForWord(word).Single().description);
        Tap("UIManagerStartscreen.ShowGallery");
        Tap("UIGalleryPicture.StartGalleryEditMode", "0");
        // Text typed before Redo must be thrown away, both in memory and in index.json.
        Camera.detailTextDescription.text = "verworfen";
        Tap("DeviceCameraController.RedoPhoto");
        Assert.Equal(new[] { "GalleryScreenPanel" }, ShownPanels());
        Assert.Equal("neu", App.GetImagesForWord(word).Single().description);
        Assert.Equal("neu", ReadIndex().categories[0].words.Single(w => w.label == word).images.Single().description);
    }

    [Fact]
    public void DeletingFromTheGalleryAsksFirstAndStaysDeletedAfterARestart()
    {
        string word = TakePhoto(0, "weg damit");
        string file = App.GetImagesForWord(word).Single().filePath;
        Tap("UIManagerStartscreen.ShowGallery");
        // The first DeletePicture only opens the confirmation overlay; cancelling it must leave
        // the file in place.
        Tap("UIGalleryPicture.DeletePicture", "0");
        Assert.Equal(1, Ui.DeletePictureOverlay.alpha);
        Tap("UIManagerStartscreen.HideDeletePictureOverlay");
        Assert.Equal(0, Ui.DeletePictureOverlay.alpha);
        Assert.True(File.Exists(file));

        Tap("UIGalleryPicture.DeletePicture", "0");
        Tap("AppController.DeleteSelectedPicture");
        Assert.Equal(0, Ui.DeletePictureOverlay.alpha);
        Assert.Equal(new[] { "GalleryScreenPanel" }, ShownPanels());
        Assert.False(File.Exists(file));
        // Category 0's block held only this picture, so after the delete it must be hidden.
        Assert.False(Ui.galleryBlocks[0].gameObject.activeSelf);

        Scene.Load();
        Assert.Empty(App.GetImagesForWord(word));
        Assert.Empty(ReadIndex().categories[0].words.Single(w => w.label == word).images);
    }

    [Fact]
    public void DeletingFromTheEditScreenRemovesAnEntryWhoseFileIsGone()
    {
        // The file is removed behind the app's back before the delete, and confirming must still
        // drop the index entry.
        string word = TakePhoto(1, "schon weg");
        Tap("UIManagerStartscreen.ShowGallery");
        Tap("UIGalleryPicture.StartGalleryEditMode", "0");
        File.Delete(App.GetImagesForWord(word).Single().filePath);
        Tap("DeviceCameraController.DeleteSelectedPhoto");
        Assert.Equal(1, Ui.DeletePictureOverlay.alpha);
        Tap("AppController.DeleteSelectedPicture");
        Assert.Equal(new[] { "GalleryScreenPanel" }, ShownPanels());
        Assert.Empty(ReadIndex().categories[1].words.Single(w => w.label == word).images);
    }

    [Fact]
    public void TheBackKeyQuitsOrGoesBackByPanel()
    {
        // Escape on the logo panel and on the category panel both request quit. The final
        // assertion expects the flag to be false again, so each Scene.Load must clear it.
        Escape();
        Assert.True(Application.quitRequested);
        Scene.Load();
        Tap("UIManagerStartscreen.SwitchToCategoryPanel");
        Escape();
        Assert.True(Application.quitRequested);

        Scene.Load();
        // From the photo, edit, gallery and book panels, Escape steps back one panel instead of
        // quitting.
        Tap("AppController.GoToPhotoMode");
        Escape();
        Assert.Equal(new[] { "CategoryPanel" }, ShownPanels());
        Tap("AppController.GoToPhotoMode");
        Tap("DeviceCameraController.CaptureCurrentFrame");
        Escape();
        Assert.Equal(new[] { "TakeAPhotoPanel" }, ShownPanels());
        TakePhoto(0, "zurück");
        Tap("UIManagerStartscreen.ShowGallery");
        Tap("UIGalleryPicture.StartGalleryEditMode", "0");
        Escape();
        Assert.Equal(new[] { "GalleryScreenPanel" }, ShownPanels());
        Escape();
        Assert.Equal(new[] { "CategoryPanel" }, ShownPanels());
        Tap("UIManagerStartscreen.SwitchToBookScreenPanel");
        Escape();
        Assert.Equal(new[] { "CategoryPanel" }, ShownPanels());
        Assert.False(Application.quitRequested);
    }

    [Fact]
    public void OpenSurveyOpensTheLinkOnlyWhenOneIsSet()
    {
        // OpenURL shows up as a line on standard output, so the console is redirected to capture
        // it. The finally block puts the console back even when a tap fails.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Environment.SetEnvironmentVariable("SURVEY_LINK", "https://umfrage.test/kinder");
            Scene.Load();
            Tap("AppController.OpenSurvey");
            Environment.SetEnvironmentVariable("SURVEY_LINK", null);
            Scene.Load();
            Tap("AppController.OpenSurvey");
        }
        finally
        {
            Console.SetOut(console);
        }
        // Exactly one OpenURL line is expected: the second call, made with no link set, must print
        // nothing. Trim removes any '\r' left by splitting on '\n'.
        Assert.Equal(new[] { "OpenURL https://umfrage.test/kinder" },
            output.ToString().Split('\n').Where(l => l.StartsWith("OpenURL")).Select(l => l.Trim()));
    }

    [Fact]
    public void MissionTextCountsWordsAndGivesWayToTheDoneLabelAtFifteen()
    {
        string photo = Path.Combine(data, "bild.png");
        File.Copy(front, photo);
        // Two images for the same word must count as one word, giving "1 von 15" and "Nur noch
        // 14".
        App.fileIndex.AddImage("Baum", "1", photo, string.Empty);
        App.fileIndex.AddImage("Baum", "2", photo, string.Empty);
        Ui.RefreshGallery();
        Assert.Equal("1 von 15 Begriffen geschafft!\r\nNur noch 14 Begriffe und du kannst ein Bilderbuch erstellen.", MissionText);
        Assert.False(Ui.missionInfoDoneLabel.activeSelf);

        // Adds a picture to every word except the first one listed; after the refresh, the done
        // label must replace the basic label.
        foreach (string word in App.wordCategories.SelectMany(c => c.words).Skip(1))
        {
            App.fileIndex.AddImage(word, "3", photo, string.Empty);
        }
        Ui.RefreshGallery();
        Assert.False(Ui.missionInfoBasicLabel.activeSelf);
        Assert.True(Ui.missionInfoDoneLabel.activeSelf);
    }

    [Fact]
    public void IncreaseCountStopsAtTheMaximum()
    {
        // Seven increments stop at 5, and the other category stays at 0.
        for (int n = 0; n < 7; n++)
        {
            App.IncreaseCount(0);
        }
        Assert.Equal(5, App.GetWordCategory(0).GetCount());
        Assert.Equal(0, App.GetWordCategory(1).GetCount());
    }

    [Fact]
    public void ShowGalleryListsTheDataFolderAndSkipsFilesThatAreNoPicture()
    {
        // A text file in the data folder must still appear in the listing, and each name in the
        // listing must be followed by ";\n".
        File.WriteAllText(Path.Combine(data, "notiz.txt"), "kein Bild");
        Tap("DeviceCameraController.ShowGallery");
        string text = Camera.detailTextDescription.text;
        Assert.Contains("index.json;\n", text);
        Assert.Contains("notiz.txt;\n", text);
    }

    [Fact]
    public void SetupWordBlockShowsThreePicturesARowAndASecondCallReplacesTheFirst()
    {
        string photo = Path.Combine(data, "bild.png");
        File.Copy(front, photo);
        for (int n = 0; n < 4; n++)
        {
            App.fileIndex.AddImage("Herz", n.ToString(), photo, string.Empty);
        }
        GalleryImage[] pictures = App.GetImagesForWord("Herz");
        // A block is instantiated from the prefab so SetupWordBlock can be tested on its own,
        // outside the gallery.
        UIWordController block = Object.Instantiate(Ui.galleryBlocks[2].wordContainerPrefab);

        block.SetupWordBlock("Herz", pictures);
        Assert.Equal("Herz", block.Headline.text);
        Assert.Equal(new[] { 3, 1 }, Rows(block.GalleryPictureBlockContainer));
        Assert.Equal(4, block.pictureInstances.Count);

        // The second call must replace the first call's pictures rather than add to them, leaving
        // one row of two and two instances.
        block.SetupWordBlock("Herz", pictures.Take(2).ToArray());
        Assert.Equal(new[] { 2 }, Rows(block.GalleryPictureBlockContainer));
        Assert.Equal(2, block.pictureInstances.Count);
        Assert.All(block.pictureInstances, p => Assert.Equal("Herz", p.label.text));
    }

    /// <summary>
    /// The method name is the failure message, so a tap that cannot be found names its handler. The
    /// frame that follows lets per-frame updates finish before the caller's assertions run.
    /// </summary>
    static void Tap(string method, string argument = null)
    {
        Assert.True(Scene.Tap(method, argument), method);
        Scene.Frame();
    }

    /// <summary>
    /// The key is queued in keysDown and then read during the frame that follows.
    /// </summary>
    static void Escape()
    {
        Input.keysDown.Add(KeyCode.Escape);
        Scene.Frame();
    }

    /// <summary>
    /// Photographs a random word of the category with the description; returns the word.
    /// </summary>
    static string TakePhoto(int category, string description)
    {
        Tap("UIManagerStartscreen.SelectCategory", category.ToString());
        // The word is read after SelectCategory picks it and before the save, so the caller can
        // find the photo by that word.
        string word = App.GetCurrentSelectedWord();
        Tap("AppController.GoToPhotoMode");
        Tap("DeviceCameraController.CaptureCurrentFrame");
        Camera.detailTextDescription.text = description;
        Tap("DeviceCameraController.SavePhoto");
        return word;
    }

    /// <summary>
    /// A panel counts as shown only when its alpha is exactly 1; names come back in this fixed
    /// order.
    /// </summary>
    static string[] ShownPanels()
    {
        UIManagerStartscreen ui = Ui;
        CanvasGroup[] panels = { ui.LogoPanel, ui.DescriptionPanel, ui.CategoryPanel, ui.TakeAPhotoPanel, ui.EditScreenPanel, ui.GalleryScreenPanel, ui.BookScreenPanel };
        return panels.Where(p => p.alpha == 1).Select(p => p.gameObject.name).ToArray();
    }

    /// <summary>
    /// A Transform enumerates its direct children, so this gives the child count of each child; a
    /// container whose rows hold 3 and 1 pictures gives [3, 1].
    /// </summary>
    static int[] Rows(Transform container)
    {
        return container.Cast<Transform>().Select(row => row.Cast<Transform>().Count()).ToArray();
    }

    GalleryIndex ReadIndex()
    {
        return JsonUtility.FromJson<GalleryIndex>(File.ReadAllText(Path.Combine(data, "index.json")));
    }

    /// <summary>
    /// The texture starts at 1×1, and LoadImage is expected to give it the PNG's size.
    /// </summary>
    static Color[] Pixels(string png)
    {
        Texture2D texture = new Texture2D(1, 1);
        texture.LoadImage(File.ReadAllBytes(png));
        return texture.GetPixels();
    }

    /// <summary>
    /// Writes a gradient so every pixel's colour depends on its position. Red rises along x and
    /// green rises down the rows; for example, with width 160, i = 161 is x = 1, y = 1, giving r =
    /// 1/160 and g = 1/120 (the row is divided by the height, 120), with blue at 0.5.
    /// </summary>
    string CameraImage(string name, int width, int height)
    {
        Texture2D texture = new Texture2D(width, height);
        texture.SetPixels(Enumerable.Range(0, width * height)
            .Select(i => new Color(i % width / (float)width, i / width / (float)height, 0.5f)).ToArray());
        string path = Path.Combine(root, name);
        File.WriteAllBytes(path, texture.EncodeToPNG());
        return path;
    }
}
