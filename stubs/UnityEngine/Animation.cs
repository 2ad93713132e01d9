// Stand-in for Unity's engine (Animator, Animation, AnimationState, AnimationClip, AnimationCurve): part of
// the stand-in, not Unity's code. No animation data is loaded: an Animator remembers the state it was told
// to play and its parameters; an Animation keeps a state per clip name (made when first named) that plays
// for its clip's length (none: ends at once).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public sealed class AnimationClip : Object
    {
        public AnimationClip() { }

        public float length { get; set; }
    }

    public sealed class AnimationState
    {
        internal bool m_Playing;

        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip == null ? 0f : clip.length; } }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        AnimationState m_Current;
        float m_StartedAt;

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name] { get { return State(name); } }

        AnimationState State(string name)
        {
            AnimationState s;
            if (!m_States.TryGetValue(name, out s))
                m_States[name] = s = new AnimationState { name = name, clip = clip != null && clip.name == name ? clip : null };
            return s;
        }

        public bool isPlaying { get { return m_Current != null && IsRunning(m_Current); } }

        bool IsRunning(AnimationState s)
        {
            if (!s.m_Playing) return false;
            WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
            if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
            return s.time + (Time.time - m_StartedAt) * s.speed < s.length;
        }

        public bool Play() { return clip != null ? Play(clip.name) : false; }

        public bool Play(string animation)
        {
            if (m_Current != null) m_Current.m_Playing = false;
            m_Current = State(animation);
            m_Current.m_Playing = true;
            m_Current.enabled = true;
            m_StartedAt = Time.time;
            // Returns true even for a name with no clip, unlike Unity, which returns false when
            // the animation cannot be played.
            return true;
        }

        public IEnumerator GetEnumerator() { return new List<AnimationState>(m_States.Values).GetEnumerator(); }
    }

    public struct AnimatorStateInfo
    {
        internal int m_Name;
        internal float m_NormalizedTime;

        public int shortNameHash { get { return m_Name; } }
        public bool IsName(string name) { return Animator.StringToHash(name) == m_Name || Animator.StringToHash(name.Substring(name.LastIndexOf('.') + 1)) == m_Name; }
    }

    /// <summary>An Animator without a controller: holds the state played per layer and the parameters.</summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<int, int> m_LayerState = new Dictionary<int, int>();
        readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();

        public float speed { get; set; } = 1f;

        public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            // Ignores normalizedTime and stores a negative layer as layer 0, unlike Unity, which
            // starts at the given normalized time and, for layer -1, plays the first state of that
            // name found in any layer.
            m_LayerState[layer < 0 ? 0 : layer] = stateNameHash;
        }

        /// <summary>
        /// Switches at once with no blend, unlike Unity, which fades over transitionDuration.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            int state;
            m_LayerState.TryGetValue(layerIndex, out state);
            // Normalized time is always 1 here, unlike Unity, where it follows playback; a layer
            // never played gives hash 0.
            return new AnimatorStateInfo { m_Name = state, m_NormalizedTime = 1f };
        }

        /// <summary>Without a controller there are no states.</summary>
        public bool HasState(int layerIndex, int stateID) { return false; }

        public void StopPlayback() { }
        public void Stop() { }

        public void SetBool(string name, bool value) { m_Params[StringToHash(name)] = value; }
        public void SetInteger(string name, int value) { m_Params[StringToHash(name)] = value; }

        static readonly uint[] s_Crc = MakeCrcTable();

        static uint[] MakeCrcTable()
        {
            uint[] table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[i] = c;
            }
            return table;
        }

        /// <summary>CRC-32 of the name's UTF-8 bytes.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty)) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return (int)(crc ^ 0xFFFFFFFFu);
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public Keyframe(float time, float value) : this() { this.time = time; this.value = value; }
        public Keyframe(float time, float value, float inTangent, float outTangent) : this() { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    /// <summary>A curve through its keys (Hermite between keys, clamped outside).</summary>
    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set { m_Keys = new List<Keyframe>(value ?? new Keyframe[0]); m_Keys.Sort((a, b) => a.time.CompareTo(b.time)); }
        }
    }
}
