// Stand-in for Unity's UnityEngine.EventSystems: pointer handlers, EventTrigger, and PointerEvents, which the player
// calls in place of Unity's EventSystem.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>Marks the pointer handler interfaces.</summary>
    public interface IEventSystemHandler
    {
    }

    /// <summary>Called when the pointer enters the object.</summary>
    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    /// <summary>Called when the pointer leaves the object.</summary>
    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    /// <summary>Called when a pointer button goes down over the object.</summary>
    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    /// <summary>The data passed to event handlers.</summary>
    public class BaseEventData
    {
    }

    /// <summary>The data passed to pointer handlers.</summary>
    public class PointerEventData : BaseEventData
    {
    }

    /// <summary>The pointer events an EventTrigger entry can answer.</summary>
    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3
    }

    /// <summary>Runs its entries' callbacks for the pointer events sent to its object, while enabled.</summary>
    public class EventTrigger : MonoBehaviour
    {
        /// <summary>The callback type of an entry, as in Unity.</summary>
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        /// <summary>One event and what it runs.</summary>
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerEnter;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        internal void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
            {
                if (entry.eventID == id && entry.callback != null)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }
    }

    /// <summary>
    /// What Unity's EventSystem does when the pointer acts on a UI object; the player calls these.
    /// Only enabled behaviours on active objects get the events; an exception is logged and the rest go on.
    /// </summary>
    public static class PointerEvents
    {
        /// <summary>The pointer enters go: its IPointerEnterHandlers and EventTrigger PointerEnter entries.</summary>
        public static void Enter(GameObject go)
        {
            Execute(go, EventTriggerType.PointerEnter);
        }

        /// <summary>The pointer leaves go: its IPointerExitHandlers and EventTrigger PointerExit entries.</summary>
        public static void Exit(GameObject go)
        {
            Execute(go, EventTriggerType.PointerExit);
        }

        /// <summary>
        /// Pointer down on go. As in Unity, it goes to the first object, from go up its parents, that
        /// handles it (an IPointerDownHandler such as a Button, or an EventTrigger).
        /// </summary>
        public static void Down(GameObject go)
        {
            Execute(Handler(go, EventTriggerType.PointerDown), EventTriggerType.PointerDown);
        }

        /// <summary>Pointer up on go: EventTrigger PointerUp entries on the first object, from go up, that handles it.</summary>
        public static void Up(GameObject go)
        {
            Execute(Handler(go, EventTriggerType.PointerUp), EventTriggerType.PointerUp);
        }

        /// <summary>
        /// Fires the Button on go or its nearest parent if it is active, enabled and interactable
        /// (CanvasGroups included); returns whether it fired.
        /// </summary>
        public static bool Click(GameObject go)
        {
            if (go == null)
            {
                return false;
            }
            Button button = go.GetComponentInParent<Button>();
            if (button == null || !button.isActiveAndEnabled || !button.IsInteractable())
            {
                return false;
            }
            try
            {
                button.onClick.Invoke();
            }
            catch (Exception e)
            {
                Engine.LogException(e);
            }
            return true;
        }

        private static bool Handles(Component c, EventTriggerType id)
        {
            Behaviour behaviour = c as Behaviour;
            if (behaviour == null || !behaviour.isActiveAndEnabled)
            {
                return false;
            }
            switch (id)
            {
                case EventTriggerType.PointerEnter: return c is EventTrigger || c is IPointerEnterHandler;
                case EventTriggerType.PointerExit: return c is EventTrigger || c is IPointerExitHandler;
                case EventTriggerType.PointerDown: return c is EventTrigger || c is IPointerDownHandler;
                default: return c is EventTrigger || c is Selectable;
            }
        }

        private static GameObject Handler(GameObject go, EventTriggerType id)
        {
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
            {
                foreach (Component c in t.gameObject.GetComponents<Component>())
                {
                    if (Handles(c, id))
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        private static void Execute(GameObject go, EventTriggerType id)
        {
            if (go == null)
            {
                return;
            }
            PointerEventData eventData = new PointerEventData();
            foreach (Component c in go.GetComponents<Component>())
            {
                if (!Handles(c, id))
                {
                    continue;
                }
                try
                {
                    if (c is EventTrigger trigger)
                    {
                        trigger.Execute(id, eventData);
                    }
                    else if (id == EventTriggerType.PointerEnter)
                    {
                        ((IPointerEnterHandler)c).OnPointerEnter(eventData);
                    }
                    else if (id == EventTriggerType.PointerExit)
                    {
                        ((IPointerExitHandler)c).OnPointerExit(eventData);
                    }
                    else if (id == EventTriggerType.PointerDown)
                    {
                        ((IPointerDownHandler)c).OnPointerDown(eventData);
                    }
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                }
            }
        }
    }
}
