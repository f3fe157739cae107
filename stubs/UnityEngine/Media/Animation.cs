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
    }

    public struct AnimatorStateInfo
    {
        internal int full, shortHash;
        internal float norm;

        public int fullPathHash { get { return full; } }
        public float normalizedTime { get { return norm; } }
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

        /// <summary>
        /// Unity warns and ignores a name that the controller does not define, but here the first
        /// set of any name adds it to parameters, typed by that call.
        /// </summary>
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
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public void SetInteger(string name, int value) { Set(StringToHash(name), value, AnimatorControllerParameterType.Int); }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }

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

        /// <summary>
        /// layerIndex is ignored, so every layer reports the one state that the last Play set,
        /// while Unity keeps a state for each layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { full = fullHash, shortHash = shortHash, norm = StateTime() / Length };
        }

        /// <summary>
        /// This is always false because this stub has no transitions, whereas Unity gives true
        /// while a layer blends from one state to another.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return false; }

        public void Update(float deltaTime) { stateTime += deltaTime * speedRaw; }
    }

    public sealed class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public string name { get; internal set; }
        public WrapMode wrapMode { get; set; }
        public float speed { get; set; } = 1f;
    }

    public class Animation : Behaviour
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        AnimationClip clipRaw;

        public WrapMode wrapMode { get; set; }
        public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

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
    }
}
