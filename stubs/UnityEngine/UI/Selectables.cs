// Plain stand-in for Unity's uGUI Selectable, Button, Toggle and ToggleGroup: clicks fire onClick,
// toggles flip and keep their group to one on, as Unity does.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public bool interactable = true;

        /// <summary>Interactable, and no enclosing CanvasGroup turns interaction off.</summary>
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g == null || !g.enabled) continue;
                if (!g.interactable) return false;
                if (g.ignoreParentGroups) break;
            }
            return true;
        }

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }

        // Runtime listeners are not copied by Instantiate.
        protected internal override void OnCloned(Component source) { base.OnCloned(source); onClick = new ButtonClickedEvent(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        [SerializeField] bool m_IsOn;

        /// <summary>Setting a new value fires onValueChanged; turning on a toggle of an active group
        /// turns the group's others off, and the last one on stays on unless the group allows none.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (group != null && group.isActiveAndEnabled && IsActive()
                    && (m_IsOn || (!group.AnyTogglesOn() && !group.allowSwitchOff)))
                {
                    m_IsOn = true;
                    group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        protected internal override void OnCloned(Component source) { base.OnCloned(source); onValueChanged = new ToggleEvent(); }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        /// <summary>The enabled toggles whose group is this one, in creation order.</summary>
        List<Toggle> Toggles => Object.FindObjectsOfType<Toggle>().Where(t => t.group == this && t.isActiveAndEnabled).ToList();

        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in Toggles)
                if (t != toggle) t.isOn = false;
        }

        public bool AnyTogglesOn() => Toggles.Any(t => t.isOn);

        public IEnumerable<Toggle> ActiveToggles() => Toggles.Where(t => t.isOn);

        public void SetAllTogglesOff()
        {
            bool old = allowSwitchOff;
            allowSwitchOff = true;
            foreach (Toggle t in Toggles) t.isOn = false;
            allowSwitchOff = old;
        }
    }
}
