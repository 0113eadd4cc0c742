// Stand-in for the Unity engine (not Unity's code): cameras, animators as parameter stores, materials,
// renderers, textures, text meshes and audio sources. Nothing is drawn or heard; each keeps what it
// was told.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField]
        float m_FieldOfView = 60f;
        [SerializeField]
        RenderTexture m_TargetTexture;

        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }

        public RenderTexture targetTexture
        {
            get { return m_TargetTexture; }
            set { m_TargetTexture = value; }
        }

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled && go.CompareTag("MainCamera") && go.activeInHierarchy)
                        return cam;
                }
                return null;
            }
        }

        // A pinhole camera: the vertical field of view spans the screen's height.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float half = Screen.height / 2f;
            float tan = (float)Math.Tan(m_FieldOfView * Math.PI / 360.0);
            Vector3 dir = new Vector3((pos.x - Screen.width / 2f) / half * tan, (pos.y - half) / half * tan, 1f);
            return new Ray(transform.position, transform.rotation * dir);
        }
    }

    public struct AnimatorStateInfo
    {
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class Animator : Behaviour
    {
        // The behaviours of each state, as the animator controller asset holds them.
        [SerializeField]
        List<string> m_StateNames = new List<string>();
        [SerializeField]
        List<StateMachineBehaviour> m_StateBehaviours = new List<StateMachineBehaviour>();

        readonly SortedDictionary<string, object> parameters = new SortedDictionary<string, object>();

        public string currentState { get; private set; } = "";

        public IDictionary<string, object> Parameters
        {
            get { return parameters; }
        }

        public void AddStateBehaviour(string state, StateMachineBehaviour behaviour)
        {
            m_StateNames.Add(state);
            m_StateBehaviours.Add(behaviour);
        }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
        public void SetFloat(string name, float value) { parameters[name] = value; }

        /// <summary>
        /// Unlike Unity, where a trigger only feeds the controller's transitions, this makes the
        /// trigger's name the current state at once and calls OnStateEnter right away on each
        /// behaviour added under that name.
        /// </summary>
        public void SetTrigger(string name)
        {
            parameters[name] = true;
            currentState = name;
            for (int i = 0; i < m_StateNames.Count; i++)
            {
                if (m_StateNames[i] == name)
                    m_StateBehaviours[i].OnStateEnter(this, new AnimatorStateInfo(), 0);
            }
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
        }

        public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : new Color(0, 0, 0, 0); }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float f) ? f : 0f; }
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public class Renderer : Component
    {
        [SerializeField]
        bool m_Enabled = true;
        [SerializeField]
        Material m_SharedMaterial;
        Material instance;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; }
        }

        // This renderer's own copy of its material, made on first use.
        public Material material
        {
            get
            {
                if (instance == null)
                    instance = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material();
                return instance;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Texture : Object
    {
    }

    public enum RenderTextureFormat
    {
        ARGB32
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Unlike Unity, depth and format are ignored and no pixels are held; only the name is set.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            name = width + "x" + height;
        }
    }

    public class Sprite : Object
    {
    }

    public class Font : Object
    {
        public Material material { get; set; }
    }

    public enum TextAnchor
    {
        MiddleCenter = 4
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        [SerializeField]
        string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value; } }
        public Font font { get; set; }
        public TextAnchor anchor { get; set; }
        public int fontSize { get; set; }
        public Color color { get; set; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        [SerializeField]
        AudioClip m_Clip;
        [SerializeField]
        float m_Volume = 1f;
        [SerializeField]
        bool m_Loop;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp(value, 0f, 1f); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool isPlaying { get; private set; }
        public int timesPlayed { get; private set; }

        /// <summary>
        /// Play needs no clip here, and isPlaying stays true until Stop, unlike Unity, where it
        /// turns false when a clip that does not loop ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            timesPlayed++;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
