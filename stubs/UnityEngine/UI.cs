// Stand-in for Unity's UI, event system and UnityEvent (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events) and for Unity UI Extensions' HorizontalScrollSnap: only what the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> calls = new List<Delegate>();
        public void RemoveAllListeners() => calls.Clear();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (UnityAction call in calls.ToList()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToList()) call(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public GameObject pointerPress;
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public class EventSystem : MonoBehaviour
    {
        static EventSystem currentValue;
        public int pixelDragThreshold = 10;
        public GameObject currentSelectedGameObject { get; private set; }

        public static EventSystem current
        {
            get
            {
                // Creates an EventSystem on first use when none is set, whereas Unity's
                // EventSystem.current stays null until one is enabled.
                if (!currentValue) currentValue = new GameObject("EventSystem").AddComponent<EventSystem>();
                return currentValue;
            }
            set => currentValue = value;
        }

        void OnEnable() => currentValue = this;
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        internal static void Deselect() { if (currentValue) currentValue.currentSelectedGameObject = null; }
        /// <summary>
        /// Returns the host's flag for any pointer, whereas Unity raycasts the pointer against the
        /// UI.
        /// </summary>
        public bool IsPointerOverGameObject() => Host.pointerOverUI;
        public bool IsPointerOverGameObject(int pointerId) => Host.pointerOverUI;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform =>
            transform as RectTransform ?? (RectTransform)gameObject.AddComponent(typeof(RectTransform));
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        public float fillAmount = 1;
        public void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = sprite.rect.size; }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }
        public bool interactable = true;
        protected SelectionState currentSelectionState { get; private set; }

        public virtual void OnPointerDown(PointerEventData eventData) { if (interactable) DoStateTransition(SelectionState.Pressed, false); }
        public virtual void OnPointerUp(PointerEventData eventData) => DoStateTransition(SelectionState.Normal, false);
        public virtual void OnPointerEnter(PointerEventData eventData) => DoStateTransition(SelectionState.Highlighted, false);
        public virtual void OnPointerExit(PointerEventData eventData) => DoStateTransition(SelectionState.Normal, false);
        protected virtual void DoStateTransition(SelectionState state, bool instant) => currentSelectionState = state;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>
        /// Any pointer button counts as a click here, whereas Unity's Button reacts only to the
        /// left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool isOnValue;
        ToggleGroup groupValue;

        public ToggleGroup group
        {
            get => groupValue;
            set { groupValue?.toggles.Remove(this); groupValue = value; value?.toggles.Add(this); }
        }

        // In an active group, turning on turns the others off; the last one on stays on unless allowSwitchOff.
        public bool isOn
        {
            get => isOnValue;
            set
            {
                if (isOnValue == value) return;
                isOnValue = value;
                if (groupValue && groupValue.isActiveAndEnabled && isActiveAndEnabled && (value || (!groupValue.AnyTogglesOn() && !groupValue.allowSwitchOff)))
                {
                    isOnValue = true;
                    groupValue.NotifyToggleOn(this);
                }
                if (isOnValue == value) onValueChanged.Invoke(value);
            }
        }

        public void SetIsOnWithoutNotify(bool value) => isOnValue = value;
        public virtual void OnPointerClick(PointerEventData eventData) { if (interactable && isActiveAndEnabled) isOn = !isOn; }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
        internal readonly List<Toggle> toggles = new List<Toggle>();
        public bool AnyTogglesOn() => toggles.Any(t => t.isOn);
        public void NotifyToggleOn(Toggle toggle) { foreach (var t in toggles.ToList()) if (t != toggle) t.isOn = false; }
    }

    public class Scrollbar : Selectable
    {
        public float value;
    }

    public class CanvasScaler : MonoBehaviour
    {
        public float matchWidthOrHeight;
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public int constraintCount;
    }
}

namespace UnityEngine.UI.Extensions
{
    // The page snapping scroll view: pages are the children of its first child; prev/next buttons turn them.
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public int StartingScreen;
        public GameObject PrevButton, NextButton;
        public UnityEvent<int> OnSelectionPageChangedEvent = new UnityEvent<int>();
        public int CurrentPage { get; private set; }

        void Awake()
        {
            if (PrevButton) PrevButton.GetComponent<Button>().onClick.AddListener(PreviousScreen);
            if (NextButton) NextButton.GetComponent<Button>().onClick.AddListener(NextScreen);
        }

        void Start() => CurrentPage = StartingScreen;

        public void NextScreen() => GoToScreen(CurrentPage + 1);
        public void PreviousScreen() => GoToScreen(CurrentPage - 1);

        public void GoToScreen(int page)
        {
            // Only changes CurrentPage and raises the event, and nothing scrolls, whereas the
            // library also moves the content to the page.
            if (page < 0 || page >= transform.GetChild(0).childCount || page == CurrentPage) return;
            CurrentPage = page;
            OnSelectionPageChangedEvent.Invoke(page);
        }
    }
}
