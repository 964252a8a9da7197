// Part of the plain stand-in for the Unity engine (not Unity itself): camera, renderers, materials, textures,
// sprites, the animator and audio — recorded only, nothing is drawn or heard — plus WWW and the Android bridge.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; } = 0.3f;

        /// <summary>An orthographic camera's ray: from the screen point on the near plane along the camera's forward.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Transform t = transform;
            float nx = pos.x / Screen.width * 2f - 1f, ny = pos.y / Screen.height * 2f - 1f, aspect = (float)Screen.width / Screen.height;
            Vector3 p = t.position + t.right * (nx * orthographicSize * aspect) + t.up * (ny * orthographicSize) + t.forward * nearClipPlane;
            return new Ray(p, t.forward);
        }
    }

    /// <summary>Nothing is drawn: the colours set on it are not kept.</summary>
    public sealed class Material : Object
    {
        public void SetColor(string name, Color value) { }
    }

    public class Renderer : Component
    {
        internal Material _material;
        /// <summary>The renderer's material (made on first use when none was set).</summary>
        public Material material
        {
            get
            {
                if ((object)_material == null) _material = new Material { _name = name };
                return _material;
            }
            set { _material = value; }
        }
    }

    public sealed class SkinnedMeshRenderer : Renderer { }

    public sealed class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D() : this(0, 0) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { _name = texture != null ? texture.name : "" };
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    /// <summary>Keeps the last float values.</summary>
    public sealed class Animator : Behaviour
    {
        [NonSerialized] public readonly Dictionary<string, float> Floats = new Dictionary<string, float>();
        public float speed { get; set; } = 1f;
        public void SetTrigger(string name) { }
        public void SetFloat(string name, float value) { Floats[name] = value; }
        /// <summary>Moves toward value as Unity's damped SetFloat does.</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            float cur = GetFloat(name);
            Floats[name] = dampTime <= 0 ? value : cur + (value - cur) * Mathf.Clamp01(deltaTime / dampTime);
        }
        public float GetFloat(string name)
        {
            float v;
            return Floats.TryGetValue(name, out v) ? v : 0f;
        }
        public void SetBool(string name, bool value) { }
        /// <summary>A running clip of one second played at speed.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { normalizedTime = Time.time * speed }; }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>Seconds; a one-shot Play counts as playing for this long.</summary>
        public float length { get; } = 1f;
    }

    /// <summary>isPlaying lasts the clip's length unless looping.</summary>
    public sealed class AudioSource : Behaviour
    {
        [NonSerialized] bool _playing;
        [NonSerialized] double _startedAt;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { set { } }
        public bool isPlaying { get { return _playing && clip != null && (loop || Time._time < _startedAt + clip.length); } }
        public void Play() { _playing = true; _startedAt = Time._time; }
        public void Stop() { _playing = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value)
        {
            if (value == null) value = "";
            _fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
    }

    /// <summary>
    /// A real HTTP request (GET, or POST with the form's fields) run in the background; yield it to wait. Frames run
    /// faster than real time here, so the frame that resumes a coroutine waiting on it waits for the answer.
    /// </summary>
    public sealed class WWW
    {
        static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool _done;
        string _error, _text = "";
        byte[] _bytes = new byte[0];

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            _form = form;
            _task = Task.Run(new Func<Task>(Fetch));
        }

        readonly string url;
        readonly WWWForm _form;
        readonly Task _task;

        async Task Fetch()
        {
            try
            {
                HttpResponseMessage r = _form == null
                    ? await _http.GetAsync(url)
                    : await _http.PostAsync(url, new FormUrlEncodedContent(_form._fields));
                _bytes = await r.Content.ReadAsByteArrayAsync();
                _text = System.Text.Encoding.UTF8.GetString(_bytes);
                if (!r.IsSuccessStatusCode) _error = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e) { _error = e is TaskCanceledException ? "Request timeout" : e.Message; }
            _done = true;
        }

        internal bool Finish() { _task.Wait(); return true; }
        /// <summary>Null on success (2xx).</summary>
        public string error { get { return _done ? _error : null; } }
        public string text { get { return _done ? _text : ""; } }
        byte[] bytes { get { return _done ? _bytes : new byte[0]; } }
        /// <summary>A texture with the PNG's width and height (from its IHDR), or null when the body is not a PNG.</summary>
        public Texture2D texture
        {
            get
            {
                byte[] b = bytes;
                if (b.Length < 24 || b[0] != 0x89 || b[1] != (byte)'P' || b[2] != (byte)'N' || b[3] != (byte)'G') return null;
                int w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
                return new Texture2D(w, h) { _name = url };
            }
        }
    }

    /// <summary>Off Android every call answers null or the default.</summary>
    public class AndroidJavaObject
    {
        public T GetStatic<T>(string fieldName) { return default(T); }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
    }

    public sealed class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
