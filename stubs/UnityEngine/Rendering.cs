// Stand-in for Unity's cameras, renderers, particles, animator and art assets (no Unity engine here, nothing is drawn): plain data plus the orthographic camera math.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Orthographic camera; screen (0,0) is bottom-left, Screen.width x Screen.height pixels.</summary>
    public sealed class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] bool m_Orthographic = true;

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        /// <summary>The first active, enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.s_Cameras)
                    if (!c.m_Destroyed && c.m_Enabled && c.m_GameObject.m_Kind != SceneKind.Asset && c.m_GameObject.CompareTag("MainCamera") && c.m_GameObject.activeInHierarchy)
                        return c;
                return null;
            }
        }

        float UnitsPerPixel => 2f * m_OrthographicSize / Screen.height;

        /// <summary>
        /// Unlike Unity, this always uses the orthographic mapping and ignores the orthographic
        /// flag, the camera's rotation and its viewport rect. With the default 1080x1920 screen and
        /// size 5, one pixel is 10/1920 ≈ 0.0052 units, so screen (540, 960) maps to the camera's
        /// own x and y.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float k = UnitsPerPixel;
            return new Vector3(cam.x + (position.x - Screen.width * 0.5f) * k, cam.y + (position.y - Screen.height * 0.5f) * k, cam.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float k = UnitsPerPixel;
            return new Vector3((position.x - cam.x) / k + Screen.width * 0.5f, (position.y - cam.y) / k + Screen.height * 0.5f, position.z - cam.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        [SerializeField] Color m_StartColor = Color.white;
        [SerializeField] Color m_EndColor = Color.white;

        public Color startColor
        {
            get { return m_StartColor; }
            set { m_StartColor = value; }
        }

        public Color endColor
        {
            get { return m_EndColor; }
            set { m_EndColor = value; }
        }
    }

    /// <summary>Plays for main.duration + startLifetime unless looping; nothing is emitted.</summary>
    public sealed class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] MinMaxCurve m_StartLifetime = 5f;
        bool m_Playing;
        double m_PlayedAt;

        public MainModule main => new MainModule(this);

        public bool isPlaying => m_Playing && (m_Loop || Engine.s_Time - m_PlayedAt < m_Duration + m_StartLifetime.constantMax);

        public void Play()
        {
            m_Playing = true;
            m_PlayedAt = Engine.s_Time;
        }

        public void Stop() { m_Playing = false; }

        internal override void EngineAwake()
        {
            if (m_PlayOnAwake) Play();
        }

        public struct MainModule
        {
            readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system) { m_System = system; }

            public float duration
            {
                get { return m_System.m_Duration; }
                set { m_System.m_Duration = value; }
            }

            public MinMaxCurve startLifetime
            {
                get { return m_System.m_StartLifetime; }
                set { m_System.m_StartLifetime = value; }
            }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] float m_ConstantMin;
            [SerializeField] float m_ConstantMax;

            public MinMaxCurve(float constant) { m_ConstantMin = constant; m_ConstantMax = constant; }
            public MinMaxCurve(float min, float max) { m_ConstantMin = min; m_ConstantMax = max; }

            public float constant
            {
                get { return m_ConstantMax; }
                set { m_ConstantMin = value; m_ConstantMax = value; }
            }

            public float constantMin => m_ConstantMin;
            public float constantMax => m_ConstantMax;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }

    /// <summary>Remembers the state last played; no animation data.</summary>
    public sealed class Animator : Behaviour
    {
        string m_State;

        public void Play(string stateName) => Play(stateName, -1);

        public void Play(string stateName, int layer)
        {
            m_State = stateName;
        }
    }

    public sealed class Sprite : Object
    {
        /// <summary>
        /// Unity's Sprite has no public constructor (sprites come from Sprite.Create); here one can
        /// be made with new.
        /// </summary>
        public Sprite() { }
    }

    public sealed class Font : Object
    {
        public Font() { }
    }

    public class Material : Object
    {
        /// <summary>
        /// Unity's Material has no parameterless constructor and needs a Shader or another
        /// Material; this one needs neither.
        /// </summary>
        public Material() { }
    }

    [Serializable]
    public struct Keyframe
    {
        [SerializeField] float m_Time;
        [SerializeField] float m_Value;

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
    }

    /// <summary>Evaluates linearly between keys, clamped at the ends; an empty curve evaluates to 0.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;

        public AnimationCurve() { m_Keys = new Keyframe[0]; }

        public int length => m_Keys.Length;

        public float Evaluate(float time)
        {
            Keyframe[] k = m_Keys;
            if (k.Length == 0) return 0f;
            if (time <= k[0].time) return k[0].value;
            if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
            for (int i = 1; i < k.Length; i++)
            {
                if (time <= k[i].time)
                {
                    float span = k[i].time - k[i - 1].time;
                    float t = span <= 0f ? 1f : (time - k[i - 1].time) / span;
                    // A straight-line blend, where Unity uses the keys' tangents, so eased curves
                    // give other values between keys. With keys (0, 0) and (2, 10), time 0.5 gives
                    // t = 0.25 and 2.5.
                    return k[i - 1].value + (k[i].value - k[i - 1].value) * t;
                }
            }
            return k[k.Length - 1].value;
        }
    }
}
