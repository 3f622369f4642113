// The start: plays Unity's part and no more. It sets the engine stand-in's paths, makes the boot
// scene (EventSystem and AppSetting), gives each scene the game loads the starter the scene would
// hold, runs the player loop in real time and reads typed commands from standard input:
//   click|press|release PATH, drag PATH DX DY, dragto PATH X Y, type PATH TEXT, touch X Y,
//   touchdrag X1 Y1 X2 Y2, key NAME, wait SECONDS, pause SECONDS, show [PATH], quit
// A PATH segment NAME#N names the N-th (from 0) active same-named sibling, e.g. a list's cards.
// Options: --data DIR (persistentDataPath), --seconds N (stop N seconds after the input ends).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CellWar.Host
{
    public static class Program
    {
        private const float FrameSeconds = 1f / 30f;

        private static readonly BlockingCollection<string> s_commands = new BlockingCollection<string>();
        private static GameObject s_app;
        private static bool s_quit;

        public static int Main(string[] args)
        {
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CellWar");
            float limit = -1f;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--seconds") limit = float.Parse(args[i + 1]);
            }
            Start(FindAssets(), data);
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) s_commands.Add(line);
                s_commands.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();

            Stopwatch endOfInput = null;
            while (!s_quit && !Application.isQuitRequested)
            {
                if (s_commands.TryTake(out string command))
                {
                    Run(command.Trim());
                    continue;
                }
                if (s_commands.IsCompleted)
                {
                    endOfInput ??= Stopwatch.StartNew();
                    if (limit >= 0 && endOfInput.Elapsed.TotalSeconds >= limit) break;
                }
                Frames(FrameSeconds);
            }
            if (!s_quit) PlayerLoop.SendApplicationQuit();
            return 0;
        }

        /// <summary>Sets the paths, the screen and the scene starters, and makes the boot scene.</summary>
        public static void Start(string dataPath, string persistentDataPath)
        {
            Directory.CreateDirectory(persistentDataPath);
            Application.SetPaths(dataPath, persistentDataPath, Path.Combine(dataPath, "StreamingAssets"));
            Screen.SetResolution(1280, 720, false);
            SceneManager.SceneBuilder = BuildScene;
            new GameObject("EventSystem").AddComponent<EventSystem>();
            s_app = new GameObject("AppSetting");
            s_app.AddComponent(Starter("AppSetting"));
        }

        /// <summary>What each scene holds: its starter and camera, or the map's placeholders.</summary>
        private static void BuildScene(string name)
        {
            switch (name)
            {
                case "LoginScene": new GameObject("StartSceneInit").AddComponent(Starter("StartSceneInit")); break;
                case "MainScene":
                    new GameObject("MainSceneInit").AddComponent(Starter("MainSceneInit"));
                    MainCamera(Vector3.zero, Quaternion.identity);
                    break;
                case "BattleScene": new GameObject("BattleSceneInit").AddComponent(Starter("BattleSceneInit")); break;
                case "Scene01_A": BuildMap(0f); break;
                case "Scene01_B": BuildMap(180f); break;
            }
        }

        /// <summary>A script of the game by name, as a scene refers to it.</summary>
        private static Type Starter(string name)
        {
            return Type.GetType("CellWar." + name + ", CellWar", true);
        }

        /// <summary>The map scene's blanks: the path-finding ground and a camera looking down on it.</summary>
        private static void BuildMap(float yaw)
        {
            GameObject ground = new GameObject("FindPathGrid");
            ground.tag = "FindPathGrid";
            ground.AddComponent<BoxCollider>().size = new Vector3(40f, 1f, 60f);
            new GameObject("border").transform.SetParent(ground.transform, false);
            new GameObject("block").transform.SetParent(ground.transform, false);
            MainCamera(Quaternion.Euler(0f, yaw, 0f) * new Vector3(0f, 40f, -20f), Quaternion.Euler(60f, yaw, 0f));
        }

        /// <summary>The scene's main camera.</summary>
        private static void MainCamera(Vector3 position, Quaternion rotation)
        {
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.transform.position = position;
            camera.transform.rotation = rotation;
        }

        /// <summary>Runs the player loop for that long in real time, about 30 frames a second.</summary>
        public static void Frames(float seconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            do
            {
                double start = clock.Elapsed.TotalSeconds;
                PlayerLoop.Frame(FrameSeconds);
                int rest = (int)((FrameSeconds - (clock.Elapsed.TotalSeconds - start)) * 1000);
                if (rest > 0) Thread.Sleep(rest);
            }
            while (clock.Elapsed.TotalSeconds < seconds);
        }

        /// <summary>Runs one typed command.</summary>
        public static void Run(string line)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return;
            switch (w[0])
            {
                case "click": Pointer(w, go => PointerInput.Click(go)); break;
                case "press": Pointer(w, go => PointerInput.Press(go)); break;
                case "release": Pointer(w, go => PointerInput.Release(go)); break;
                case "drag": Pointer(w, go => PointerInput.Drag(go, new Vector2(float.Parse(w[2]), float.Parse(w[3])))); break;
                case "dragto": DragTo(w[1], new Vector2(float.Parse(w[2]), float.Parse(w[3]))); break;
                case "type":
                    GameObject field = Find(w[1]);
                    if (field != null) field.GetComponent<InputField>().text = line.Substring(line.IndexOf(w[1]) + w[1].Length).Trim();
                    break;
                case "touch": Touch(new Vector2(float.Parse(w[1]), float.Parse(w[2])), Vector2.zero); break;
                case "touchdrag":
                    Vector2 from = new Vector2(float.Parse(w[1]), float.Parse(w[2]));
                    Touch(from, new Vector2(float.Parse(w[3]), float.Parse(w[4])) - from);
                    break;
                case "key":
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                    Input.FeedKey(key, true);
                    Frames(FrameSeconds);
                    Input.FeedKey(key, false);
                    break;
                case "wait": Frames(float.Parse(w[1])); break;
                case "pause":
                    PlayerLoop.SendApplicationPause(true);
                    Thread.Sleep((int)(float.Parse(w[1]) * 1000));
                    PlayerLoop.SendApplicationPause(false);
                    break;
                case "show": Console.Write(Show(w.Length > 1 ? w[1] : null)); break;
                case "quit":
                    PlayerLoop.SendApplicationQuit();
                    s_quit = true;
                    break;
                default: Console.WriteLine("unknown command: " + w[0]); break;
            }
        }

        private static void Pointer(string[] w, Func<GameObject, bool> send)
        {
            GameObject go = Find(w[1]);
            if (go != null && !send(go)) Console.WriteLine("not sent: " + w[1]);
            Frames(FrameSeconds);
        }

        /// <summary>
        /// The active object at path; a segment "NAME#N" takes the N-th (from 0) active child of
        /// that name, for same-named siblings such as a list's cards.
        /// </summary>
        private static GameObject Find(string path)
        {
            string[] segments = path.Split('/');
            int first = Array.FindIndex(segments, s => s.Contains('#'));
            GameObject go = first < 0 ? GameObject.Find(path) : first == 0 ? null : GameObject.Find(string.Join("/", segments, 0, first));
            for (int i = first; first >= 0 && go != null && i < segments.Length; i++)
            {
                string[] nameAndIndex = segments[i].Split('#');
                int n = 0;
                if (nameAndIndex.Length > 1 && !int.TryParse(nameAndIndex[1], out n)) n = -1;
                go = Child(go, nameAndIndex[0], n);
            }
            if (go == null) Console.WriteLine("no active object: " + path);
            return go;
        }

        private static GameObject Child(GameObject parent, string name, int n)
        {
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                Transform child = parent.transform.GetChild(i);
                if (child.name == name && child.gameObject.activeInHierarchy && n-- == 0) return child.gameObject;
            }
            return null;
        }

        /// <summary>
        /// A finger presses the object at path, drags it and lets go at a screen point, where the
        /// touch is (a battle card dropped on the map).
        /// </summary>
        private static void DragTo(string path, Vector2 at)
        {
            GameObject go = Find(path);
            if (go == null) return;
            Input.FeedTouch(0, TouchPhase.Began, at);
            Input.FeedMouse(at);
            PointerInput.Press(go);
            Frames(FrameSeconds);
            Input.FeedTouch(0, TouchPhase.Moved, at);
            PointerInput.Drag(go, new Vector2(0f, 100f));
            Frames(FrameSeconds);
            Input.FeedTouch(0, TouchPhase.Ended, at);
            PointerInput.Release(go);
            Frames(FrameSeconds);
        }

        /// <summary>A touch (and the mouse) at a screen point, moved by delta over a few frames.</summary>
        private static void Touch(Vector2 at, Vector2 delta)
        {
            const int steps = 5;
            Input.FeedTouch(0, TouchPhase.Began, at);
            Input.FeedMouse(at);
            Input.FeedMouseButton(0, true);
            Frames(FrameSeconds);
            for (int i = 1; delta != Vector2.zero && i <= steps; i++)
            {
                Input.FeedTouch(0, TouchPhase.Moved, at + delta * i / steps);
                Input.FeedMouse(at + delta * i / steps);
                Frames(FrameSeconds);
            }
            Input.FeedTouch(0, TouchPhase.Ended, at + delta);
            Input.FeedMouseButton(0, false);
            Frames(FrameSeconds);
        }

        /// <summary>
        /// The active hierarchy (under path), with each Text's text, each Image's fill and the clip
        /// each playing AudioSource plays.
        /// </summary>
        public static string Show(string path)
        {
            StringBuilder text = new StringBuilder();
            if (path != null)
            {
                GameObject go = Find(path);
                if (go != null) Show(go.transform, 0, text);
                return text.ToString();
            }
            foreach (GameObject root in s_app.scene.GetRootGameObjects()) Show(root.transform, 0, text);
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                foreach (GameObject root in SceneManager.GetSceneAt(i).GetRootGameObjects()) Show(root.transform, 0, text);
            }
            return text.ToString();
        }

        private static void Show(Transform t, int depth, StringBuilder text)
        {
            if (!t.gameObject.activeSelf) return;
            text.Append(' ', depth * 2).Append(t.name);
            foreach (Text label in t.GetComponents<Text>()) text.Append(" \"").Append(label.text).Append('"');
            foreach (Image image in t.GetComponents<Image>())
            {
                if (image.fillAmount < 1f) text.Append(" fill ").Append(image.fillAmount.ToString("0.00"));
            }
            foreach (AudioSource audio in t.GetComponents<AudioSource>())
            {
                if (audio.isPlaying) text.Append(" playing ").Append(audio.clip.name);
            }
            text.AppendLine();
            for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1, text);
        }

        /// <summary>The game's Assets folder: src/Game/Assets above the program's folder.</summary>
        private static string FindAssets()
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string assets = Path.Combine(dir.FullName, "src", "Game", "Assets");
                if (Directory.Exists(assets)) return assets;
            }
            return Path.GetFullPath(Path.Combine("src", "Game", "Assets"));
        }
    }
}
