// Stand-in for the Unity engine: screen, camera, cursor, application paths, input, assets, audio and yield instructions.
// No part of the game.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset() { SetResolution(1920, 1080, true); }
    }

    public class Camera
    {
        public static Camera main { get; } = new Camera();
        /// <summary>
        /// Fixed at 1920 by 1080, so Screen.SetResolution never changes what the camera reports,
        /// unlike Unity.
        /// </summary>
        public int pixelWidth { get { return 1920; } }
        public int pixelHeight { get { return 1080; } }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        /// <summary>The texture last set, or null for the system cursor.</summary>
        public static Texture2D texture { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { Cursor.texture = texture; }
    }

    public static class Application
    {
        static string dataPath;

        /// <summary>A per-user folder, made if missing; a host may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = dataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "hidden-object-game");
                Directory.CreateDirectory(path);
                return path;
            }
            set { dataPath = value; }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static void Quit() { PlayerLoop.quitRequested = true; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static bool[] held = new bool[2], wasHeld = new bool[2];
        static Touch[] touches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return touches.Length; } }

        /// <summary>
        /// Only buttons 0 and 1 are tracked, so button 2 throws an index error here, where Unity
        /// reports the middle button.
        /// </summary>
        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return held[button] && !wasHeld[button]; }
        public static bool GetMouseButtonUp(int button) { return !held[button] && wasHeld[button]; }
        public static Touch GetTouch(int index) { return touches[index]; }

        /// <summary>The host's mouse for the coming frame.</summary>
        public static void SetMouse(Vector3 position, bool left, bool right)
        {
            mousePosition = position;
            held[0] = left;
            held[1] = right;
        }

        /// <summary>The host's touches for the coming frame.</summary>
        public static void SetTouches(params Touch[] current) { touches = current; }

        internal static void EndFrame()
        {
            wasHeld[0] = held[0];
            wasHeld[1] = held[1];
        }

        internal static void Reset()
        {
            held = new bool[2];
            wasHeld = new bool[2];
            touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Reads a png or jpg file, or gives null when it is missing or unreadable.</summary>
        internal static Texture2D Read(string path)
        {
            if (!File.Exists(path)) return null;
            try
            {
                ImageInfo? info = ImageInfo.FromStream(new MemoryStream(File.ReadAllBytes(path)));
                // Only the size is read and no pixels are kept, unlike a Unity texture.
                return info == null ? null : new Texture2D(info.Value.Width, info.Value.Height);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect textureRect { get; private set; }

        /// <summary>
        /// The pivot argument is dropped here, unlike Unity, where the sprite keeps it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, textureRect = rect }; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public static class Resources
    {
        /// <summary>Loads a png or jpg image under Resources beside the program.</summary>
        public static Object Load(string path)
        {
            // Only png and jpg files are found, each as a Texture2D, whereas Unity's Load can
            // return any asset type.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            return Texture2D.Read(file + ".png") ?? Texture2D.Read(file + ".jpg");
        }
    }

    /// <summary>Reads a file:// address at once.</summary>
    public class WWW
    {
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            text = File.Exists(path) ? File.ReadAllText(path) : "";
            texture = Texture2D.Read(path);
        }

        public string text { get; private set; }
        public Texture2D texture { get; private set; }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForFixedUpdate { }

    public class HideInInspector : Attribute { }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// No sound plays, and isPlaying stays true until Stop, whereas Unity clears it when the
        /// clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;

        /// <summary>The sprite's size in world units, at 100 pixels a unit.</summary>
        public Bounds bounds
        {
            get { return new Bounds { size = sprite == null ? Vector3.zero : Vector3.Scale(sprite.textureRect.size / 100f, transform.lossyScale) }; }
        }
    }
}
