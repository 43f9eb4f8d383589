// Stand-in for Unity's AudioSource and AudioClip (no Unity engine here, nothing is heard): playing state over the simulated clock.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>Seconds; a placeholder clip lasts 1 s.</summary>
        public float length { get; set; } = 1f;

        public AudioClip() { }
    }

    /// <summary>isPlaying stays true while looping, else for the clip's length.</summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Mute;
        [SerializeField] bool m_Loop;
        [SerializeField] float m_Volume = 1f;
        bool m_Playing;
        double m_PlayedAt;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool isPlaying => m_Playing && m_Clip != null && (m_Loop || Engine.s_Time - m_PlayedAt < m_Clip.length);

        public void Play()
        {
            m_Playing = true;
            m_PlayedAt = Engine.s_Time;
        }

        /// <summary>Nothing is heard: the log shows each sound effect.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log("[AudioSource stand-in] sound " + (clip == null ? "none" : clip.name) + (m_Mute ? " (muted)" : ""));
        }
    }
}
