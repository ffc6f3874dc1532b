// Stands in for Unity's EventSystems and UI and for TextMeshPro, so that the scripts in src/ compile
// and run here; it is neither. It holds only the members that the scripts and host/ call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        /// <summary>
        /// Set by the host: true after a UI command, false after a mouse or scroll command.
        /// </summary>
        internal bool pointerOverUI;

        void Awake()
        {
            current = this;
        }

        public bool IsPointerOverGameObject()
        {
            return pointerOverUI;
        }
    }

    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
}

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class TMP_Dropdown : MonoBehaviour
    {
        public List<OptionData> options = new List<OptionData>();
        public TMP_Text captionText;
        int chosen;

        /// <summary>
        /// Kept within the options, as Unity's; the caption is shown again only when the value
        /// changes.
        /// </summary>
        public int value
        {
            get { return chosen; }
            set
            {
                if (value == chosen || options.Count == 0)
                {
                    return;
                }
                chosen = Math.Max(0, Math.Min(value, options.Count - 1));
                RefreshShownValue();
            }
        }

        public void RefreshShownValue()
        {
            captionText.text = options.Count > 0 ? options[Math.Min(chosen, options.Count - 1)].text : "";
        }

        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }
    }
}
