/*
 * Plays the Unity player's part: loads the scene, prints what the screen shows, then reads one
 * command a line until the input ends or the app quits, runs a frame after each and prints the
 * screen again. Commands: "TypeName.Method [argument]" taps a button wired to that method,
 * "type <text>" types into the input field shown, "key <KeyCode>" presses a key for the next frame,
 * "scroll <y>" drags the gallery content to that position.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        // Load runs every Awake and Start, so the first screen printed already shows what Start
        // set up.
        Scene.Load();
        PrintScreen();
        string line;
        // Application.quitRequested is checked before each read, so a command whose method calls
        // Application.Quit still gets its frame and printout, and only then does the loop end.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
            {
                continue;
            }
            // An unknown command runs no frame and prints no screen.
            if (!Run(line))
            {
                Console.WriteLine("Unknown command: " + line);
                continue;
            }
            // Frame also empties Input.keysDown, so a key given with "key" counts as pressed in
            // this one frame only.
            Scene.Frame();
            PrintScreen();
        }
    }

    static bool Run(string line)
    {
        // Splits at the first space only, so "type Mein Baum" gives the command "type" and the
        // argument "Mein Baum".
        string[] parts = line.Split(' ', 2);
        string argument = parts.Length > 1 ? parts[1].Trim() : null;
        switch (parts[0])
        {
            case "type":
                // Takes the first input field whose own object and every ancestor are shown; while
                // no field is shown, for example while detailScreen's group has alpha 0, the
                // command fails.
                InputField field = Object.FindObjectsOfType<InputField>().FirstOrDefault(f => Visible(f.transform));
                if (field != null)
                {
                    field.text = argument ?? string.Empty;
                }
                return field != null;
            case "key":
                // With no argument TryParse gets null and fails, so a bare "key" is an unknown
                // command.
                bool known = Enum.TryParse(argument, out KeyCode key);
                if (known)
                {
                    Input.keysDown.Add(key);
                }
                return known;
            case "scroll":
                // Invariant culture means the decimal point is a dot on every machine, as in
                // "scroll -1250.5".
                bool number = float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float y);
                if (number)
                {
                    Object.FindObjectOfType<UIManagerStartscreen>().galleryScrollrectContent.anchoredPosition = new Vector2(0, y);
                }
                return number;
            default:
                return Scene.Tap(parts[0], argument);
        }
    }

    static void PrintScreen()
    {
        Console.WriteLine("---- screen ----");
        // Only the canvas's subtree is printed; the AppController and the two managers have no
        // parent and sit outside it.
        foreach (Transform child in Scene.canvas)
        {
            Print(child, 0);
        }
    }

    static void Print(Transform transform, int depth)
    {
        // Returning here skips the whole subtree, so children of a hidden panel are not printed
        // even when they are active themselves.
        if (!Shown(transform))
        {
            return;
        }
        // Each level of depth indents by two spaces.
        Console.WriteLine(new string(' ', 2 * depth) + transform.gameObject.name + Content(transform));
        foreach (Transform child in transform)
        {
            Print(child, depth + 1);
        }
    }

    static string Content(Transform transform)
    {
        Text text = transform.GetComponent<Text>();
        InputField field = transform.GetComponent<InputField>();
        Image image = transform.GetComponent<Image>();
        RawImage rawImage = transform.GetComponent<RawImage>();
        // Only the first match is printed, in this order: text, input field, image with sprite,
        // image colour, raw image.
        if (text != null)
        {
            // Windows line breaks become spaces so a label stays on one output line; a lone \n is
            // left as it is.
            return ": " + text.text.Replace("\r\n", " ");
        }
        if (field != null)
        {
            return ": [input] " + field.text;
        }
        if (image != null && image.sprite != null)
        {
            // A named sprite prints its name, such as "[logo]" for Scene's placeholders; an
            // unnamed one prints its texture's size.
            return ": " + (image.sprite.name != null ? "[" + image.sprite.name + "]" : Picture(image.sprite.texture));
        }
        if (image != null)
        {
            Color c = image.color;
            // Channels from 0 to 1 are scaled to 0–255 and printed as two hex digits each, with
            // Math.Round sending halves to even: (1, 0.5, 0) gives 255, 127.5 to 128, 0, printed
            // #FF8000.
            return string.Format(": [colour #{0:X2}{1:X2}{2:X2}]", (int)Math.Round(c.r * 255), (int)Math.Round(c.g * 255), (int)Math.Round(c.b * 255));
        }
        // A disabled raw image, like one with no texture, adds nothing to the line.
        if (rawImage != null && rawImage.enabled && rawImage.texture != null)
        {
            return ": " + Picture(rawImage.texture);
        }
        return string.Empty;
    }

    static string Picture(Texture texture)
    {
        return "[picture " + texture.width + "x" + texture.height + "]";
    }

    static bool Shown(Transform transform)
    {
        CanvasGroup group = transform.GetComponent<CanvasGroup>();
        // Looks at this object alone: a CanvasGroup at alpha 0 hides it just as SetActive(false)
        // does, while ancestors are left to Visible.
        return transform.gameObject.activeSelf && (group == null || group.alpha > 0);
    }

    static bool Visible(Transform transform)
    {
        // Walks up to the root, where a null parent ends the chain as visible.
        return transform == null || Shown(transform) && Visible(transform.parent);
    }
}
