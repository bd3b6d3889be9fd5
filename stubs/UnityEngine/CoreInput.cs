/*
 * Stand-in for Unity's input and camera: the host sets the mouse and the back key for each frame;
 * one fixed orthographic camera maps the 720x1280 screen to the world.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public struct Touch
    {
        public TouchPhase phase;
    }

    public static class Input
    {
        private static bool sHeld, sDown, sUp;
        private static readonly HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new System.ArgumentException("Index out of bounds."); }

        public static bool GetMouseButton(int button) { return button == 0 && sHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && sDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && sUp; }
        public static bool GetKeyDown(KeyCode key) { return sKeysDown.Contains(key); }

        /// <summary> The host sets the mouse for the next frame: down marks a press, up a release. </summary>
        public static void SetMouse(Vector2 position, bool held, bool down, bool up)
        {
            mousePosition = new Vector3(position.x, position.y, 0f);
            sHeld = held;
            sDown = down;
            sUp = up;
        }

        /// <summary> The host presses a key for the next frame. </summary>
        public static void PressKey(KeyCode key) { sKeysDown.Add(key); }

        /// <summary> Ends a frame's one-shot input: presses and releases last one frame. </summary>
        public static void EndFrame()
        {
            sDown = false;
            sUp = false;
            sKeysDown.Clear();
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 6.4f;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        private float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width * 0.5f) * UnitsPerPixel,
                               c.y + (position.y - Screen.height * 0.5f) * UnitsPerPixel, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) / UnitsPerPixel + Screen.width * 0.5f,
                               (position.y - c.y) / UnitsPerPixel + Screen.height * 0.5f, position.z - c.z);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary> The pointer is over a UI object when it falls in the rectangle of an active graphic that takes touches. </summary>
    public class EventSystem : Behaviour
    {
        private static readonly EventSystem sCurrent = new EventSystem();
        public static EventSystem current { get { return sCurrent; } }

        public bool IsPointerOverGameObject()
        {
            Vector3 world = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            foreach (Graphic g in Object.FindObjectsOfType<Graphic>())
            {
                RectTransform rt = g.GetComponent<RectTransform>();
                if (!g.enabled || !g.raycastTarget || rt == null) continue;
                Vector3 p = rt.InverseTransformPoint(world);
                Rect r = rt.rect;
                if (p.x >= r.x && p.x <= r.x + r.width && p.y >= r.y && p.y <= r.y + r.height) return true;
            }
            return false;
        }
        public bool IsPointerOverGameObject(int pointerId) { return IsPointerOverGameObject(); }
    }
}
