// Stand-in for Unity UI's controls (no pointer input here; the start presses, slides and flips
// them): Button raises onClick; Slider keeps its value within minValue..maxValue, whole when
// wholeNumbers, and raises onValueChanged only when the value really changes; Toggle likewise.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : MonoBehaviour
    {
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        private float min = 0, max = 1, current;
        private bool whole;

        // Changing the range or wholeNumbers brings the value back inside it, as Unity does.
        public float minValue { get { return min; } set { min = value; Set(current); } }
        public float maxValue { get { return max; } set { max = value; Set(current); } }
        public bool wholeNumbers { get { return whole; } set { whole = value; Set(current); } }

        public float value { get { return current; } set { Set(value); } }

        private void Set(float input)
        {
            float newValue = input < min ? min : input > max ? max : input;
            if (whole)
            {
                newValue = (float)System.Math.Round(newValue);
            }
            if (newValue == current)
            {
                return;
            }
            current = newValue;
            onValueChanged.Invoke(newValue);
        }
    }

    public class Toggle : MonoBehaviour
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        private bool on;

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
