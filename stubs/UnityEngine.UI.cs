// Stand-in for Unity's UI components (UnityEngine.UI), with no rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public bool IsActive() { return isActiveAndEnabled; }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        public void SetNativeSize()
        {
            if (sprite != null) ((RectTransform)transform).sizeDelta = sprite.size;
        }
    }

    public class Slider : Behaviour
    {
        public float value;
        public float maxValue = 1f;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> calls = new List<Action>();

            public void AddListener(Action call) { calls.Add(call); }

            public void Invoke()
            {
                foreach (var call in calls.ToArray()) call();
            }
        }
    }

    public class GridLayoutGroup : Behaviour { }
}
