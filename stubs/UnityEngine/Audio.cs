// Stand-in for Unity's engine (AudioSource, AudioClip): part of the stand-in, not Unity's code.
// No sound is made; a source "plays" for its clip's length (a clip without samples ends at once).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip() { }

        public float length { get; internal set; }
    }

    public sealed class AudioSource : Behaviour
    {
        bool m_Playing;
        bool m_Paused;
        float m_StartedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float panStereo { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused || clip == null) return false;
                if (loop) return true;
                return Time.unscaledTime - m_StartedAt < clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch));
            }
        }

        public void Play() { m_Playing = true; m_Paused = false; m_StartedAt = Time.unscaledTime; }
        public void PlayDelayed(float delay) { m_Playing = true; m_Paused = false; m_StartedAt = Time.unscaledTime + delay; }
        public void PlayOneShot(AudioClip clip) { }
        public void Stop() { m_Playing = false; m_Paused = false; }
        public void Pause() { m_Paused = true; }
    }
}
