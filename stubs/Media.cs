// A plain stand-in for the Unity engine, not the engine: UI sliders and text, and audio devices
// that print what they are told to play or set, one line each.
using System.Globalization;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => System.Console.WriteLine("[sound] " + clip.name);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public bool SetFloat(string name, float value)
        {
            System.Console.WriteLine($"[mixer] {name} = {value.ToString("0.##", CultureInfo.InvariantCulture)}");
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        private float _value;

        public SliderEvent onValueChanged { get; } = new SliderEvent();

        /// <summary>Held within 0..1; a change calls the listeners.</summary>
        public float value
        {
            get => _value;
            set
            {
                value = Mathf.Clamp(value, 0f, 1f);
                if (value == _value) return;
                _value = value;
                onValueChanged.Invoke(value);
            }
        }

        public class SliderEvent
        {
            private System.Action<float> _listeners;
            public void AddListener(System.Action<float> call) => _listeners += call;
            internal void Invoke(float v) => _listeners?.Invoke(v);
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text { get; set; }
    }
}
