// Stands in for the Unity engine (not the engine): the UI components that the scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    // Rich-text colour tags are taken off when the console shows it.
    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public struct ColorBlock
    {
        public Color highlightedColor, disabledColor;
    }

    public class Selectable : Behaviour
    {
        bool isInteractable = true;
        public ColorBlock colors;

        // A destroyed control can't be changed.
        public bool interactable
        {
            get { return isInteractable; }
            set { if (destroyed) throw new MissingReferenceException(name); isInteractable = value; }
        }
    }

    public class Slider : Selectable
    {
        public float value;
    }

    // Clicked from the console: click NAME [N].
    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            List<Action> calls = new List<Action>();

            public void AddListener(Action call) { calls.Add(call); }
            public void Invoke() { calls.ForEach(call => call()); }

            internal ButtonClickedEvent Copy(Func<Action, Action> map)
            {
                return new ButtonClickedEvent { calls = calls.ConvertAll(call => map(call)) };
            }
        }
    }
}
