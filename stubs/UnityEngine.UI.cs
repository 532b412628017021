// Stand-in for Unity UI (UnityEngine.UI) and its events (UnityEngine.Events): the controls that the
// battle debug scene binds. A slider or dropdown fires onValueChanged when its value changes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private Action _listeners;

        public void AddListener(Action call)
        {
            _listeners += call;
        }

        public void Invoke()
        {
            _listeners?.Invoke();
        }
    }

    public class UnityEvent<T>
    {
        private Action<T> _listeners;

        public void AddListener(Action<T> call)
        {
            _listeners += call;
        }

        public void Invoke(T value)
        {
            _listeners?.Invoke(value);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : MonoBehaviour
    {
        private float _value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => _value;
            set
            {
                // The range is fixed at 0 to 1 here, unlike Unity's Slider, which clamps to its
                // minValue and maxValue.
                value = Math.Clamp(value, 0, 1);
                if (value == _value) return;
                _value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : MonoBehaviour
    {
        private int _value;
        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public int value
        {
            get => _value;
            set
            {
                if (value == _value) return;
                _value = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
        }

        public void AddOptions(List<string> texts)
        {
            options.AddRange(texts.Select(text => new OptionData { text = text }));
        }

        public class OptionData
        {
            public string text;
        }
    }
}
