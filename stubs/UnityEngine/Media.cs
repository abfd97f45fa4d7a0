// Stand-in for Unity's audio, rendering and animation components: plain named objects that record what they play.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>
        /// Unity derives a clip's length from its audio data and gives it no setter; here it is a
        /// plain settable value starting at 1.
        /// </summary>
        public float length { get; set; } = 1f;
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _Found = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            // Any name yields a shader, created and cached on first request; Unity's Shader.Find
            // returns null for a shader it cannot find.
            if (!_Found.TryGetValue(name, out Shader shader) || !shader)
            {
                shader = new Shader { name = name };
                _Found[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        internal Renderer _owner;

        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            _name = shader == null ? "Material" : shader.name;
        }

        public Material(Material source)
        {
            shader = source.shader;
            _name = source._name;
            _colors = new Dictionary<string, Color>(source._colors);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return _colors.TryGetValue(name, out Color c) ? c : Color.white;
        }
    }

    public class Renderer : Component
    {
        private Material _material;

        public Material material
        {
            get
            {
                if (_material == null || _material._owner != this)
                {
                    _material = _material == null ? new Material(Shader.Find("Standard")) : new Material(_material) { name = _material.name + " (Instance)" };
                    _material._owner = this;
                }
                return _material;
            }
            set { _material = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public static List<string> History = new List<string>();

        private bool _playing;
        private double _endTime;

        public AudioClip clip;
        public float pitch = 1f;
        public bool loop;

        public bool isPlaying
        {
            get { return _playing && (loop || Time._unscaledTime < _endTime); }
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            History.Add(clip.name);
            _playing = true;
            _endTime = Time._unscaledTime + clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch));
        }

        public void Stop()
        {
            _playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                History.Add(clip.name);
            }
        }
    }

    public class Animation : Behaviour
    {
        private string _current;

        /// <summary>
        /// Stays true from CrossFade until Stop, whatever name was passed; in Unity it turns false
        /// once a non-looping clip ends.
        /// </summary>
        public bool isPlaying
        {
            get { return _current != null; }
        }

        public void CrossFade(string animation)
        {
            _current = animation;
        }

        public void Stop()
        {
            _current = null;
        }
    }

    public class Animator : Behaviour
    {
        private readonly List<KeyValuePair<string, KeyValuePair<float, string>>> _events = new List<KeyValuePair<string, KeyValuePair<float, string>>>();
        private int _playCount;

        public void AddEvent(string stateName, float time, string functionName)
        {
            _events.Add(new KeyValuePair<string, KeyValuePair<float, string>>(stateName, new KeyValuePair<float, string>(time, functionName)));
        }

        /// <summary>
        /// Events here belong to a state name, not a clip: each matching event fires once via
        /// Engine.schedule after its time, unless a later Play bumps _playCount first; Unity fires
        /// animation events as the clip reaches them.
        /// </summary>
        public void Play(string stateName)
        {
            int play = ++_playCount;
            foreach (KeyValuePair<string, KeyValuePair<float, string>> e in _events)
            {
                if (e.Key == stateName)
                {
                    string function = e.Value.Value;
                    Engine.schedule(this, e.Value.Key, () =>
                    {
                        if (play == _playCount)
                        {
                            gameObject.SendMessage(function, SendMessageOptions.DontRequireReceiver);
                        }
                    });
                }
            }
        }
    }

    public class ParticleSystem : Component
    {
        private bool _playing;
        private float _startSize = 1f;

        public bool isPlaying
        {
            get { return _playing; }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(); }
        }

        public void Play()
        {
            _playing = true;
            forChildren(true, p => p._playing = true);
        }

        public void Stop()
        {
            _playing = false;
            forChildren(true, p => p._playing = false);
        }

        /// <summary>
        /// The time and restart arguments are ignored and nothing is simulated; Unity advances the
        /// system by t and leaves it paused.
        /// </summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            _playing = false;
            forChildren(withChildren, p => p._playing = false);
        }

        private void forChildren(bool withChildren, System.Action<ParticleSystem> action)
        {
            if (withChildren)
            {
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
                {
                    action(p);
                }
            }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        public struct Burst
        {
            public Burst(float time, short count)
            {
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public MinMaxCurve startSize
            {
                get { return new MinMaxCurve(_system._startSize); }
                set { _system._startSize = value.constant; }
            }
        }

        public struct EmissionModule
        {
            public void SetBursts(Burst[] bursts)
            {
            }
        }
    }
}
