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

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationClip : Object
    {
        public AnimationClip() { }

        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
    }

    public sealed class AnimationState
    {
        internal bool m_Playing;

        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float weight { get; set; } = 1f;
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip == null ? 0f : clip.length; } }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 1f; }
            set { time = value * length; }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        AnimationState m_Current;
        float m_StartedAt;

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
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

        public bool IsPlaying(string name)
        {
            AnimationState s;
            return m_States.TryGetValue(name, out s) && ReferenceEquals(s, m_Current) && IsRunning(s);
        }

        public bool Play() { return clip != null ? Play(clip.name) : false; }

        public bool Play(string animation)
        {
            if (m_Current != null) m_Current.m_Playing = false;
            m_Current = State(animation);
            m_Current.m_Playing = true;
            m_Current.enabled = true;
            m_StartedAt = Time.time;
            return true;
        }

        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation, PlayMode mode) { return Play(animation); }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
        public AnimationState PlayQueued(string animation) { Play(animation); return m_Current; }

        public void Stop()
        {
            foreach (AnimationState s in m_States.Values) { s.m_Playing = false; s.enabled = false; s.time = 0f; }
            m_Current = null;
        }

        public void Stop(string name)
        {
            AnimationState s;
            if (!m_States.TryGetValue(name, out s)) return;
            s.m_Playing = false;
            s.enabled = false;
            s.time = 0f;
            if (ReferenceEquals(s, m_Current)) m_Current = null;
        }

        public void Sample() { }
        public void Rewind() { foreach (AnimationState s in m_States.Values) s.time = 0f; }
        public void Rewind(string name) { State(name).time = 0f; }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = State(newName);
            s.clip = clip;
        }

        public void RemoveClip(string clipName) { m_States.Remove(clipName); }
        public AnimationClip GetClip(string name) { AnimationState s; return m_States.TryGetValue(name, out s) ? s.clip : null; }
        public int GetClipCount() { return m_States.Count; }

        public IEnumerator GetEnumerator() { return new List<AnimationState>(m_States.Values).GetEnumerator(); }
    }

    public struct AnimatorStateInfo
    {
        internal int m_Name;
        internal float m_NormalizedTime;

        public int shortNameHash { get { return m_Name; } }
        public int fullPathHash { get { return m_Name; } }
        public int nameHash { get { return m_Name; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return 0f; } }
        public float speed { get { return 1f; } }
        public bool loop { get { return false; } }
        public bool IsName(string name) { return Animator.StringToHash(name) == m_Name || Animator.StringToHash(name.Substring(name.LastIndexOf('.') + 1)) == m_Name; }
        public bool IsTag(string tag) { return false; }
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>An Animator without a controller: holds the state played per layer and the parameters.</summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<int, int> m_LayerState = new Dictionary<int, int>();
        readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool isInitialized { get { return runtimeAnimatorController != null; } }
        public int layerCount { get { return 1; } }

        public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            m_LayerState[layer < 0 ? 0 : layer] = stateNameHash;
        }

        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
        public void CrossFade(int stateNameHash, float transitionDuration) { Play(stateNameHash); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            int state;
            m_LayerState.TryGetValue(layerIndex, out state);
            return new AnimatorStateInfo { m_Name = state, m_NormalizedTime = 1f };
        }

        /// <summary>Without a controller there are no states.</summary>
        public bool HasState(int layerIndex, int stateID) { return false; }

        public void StopPlayback() { }
        public void StartPlayback() { }
        public void Stop() { }
        public void Rebind() { }
        public void Update(float deltaTime) { }

        T Get<T>(int id)
        {
            object v;
            return m_Params.TryGetValue(id, out v) && v is T ? (T)v : default(T);
        }

        public void SetBool(string name, bool value) { m_Params[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_Params[id] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetInteger(string name, int value) { m_Params[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_Params[id] = value; }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        public void SetFloat(string name, float value) { m_Params[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_Params[id] = value; }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public void SetTrigger(string name) { m_Params[StringToHash(name)] = true; }
        public void SetTrigger(int id) { m_Params[id] = true; }
        public void ResetTrigger(string name) { m_Params[StringToHash(name)] = false; }
        public void ResetTrigger(int id) { m_Params[id] = false; }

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

        public int length { get { return m_Keys.Count; } }
        public Keyframe this[int index] { get { return m_Keys[index]; } }

        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }

        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
            if (i < m_Keys.Count && m_Keys[i].time == key.time) return -1;
            m_Keys.Insert(i, key);
            return i;
        }

        public float Evaluate(float time)
        {
            if (m_Keys.Count == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            Keyframe last = m_Keys[m_Keys.Count - 1];
            if (time >= last.time) return last.value;
            for (int i = 0; i < m_Keys.Count - 1; i++)
            {
                Keyframe a = m_Keys[i], b = m_Keys[i + 1];
                if (time > b.time) continue;
                float dt = b.time - a.time;
                float t = (time - a.time) / dt;
                float t2 = t * t, t3 = t2 * t;
                return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
            }
            return last.value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}
