// Stand-in for Unity's event system (UnityEngine.EventSystems), not Unity itself: EventTrigger
// entries that the scene and prefab builders wire as the Inspector would, and a pointer input
// module that the host's part drives.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerDown, PointerUp, BeginDrag, Drag, EndDrag }

    public class EventTrigger : MonoBehaviour
    {
        public class Entry
        {
            public EventTriggerType eventID;
            public Action callback;
        }

        public List<Entry> triggers = new List<Entry>();

        internal void Execute(EventTriggerType type)
        {
            if (destroyed || !enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Entry e in triggers.ToArray())
            {
                if (e.eventID == type)
                {
                    e.callback();
                }
            }
        }
    }

    /// <summary>
    /// A pointer at a screen point hits the topmost active, enabled raycast target under the Canvas
    /// (later in the hierarchy is on top); its events go to the nearest EventTrigger at or above it,
    /// and drag and up events keep going to the pressed one.
    /// </summary>
    public static class InputModule
    {
        static EventTrigger pressed;
        static bool dragging;

        public static void Down(Vector2 point)
        {
            Input.mousePosition = point;
            pressed = null;
            dragging = false;
            for (Transform t = Hit(GameObject.Find("Canvas"), point); t != null && pressed == null; t = t.parent)
            {
                pressed = t.GetComponent<EventTrigger>();
            }
            if (pressed != null)
            {
                Input.mouseButtonDown = true;
                try
                {
                    pressed.Execute(EventTriggerType.PointerDown);
                }
                finally
                {
                    Input.mouseButtonDown = false;
                }
            }
        }

        public static void Move(Vector2 point)
        {
            Input.mousePosition = point;
            if (pressed != null)
            {
                if (!dragging)
                {
                    dragging = true;
                    pressed.Execute(EventTriggerType.BeginDrag);
                }
                pressed.Execute(EventTriggerType.Drag);
            }
        }

        public static void Up(Vector2 point)
        {
            Input.mousePosition = point;
            EventTrigger target = pressed;
            pressed = null;
            if (target != null)
            {
                target.Execute(EventTriggerType.PointerUp);
                if (dragging)
                {
                    target.Execute(EventTriggerType.EndDrag);
                }
            }
        }

        static Transform Hit(GameObject root, Vector2 point)
        {
            Transform hit = null;
            if (root == null || !root.activeInHierarchy)
            {
                return null;
            }
            Graphic g = root.GetComponent<Graphic>();
            Vector3 centre = root.transform.position;
            Vector2 size = root.GetComponent<RectTransform>().sizeDelta;
            Vector2 min = new Vector2(centre.x - size.x / 2, centre.y - size.y / 2);
            if (g != null && g.enabled && g.raycastTarget && point.x >= min.x && point.x < min.x + size.x && point.y >= min.y && point.y < min.y + size.y)
            {
                hit = root.transform;
            }
            foreach (Transform child in root.transform.children.ToArray())
            {
                hit = Hit(child.gameObject, point) ?? hit;
            }
            return hit;
        }
    }
}
