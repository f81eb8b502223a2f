// Stand-in for the game engine's UI and event types (Button, Dropdown, UnityEvent): a plain
// replacement so that the scripts in src/ run without the engine.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke() => calls.ForEach(call => call());
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0) => calls.ForEach(call => call(arg0));
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Dropdown : MonoBehaviour
    {
        int selected;

        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options { get; } = new List<OptionData>();
        public UnityEvent<int> onValueChanged { get; } = new UnityEvent<int>();

        // Fires onValueChanged when the value changes.
        public int value
        {
            get => selected;
            // This stub stores and reports any index, whereas Unity's Dropdown clamps the value to
            // the range of its options.
            set
            {
                if (value != selected)
                {
                    selected = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void ClearOptions() => options.Clear();

        public void AddOptions(List<string> texts) => options.AddRange(texts.Select(text => new OptionData { text = text }));
    }
}
