// Stand-in for UnityEngine's audio: AudioSource playback state (a clip plays until Stop or its
// length passes; playOnAwake, off unless set, plays on enable), AudioClip lengths, and AudioMixer
// exposed parameters. Nothing is heard; every Play and PlayOneShot is recorded for the host.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        private static readonly List<AudioSource> sounding = new List<AudioSource>();
        internal static readonly List<(AudioSource source, AudioClip clip, float time)> Played = new List<(AudioSource, AudioClip, float)>();

        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_PlayOnAwake;
        [SerializeField] private float m_SpatialBlend;
        [SerializeField] private AudioMixerGroup m_Output;
        private float position = -1f;
        private readonly List<float> oneShots = new List<float>();

        public AudioClip clip
        {
            get => m_Clip;
            set => m_Clip = value;
        }

        public float volume
        {
            get => m_Volume;
            set => m_Volume = Mathf.Clamp01(value);
        }

        public float pitch
        {
            get => m_Pitch;
            set => m_Pitch = value;
        }

        public bool loop
        {
            get => m_Loop;
            set => m_Loop = value;
        }

        public bool playOnAwake
        {
            get => m_PlayOnAwake;
            set => m_PlayOnAwake = value;
        }

        public float spatialBlend
        {
            get => m_SpatialBlend;
            set => m_SpatialBlend = value;
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get => m_Output;
            set => m_Output = value;
        }

        public bool isPlaying => position >= 0f || oneShots.Count > 0;

        internal override void OnStubEnable()
        {
            if (m_PlayOnAwake)
            {
                Play();
            }
        }

        internal static void Reset()
        {
            sounding.Clear();
            Played.Clear();
        }

        public void Play()
        {
            // Returns silently for a disabled or inactive source; Unity logs a warning there.
            if (m_Clip == null || !isActiveAndEnabled)
            {
                return;
            }
            position = 0f;
            Played.Add((this, m_Clip, Time.time));
            if (!sounding.Contains(this))
            {
                sounding.Add(this);
            }
        }

        public void Stop()
        {
            position = -1f;
            oneShots.Clear();
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null || !isActiveAndEnabled)
            {
                return;
            }
            // volumeScale is ignored and not recorded; each one-shot just counts down its clip
            // length.
            oneShots.Add(clip.length);
            Played.Add((this, clip, Time.time));
            if (!sounding.Contains(this))
            {
                sounding.Add(this);
            }
        }

        internal static void Tick(float dt)
        {
            foreach (AudioSource s in sounding.ToArray())
            {
                if (s.destroyed || !s.isActiveAndEnabled)
                {
                    s.position = -1f;
                    s.oneShots.Clear();
                }
                float step = dt * Mathf.Abs(s.m_Pitch);
                if (s.position >= 0f)
                {
                    s.position += step;
                    if (s.m_Clip == null || s.position >= s.m_Clip.length)
                    {
                        s.position = s.m_Loop && s.m_Clip != null && s.m_Clip.length > 0f ? s.position % s.m_Clip.length : -1f;
                    }
                }
                for (int i = s.oneShots.Count - 1; i >= 0; i--)
                {
                    s.oneShots[i] -= step;
                    if (s.oneShots[i] <= 0f)
                    {
                        s.oneShots.RemoveAt(i);
                    }
                }
                if (!s.isPlaying)
                {
                    sounding.Remove(s);
                }
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        internal readonly Dictionary<string, float> Exposed = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            if (!Exposed.ContainsKey(name))
            {
                return false;
            }
            Exposed[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => Exposed.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }
}
