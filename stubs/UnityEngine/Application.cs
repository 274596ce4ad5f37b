/*
 * Stand-in for the Unity engine: the player's application, screen and keyboard. The data folder is
 * named by PERSISTENT_DATA_PATH; OpenURL prints the address in place of a browser; Quit marks the
 * player as closing, which ends the example's run.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum UserAuthorization
    {
        WebCam
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Application
    {
        public static bool quitRequested;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".persistent-data");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            quitRequested = true;
        }

        /// <summary>
        /// The stand-in grants every request at once.
        /// </summary>
        public static void RequestUserAuthorization(UserAuthorization mode)
        {
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }

    public static class Input
    {
        /// <summary>
        /// The keys pressed in this frame; the player fills it before a frame and empties it after.
        /// </summary>
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }
    }
}
