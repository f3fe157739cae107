// Stand-in for Unity's animation: Animator keeps its parameters and the state that Play sets (no state machine); legacy Animation keeps its states' times.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];

        internal AnimationClip Clip(string stateName)
        {
            return stateName == null ? null : Array.Find(animationClips, c => c != null && c.name == stateName);
        }
    }

    public sealed class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public int nameHash { get { return Animator.StringToHash(name); } }
    }

    public struct AnimatorStateInfo
    {
        internal int full, shortHash;
        internal float norm, len, spd;

        public int fullPathHash { get { return full; } }
        public int nameHash { get { return full; } }
        public float normalizedTime { get { return norm; } }
        public float length { get { return len; } }
        public float speed { get { return spd; } }
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        readonly Dictionary<int, object> values = new Dictionary<int, object>();
        readonly Dictionary<int, AnimatorControllerParameter> paramList = new Dictionary<int, AnimatorControllerParameter>();
        string stateName;
        int fullHash, shortHash;
        float stateTime, stateStart, speedRaw = 1f;

        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public static int StringToHash(string name)
        {
            byte[] b = System.Text.Encoding.UTF8.GetBytes(name ?? "");
            int h = (int)Png.Crc32(b, 0, b.Length);
            lock (names)
            {
                names[h] = name;
            }
            return h;
        }

        public float speed
        {
            get { return speedRaw; }
            set { stateTime = StateTime(); stateStart = Time.time; speedRaw = value; }
        }

        float StateTime() { return stateTime + (Time.time - stateStart) * speedRaw; }

        public AnimatorControllerParameter[] parameters { get { return new List<AnimatorControllerParameter>(paramList.Values).ToArray(); } }

        void Set(int id, object v, AnimatorControllerParameterType type)
        {
            if (!paramList.ContainsKey(id))
            {
                names.TryGetValue(id, out string n);
                paramList[id] = new AnimatorControllerParameter { name = n, type = type };
            }
            values[id] = v;
        }

        T Get<T>(int id) { return values.TryGetValue(id, out object v) && v is T t ? t : default; }

        public void SetFloat(string name, float value) { Set(StringToHash(name), value, AnimatorControllerParameterType.Float); }
        public void SetFloat(int id, float value) { Set(id, value, AnimatorControllerParameterType.Float); }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public void SetInteger(string name, int value) { Set(StringToHash(name), value, AnimatorControllerParameterType.Int); }
        public void SetInteger(int id, int value) { Set(id, value, AnimatorControllerParameterType.Int); }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(StringToHash(stateName), layer, normalizedTime); }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            lock (names)
            {
                names.TryGetValue(stateNameHash, out stateName);
            }
            fullHash = shortHash = stateNameHash;
            if (stateName != null)
            {
                int dot = stateName.LastIndexOf('.');
                string shortName = dot >= 0 ? stateName.Substring(dot + 1) : stateName;
                fullHash = StringToHash(dot >= 0 ? stateName : "Base Layer." + stateName);
                shortHash = StringToHash(shortName);
                stateName = shortName;
            }
            stateTime = (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime) * Length;
            stateStart = Time.time;
        }

        AnimationClip Clip { get { return runtimeAnimatorController != null ? runtimeAnimatorController.Clip(stateName) : null; } }
        float Length { get { AnimationClip c = Clip; return c != null && c.length > 0f ? c.length : 1f; } }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { full = fullHash, shortHash = shortHash, len = Length, spd = 1f, norm = StateTime() / Length };
        }

        public bool IsInTransition(int layerIndex) { return false; }

        public void Update(float deltaTime) { stateTime += deltaTime * speedRaw; }
    }

    public sealed class AnimationState
    {
        internal float startTime, baseTime;
        internal bool playing;
        float speedRaw = 1f;

        public AnimationClip clip { get; internal set; }
        public string name { get; internal set; }
        public bool enabled { get { return playing; } set { if (value != playing) { baseTime = time; startTime = Time.time; playing = value; } } }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }

        public float speed
        {
            get { return speedRaw; }
            set { baseTime = time; startTime = Time.time; speedRaw = value; }
        }

        public float time
        {
            get { return playing ? baseTime + (Time.time - startTime) * speedRaw : baseTime; }
            set { baseTime = value; startTime = Time.time; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        internal bool Running
        {
            get
            {
                if (playing && wrapMode != WrapMode.Loop && wrapMode != WrapMode.PingPong && wrapMode != WrapMode.ClampForever && time >= length)
                {
                    playing = false;
                    baseTime = 0f;
                }
                return playing;
            }
        }
    }

    public class Animation : Behaviour
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        AnimationClip clipRaw;

        public WrapMode wrapMode { get; set; }
        public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
        public bool isPlaying { get { return states.Exists(s => s.Running); } }

        public AnimationClip clip
        {
            get { return clipRaw; }
            set
            {
                clipRaw = value;
                if (value != null && this[value.name] == null)
                {
                    AddClip(value, value.name);
                }
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode });
        }

        public bool Play() { return clipRaw != null && Play(clipRaw.name); }

        public bool Play(string animation)
        {
            AnimationState st = this[animation];
            if (st == null)
            {
                return false;
            }
            Stop();
            st.time = 0f;
            st.enabled = true;
            return true;
        }

        public bool IsPlaying(string name) { AnimationState st = this[name]; return st != null && st.Running; }

        public void Stop()
        {
            foreach (AnimationState s in states)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }
    }
}
