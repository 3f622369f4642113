using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelriLix
{
    /// <summary>
    /// Opens and closes the game's modules, each a ContextRoot on an object of its own, at most
    /// one per type. UI modules open under one of three canvases, bottom (pages), middle (battle
    /// overlays) and top (tips), held under one UI root with its own camera.
    /// </summary>
    public class ContextManager : Singleton<ContextManager>
    {
        /// <summary>
        /// The canvas height in UI units; the width follows the screen's aspect.
        /// </summary>
        public const float StandardHeight = 1080f;

        /// <summary>
        /// Distance from the UI camera to the canvases.
        /// </summary>
        private const float PlaneDistance = 100f;

        private class OpenContext
        {
            public ContextRoot Root;
            public UISortType SortType;
        }

        private Dictionary<Type, OpenContext> m_contexts = new Dictionary<Type, OpenContext>();
        private List<KeyValuePair<Type, UISortType>> m_pushed = new List<KeyValuePair<Type, UISortType>>();

        public Transform UIRoot { get; private set; }
        public Camera UICamera { get; private set; }
        public Transform BottomUICanvas { get; private set; }
        public Transform MiddleUICanvas { get; private set; }
        public Transform TopUICanvas { get; private set; }

        /// <summary>
        /// The canvas size in UI units.
        /// </summary>
        public Vector2 GameScreen { get; private set; }

        /// <summary>
        /// UI units per screen pixel.
        /// </summary>
        public float ratioToStandard { get; private set; }

        /// <summary>
        /// Raised at the end of RemoveAll.
        /// </summary>
        public event Action RemoveCompleteEvent;

        /// <summary>
        /// Builds the UI root, its camera and the three canvases, sized to the screen. The
        /// camera sees only the UI layer, so physics rays through it hit only UI colliders.
        /// </summary>
        public void CreateUICanvas()
        {
            int uiLayer = LayerMask.NameToLayer("UI");
            ratioToStandard = StandardHeight / Screen.height;
            GameScreen = new Vector2(Screen.width * ratioToStandard, StandardHeight);

            GameObject root = new GameObject("UIRoot");
            root.layer = uiLayer;
            UIRoot = root.transform;

            GameObject cameraGo = new GameObject("UICamera");
            cameraGo.layer = uiLayer;
            cameraGo.transform.SetParent(UIRoot, false);
            cameraGo.transform.localPosition = new Vector3(0f, 0f, -PlaneDistance);
            UICamera = cameraGo.AddComponent<Camera>();
            UICamera.orthographic = true;
            // One UI unit is one world unit, so the canvases need no scale.
            UICamera.orthographicSize = StandardHeight * 0.5f;
            UICamera.cullingMask = 1 << uiLayer;
            UICamera.clearFlags = CameraClearFlags.Depth;
            UICamera.depth = 10f;

            BottomUICanvas = CreateCanvas("BottomUICanvas", 0, uiLayer);
            MiddleUICanvas = CreateCanvas("MiddleUICanvas", 100, uiLayer);
            TopUICanvas = CreateCanvas("TopUICanvas", 200, uiLayer);
        }

        private Transform CreateCanvas(string name, int sortingOrder, int uiLayer)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.layer = uiLayer;
            RectTransform rect = go.GetComponent<RectTransform>();
            rect.SetParent(UIRoot, false);
            rect.sizeDelta = GameScreen;
            Canvas canvas = go.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = UICamera;
            canvas.planeDistance = PlaneDistance;
            canvas.sortingOrder = sortingOrder;
            return rect;
        }

        /// <summary>
        /// Opens a module that is not UI: a new object at the scene's top level with T on it.
        /// </summary>
        public T Open<T>() where T : ContextRoot
        {
            T open = Find<T>();
            if (open != null)
            {
                return open;
            }
            GameObject go = new GameObject(typeof(T).Name);
            return Add<T>(go, UISortType.None);
        }

        /// <summary>
        /// Opens a UI module on the canvas of sortType (None is the bottom canvas) without a
        /// canvas of its own: a new object with a RectTransform under that canvas, then T on it,
        /// whose Awake builds the context that loads the page. path is not used; every caller
        /// passes an empty one.
        /// </summary>
        public T OpenNoCanvasUI<T>(string path = "", UISortType sortType = UISortType.None) where T : ContextRoot
        {
            T open = Find<T>();
            if (open != null)
            {
                return open;
            }
            GameObject go = new GameObject(typeof(T).Name, typeof(RectTransform));
            go.layer = LayerMask.NameToLayer("UI");
            go.transform.SetParent(GetCanvas(sortType), false);
            return Add<T>(go, sortType);
        }

        /// <summary>
        /// Closes the open module of type T. Destroying its object ends its context, which runs
        /// the module's end command.
        /// </summary>
        public void Close<T>(bool destroy) where T : ContextRoot
        {
            T open = Find<T>();
            if (open == null)
            {
                return;
            }
            if (destroy)
            {
                m_contexts.Remove(typeof(T));
                UnityEngine.Object.Destroy(open.gameObject);
            }
            else
            {
                open.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Remembers the open module T, with its canvas, for PopAndOpenContext, and closes it.
        /// </summary>
        public void PushAndCloseContext<T>() where T : ContextRoot
        {
            if (Find<T>() == null)
            {
                return;
            }
            m_pushed.Add(new KeyValuePair<Type, UISortType>(typeof(T), m_contexts[typeof(T)].SortType));
            Close<T>(true);
        }

        /// <summary>
        /// Opens the last pushed module T again on its canvas and forgets it; null when T was
        /// not pushed.
        /// </summary>
        public T PopAndOpenContext<T>() where T : ContextRoot
        {
            for (int i = m_pushed.Count - 1; i >= 0; i--)
            {
                if (m_pushed[i].Key == typeof(T))
                {
                    UISortType sortType = m_pushed[i].Value;
                    m_pushed.RemoveAt(i);
                    return OpenNoCanvasUI<T>(string.Empty, sortType);
                }
            }
            return null;
        }

        /// <summary>
        /// Closes every open module, the lasting ones too, forgets the pushed ones, then raises
        /// RemoveCompleteEvent.
        /// </summary>
        public void RemoveAll()
        {
            foreach (OpenContext open in m_contexts.Values)
            {
                if (open.Root != null)
                {
                    UnityEngine.Object.Destroy(open.Root.gameObject);
                }
            }
            m_contexts.Clear();
            m_pushed.Clear();
            if (RemoveCompleteEvent != null)
            {
                RemoveCompleteEvent();
            }
        }

        private Transform GetCanvas(UISortType sortType)
        {
            switch (sortType)
            {
                case UISortType.MiddleUI:
                    return MiddleUICanvas;
                case UISortType.TopUI:
                    return TopUICanvas;
                default:
                    return BottomUICanvas;
            }
        }

        private T Add<T>(GameObject go, UISortType sortType) where T : ContextRoot
        {
            OpenContext open = new OpenContext();
            open.SortType = sortType;
            m_contexts[typeof(T)] = open;
            open.Root = go.AddComponent<T>();
            return (T)open.Root;
        }

        /// <summary>
        /// The open module of type T; a module whose object went with its scene counts as closed.
        /// </summary>
        private T Find<T>() where T : ContextRoot
        {
            OpenContext open;
            if (m_contexts.TryGetValue(typeof(T), out open) && open.Root != null)
            {
                return (T)open.Root;
            }
            return null;
        }
    }
}
