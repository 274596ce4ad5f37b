/*
 * The app's scene, built in code as the Unity player would load it: every GameObject that the
 * scripts' public fields point at, named after the field it fills, then all Awakes and all Starts.
 * Frame runs Update on every active behaviour; Tap calls what a button in the scene is wired to.
 * Art that Unity would hold is a blank placeholder sprite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// All state is static: Load must run before Frame, Tap or any use of canvas, and calling Load
/// again throws the previous scene away.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Buttons whose tap calls a second method after the first one.
    /// </summary>
    static readonly Dictionary<string, string> alsoWired = new Dictionary<string, string>
    {
        ["DeviceCameraController.CaptureCurrentFrame"] = "UIManagerStartscreen.SwitchToEditScreenPanel",
        ["AppController.DeleteSelectedPicture"] = "UIManagerStartscreen.HideDeletePictureOverlay",
    };

    /// <summary>
    /// Root of the printed screen; every panel hangs under it.
    /// </summary>
    public static Transform canvas;

    public static void Load()
    {
        // Clears the scene list, the quit flag and leftover keys so Load can rebuild from nothing;
        // the old objects get no OnDestroy.
        Object.UnloadScene();
        Application.quitRequested = false;
        Input.keysDown.Clear();

        // The AppController is made first and has no parent; the category objects built below
        // become its children.
        AppController app = Add<AppController>("AppController", null);
        // An unset SURVEY_LINK leaves an empty link rather than null.
        app.surveyLink = Environment.GetEnvironmentVariable("SURVEY_LINK") ?? string.Empty;
        // Each category takes its words and questions in pairs, word first, which Category splits
        // apart.
        app.wordCategories = new[]
        {
            Category(app.transform, "Natur", new Color(0.35f, 0.7f, 0.3f),
                "Baum", "Wo steht ein Baum?", "Blume", "Wo blüht eine Blume?", "Stein", "Wo liegt ein Stein?",
                "Wolke", "Siehst du eine Wolke?", "Blatt", "Wo liegt ein Blatt?"),
            Category(app.transform, "Zuhause", new Color(0.95f, 0.6f, 0.2f),
                "Tasse", "Wo steht eine Tasse?", "Stuhl", "Wo steht ein Stuhl?", "Löffel", "Wo liegt ein Löffel?",
                "Kissen", "Wo liegt ein Kissen?", "Uhr", "Wo hängt eine Uhr?"),
            Category(app.transform, "Formen", new Color(0.25f, 0.55f, 0.9f),
                "Kreis", "Was ist rund wie ein Kreis?", "Dreieck", "Was hat drei Ecken?", "Quadrat", "Wo ist ein Quadrat?",
                "Stern", "Wo siehst du einen Stern?", "Herz", "Wo findest du ein Herz?"),
        };
        UIManagerStartscreen ui = Add<UIManagerStartscreen>("uiManager", null);
        DeviceCameraController camera = Add<DeviceCameraController>("deviceCameraController", null);
        // The managers reach each other through these fields, which are all set before any Awake
        // runs.
        app.uiManager = ui;
        app.deviceCameraController = camera;

        canvas = new GameObject("Canvas").transform;
        Transform prefabs = new GameObject("Prefabs").transform;
        // Everything under this inactive root is inactive in the hierarchy, so Find, Awake, Start
        // and Update skip the prefabs; copies made by Instantiate keep the prefab's own active
        // flag, which is true, and are not under this root, so they are live.
        prefabs.gameObject.SetActive(false);

        ui.LogoPanel = Panel("LogoPanel", canvas);
        Add<Image>("Logo", ui.LogoPanel.transform).sprite = Placeholder("logo");
        ui.DescriptionPanel = Panel("DescriptionPanel", canvas);
        Label("Description", ui.DescriptionPanel.transform, "Wähle eine Kategorie, fotografiere den Begriff und sammle deine Bilder.");

        // Must be set before the InfoButton calls below, which give each button's image the idle
        // sprite.
        ui.infoButtonIdle = Placeholder("info");
        ui.infoButtonActive = Placeholder("info active");

        ui.CategoryPanel = Panel("CategoryPanel", canvas);
        ui.CategoryPanelBackground = Add<Image>("CategoryPanelBackground", ui.CategoryPanel.transform);
        // One tile per category, in the same order as app.wordCategories.
        ui.uiCatrogrieObjects = new UICategoryObject[app.wordCategories.Length];
        for (int i = 0; i < ui.uiCatrogrieObjects.Length; i++)
        {
            UICategoryObject tile = Add<UICategoryObject>("uiCatrogrieObjects[" + i + "]", ui.CategoryPanel.transform);
            // Six normal and six highlight sprites per tile; the background starts on the first
            // normal one.
            tile.normalsprites = Enumerable.Range(0, 6).Select(n => Placeholder("normal " + n)).ToArray();
            tile.hightlightSprites = Enumerable.Range(0, 6).Select(n => Placeholder("highlight " + n)).ToArray();
            tile.Background = Add<Image>("Background", tile.transform);
            tile.Background.sprite = tile.normalsprites[0];
            tile.Label = Label("Label", tile.transform, string.Empty);
            tile.Count = Label("Count", tile.transform, string.Empty);
            ui.uiCatrogrieObjects[i] = tile;
        }
        // WordPanel lies inside CategoryPanel, so hiding the category panel hides it too.
        ui.WordPanel = Panel("WordPanel", ui.CategoryPanel.transform);
        ui.CategoryCurrentWordLabel = Label("CategoryCurrentWordLabel", ui.WordPanel.transform, string.Empty);
        ui.infoButtonCategory = InfoButton("infoButtonCategory", ui.CategoryPanel.transform, ui);
        ui.CategoryHint = Hint("CategoryHint", ui.CategoryPanel.transform, "Tippe auf eine Kategorie und fotografiere den Begriff.");

        ui.TakeAPhotoPanel = Panel("TakeAPhotoPanel", canvas);
        // The preview lies on TakeAPhotoPanel; switchCameraButton is kept as its GameObject, not
        // as the Button.
        camera.previewScreen = Add<RawImage>("previewScreen", ui.TakeAPhotoPanel.transform);
        camera.previewScreen.gameObject.AddComponent<AspectRatioFitter>();
        camera.switchCameraButton = Add<Button>("switchCameraButton", ui.TakeAPhotoPanel.transform).gameObject;

        ui.EditScreenPanel = Panel("EditScreenPanel", canvas);
        ui.EditScreenPanelBackground = Add<Image>("EditScreenPanelBackground", ui.EditScreenPanel.transform);
        ui.EditScreenQuestionLabel = Label("EditScreenQuestionLabel", ui.EditScreenPanel.transform, string.Empty);
        camera.detailScreen = Panel("detailScreen", ui.EditScreenPanel.transform);
        // Alpha 0 hides the detail view and its input field from the printout and from the "type"
        // command until a script raises it.
        camera.detailScreen.alpha = 0;
        camera.detailImageThumbnail = Add<Image>("detailImageThumbnail", camera.detailScreen.transform);
        camera.detialQuestion = Label("detialQuestion", camera.detailScreen.transform, string.Empty);
        camera.detailTextDescription = Add<InputField>("detailTextDescription", camera.detailScreen.transform);
        // Both managers hold this one InputField, so text typed into it is seen by both.
        ui.EditScreenTextField = camera.detailTextDescription;
        // These buttons sit on EditScreenPanel beside detailScreen, not inside it, so they stay
        // visible while the detail view is hidden.
        camera.redoButton = Add<Button>("redoButton", ui.EditScreenPanel.transform);
        camera.backButton = Add<Button>("backButton", ui.EditScreenPanel.transform);
        camera.deleteButton = Add<Button>("deleteButton", ui.EditScreenPanel.transform);
        ui.infoButtonEditMode = InfoButton("infoButtonEditMode", ui.EditScreenPanel.transform, ui);
        ui.EditHint = Hint("EditHint", ui.EditScreenPanel.transform, "Beschreibe, was du fotografiert hast.");

        // Prefab parts: a plain row object, a picture with thumbnail and label, and a word block
        // that itself points at the row and picture prefabs.
        GameObject pictureRow = Add("PictureRow", prefabs);
        UIGalleryPicture picture = Add<UIGalleryPicture>("GalleryPicture", prefabs);
        picture.thumbnail = Add<Image>("thumbnail", picture.transform);
        picture.label = Label("label", picture.transform, string.Empty);
        UIWordController wordBlock = Add<UIWordController>("WordBlock", prefabs);
        wordBlock.Headline = Label("Headline", wordBlock.transform, string.Empty);
        wordBlock.GalleryPictureBlockContainer = Add("GalleryPictureBlockContainer", wordBlock.transform).transform;
        wordBlock.GalleryPictureBlockPrefab = pictureRow;
        wordBlock.GalleryPicturePrefab = picture;

        ui.GalleryScreenPanel = Panel("GalleryScreenPanel", canvas);
        ui.GalleryScreenPanelBackground = Add<Image>("GalleryScreenPanelBackground", ui.GalleryScreenPanel.transform);
        ui.galleryScrollrect = Add<ScrollRect>("galleryScrollrect", ui.GalleryScreenPanel.transform);
        ((RectTransform)ui.galleryScrollrect.transform).sizeDelta = new Vector2(1080, 1600);
        // The cast holds because every GameObject gets a RectTransform as its first component.
        ui.galleryScrollrectContent = (RectTransform)Add("galleryScrollrectContent", ui.galleryScrollrect.transform).transform;
        ui.galleryScrollrect.content = ui.galleryScrollrectContent;
        // No layout engine: each block gets a fixed place, one under the other.
        ui.galleryScrollrectContent.sizeDelta = new Vector2(1080, 1000 * app.wordCategories.Length);
        ui.galleryBlocks = new GalleryBlockController[app.wordCategories.Length];
        for (int i = 0; i < ui.galleryBlocks.Length; i++)
        {
            // Block i sits at y = -1000 × i and is 1000 tall: with three categories the content is
            // 3000 tall and block 2 starts at -2000.
            GalleryBlockController block = Add<GalleryBlockController>("galleryBlocks[" + i + "]", ui.galleryScrollrectContent);
            block.gameObject.AddComponent<VerticalLayoutGroup>();
            ((RectTransform)block.transform).anchoredPosition = new Vector2(0, -1000 * i);
            ((RectTransform)block.transform).sizeDelta = new Vector2(1080, 1000);
            block.Background = Add<Image>("Background", block.transform);
            block.Headline = Label("Headline", block.transform, string.Empty);
            block.wordsContainer = Add("wordsContainer", block.transform).transform;
            // All blocks and the word block point at the same prefab objects.
            block.GalleryPictureBlockPrefab = pictureRow;
            block.GalleryPicturePrefab = picture;
            block.wordContainerPrefab = wordBlock;
            ui.galleryBlocks[i] = block;
        }
        ui.infoButtonGallery = InfoButton("infoButtonGallery", ui.GalleryScreenPanel.transform, ui);
        ui.GalleryHint = Hint("GalleryHint", ui.GalleryScreenPanel.transform, "Tippe auf ein Bild, um es zu bearbeiten.");

        ui.BookScreenPanel = Panel("BookScreenPanel", canvas);
        ui.infoButtonBook = InfoButton("infoButtonBook", ui.BookScreenPanel.transform, ui);
        // Kept as GameObjects, not as Text components; only the done label has its text from the
        // start.
        ui.missionInfoBasicLabel = Label("missionInfoBasicLabel", ui.BookScreenPanel.transform, string.Empty).gameObject;
        ui.missionInfoDoneLabel = Label("missionInfoDoneLabel", ui.BookScreenPanel.transform, "Geschafft! Du kannst jetzt dein Bilderbuch erstellen.").gameObject;

        ui.FullScreenImage = Add<Image>("FullScreenImage", canvas);
        // The full-screen image starts inactive and the delete overlay at alpha 0, so neither
        // shows on the first screen.
        ui.FullScreenImage.gameObject.SetActive(false);
        ui.DeletePictureOverlay = Panel("DeletePictureOverlay", canvas);
        ui.DeletePictureOverlay.alpha = 0;
        // The overlay's question belongs to no script field, so only its text is set here.
        Label("Question", ui.DeletePictureOverlay.transform, "Willst du das Bild wirklich löschen?");

        // Two passes, so every Awake runs before any Start; each pass finds behaviours afresh in
        // creation order, so an active one made during Awake still gets Start, and those under an
        // inactive object get neither.
        foreach (string message in new[] { "Awake", "Start" })
        {
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                Send(behaviour, message);
            }
        }
    }

    public static void Frame()
    {
        // The list is taken once, so behaviours made during this frame's Updates wait for the next
        // frame; only enabled behaviours on objects active in the hierarchy run.
        foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled))
        {
            Send(behaviour, "Update");
        }
        // Keys are cleared only after every Update, so all behaviours see the same keys for the
        // frame.
        Input.keysDown.Clear();
    }

    /// <summary>
    /// Taps a button wired to a public method, given as "TypeName.Method". The argument is an int,
    /// text, or the name of a GameObject whose component is passed; for a gallery picture it is the
    /// picture's place in the gallery, from 0. Returns false when there is no such button.
    /// </summary>
    public static bool Tap(string method, string argument = null)
    {
        // A namespace would add dots and fail the length check below, so only types in the global
        // namespace of AppController's assembly can be tapped.
        string[] parts = method.Split('.');
        Type type = typeof(AppController).Assembly.GetType(parts[0]);
        MethodInfo info = parts.Length == 2 ? type?.GetMethod(parts[1]) : null;
        if (info == null)
        {
            return false;
        }
        // Exact type only, not subclasses, among active objects in creation order.
        MonoBehaviour[] targets = Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.GetType() == type).ToArray();
        int place = 0;
        // For UIGalleryPicture the argument is the index into the active pictures, so 2 taps
        // targets[2], the third; every other type uses its first instance. No instance, or an
        // index past the end, fails the tap.
        if ((type == typeof(UIGalleryPicture) && !int.TryParse(argument, out place)) || place >= targets.Length)
        {
            return false;
        }
        // Every parameter is built from the same argument, so for a gallery picture the index also
        // reaches any int parameter.
        object[] arguments = info.GetParameters().Select(p => Argument(p.ParameterType, argument)).ToArray();
        // A non-string parameter that cannot be resolved fails the tap before anything is called;
        // a string parameter may be null when no argument was given.
        if (info.GetParameters().Any(p => p.ParameterType != typeof(string) && arguments[p.Position] == null))
        {
            return false;
        }
        // DoNotWrapExceptions lets an exception from the method leave as itself instead of inside
        // a TargetInvocationException.
        info.Invoke(targets[place], BindingFlags.DoNotWrapExceptions, null, arguments, null);
        // The second method of an alsoWired pair is tapped with no argument after the first has
        // run, and its result becomes the result of the whole tap.
        return !alsoWired.TryGetValue(method, out string next) || Tap(next);
    }

    static object Argument(Type type, string argument)
    {
        if (type == typeof(int))
        {
            // A missing or non-numeric argument gives null, which fails the tap.
            return int.TryParse(argument, out int number) ? number : null;
        }
        if (type == typeof(string))
        {
            return argument;
        }
        // Any other type is a component of that type on an active object named by the argument,
        // first in creation order; GameObject parameters never match, since only components are
        // searched.
        return Object.FindObjectsOfType<Component>().FirstOrDefault(c => c.gameObject.name == argument && type.IsInstanceOfType(c));
    }

    static void Send(MonoBehaviour behaviour, string message)
    {
        // Private as well as public instance methods count; a behaviour without the method is
        // skipped.
        MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    static WordCategory Category(Transform parent, string label, Color color, params string[] wordsAndQuestions)
    {
        // The category object is named after its label and hangs under AppController.
        WordCategory category = Add<WordCategory>(label, parent);
        category.labelName = label;
        // Folder names are lower case: "Natur" gives "natur".
        category.folderName = label.ToLowerInvariant();
        // Even positions are words and odd ones their questions: ("Baum", "Wo steht ein Baum?",
        // "Blume", …) gives the words Baum, Blume and the matching questions.
        category.words = wordsAndQuestions.Where((text, i) => i % 2 == 0).ToArray();
        category.wordQuestions = wordsAndQuestions.Where((text, i) => i % 2 == 1).ToArray();
        // Word folders are lower case with ö spelled oe, so "Löffel" gives "loeffel"; other
        // umlauts are kept.
        category.wordFolders = category.words.Select(w => w.ToLowerInvariant().Replace("ö", "oe")).ToArray();
        category.color = color;
        return category;
    }

    static GameObject Add(string name, Transform parent)
    {
        GameObject gameObject = new GameObject(name);
        // A null parent leaves the object at the root of the scene.
        gameObject.transform.SetParent(parent, false);
        return gameObject;
    }

    static T Add<T>(string name, Transform parent) where T : Component
    {
        return Add(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Panels are CanvasGroups, so setting alpha to 0 hides them from the printout.
    /// </summary>
    static CanvasGroup Panel(string name, Transform parent)
    {
        return Add<CanvasGroup>(name, parent);
    }

    static Text Label(string name, Transform parent, string text)
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    static Button InfoButton(string name, Transform parent, UIManagerStartscreen ui)
    {
        Button button = Add<Button>(name, parent);
        // The button's own Image starts on the idle sprite, printed as [info].
        button.gameObject.AddComponent<Image>().sprite = ui.infoButtonIdle;
        return button;
    }

    static GameObject Hint(string name, Transform parent, string text)
    {
        GameObject hint = Label(name, parent, text).gameObject;
        // Hints start inactive and so are not printed until shown.
        hint.SetActive(false);
        return hint;
    }

    static Sprite Placeholder(string name)
    {
        // Every placeholder is a blank 1 by 1 texture; its name is what the printout shows.
        Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }
}
