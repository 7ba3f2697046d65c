// Stand-in for Unity's Animator (Mecanim): records what was played and set, and reports each state finished.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public struct AnimatorStateInfo
    {
        internal int name_, fullPath_;

        public int fullPathHash { get { return fullPath_; } }
        public int shortNameHash { get { return name_; } }
        /// <summary>
        /// Fixed here: normalizedTime, length and speed read 1 for every state, while Unity reports
        /// the state's progress, its length in seconds and its playback speed.
        /// </summary>
        public float normalizedTime { get { return 1f; } }
        public float length { get { return 1f; } }
        public float speed { get { return 1f; } }
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == name_ || h == fullPath_; }
    }

    public struct AnimatorClipInfo { }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
    }

    public static class AnimatorUtility
    {
        /// <summary>
        /// Does nothing here, while Unity strips the transform hierarchy under the object and keeps
        /// only the exposed transforms.
        /// </summary>
        public static void OptimizeTransformHierarchy(GameObject go, string[] exposedTransforms) { }
        public static void DeoptimizeTransformHierarchy(GameObject go) { }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    public class Animator : Behaviour
    {
        // a played state: entered at once (normalizedTime 1), left (OnStateExit) in the next frame
        class State { public string name; public int hash; public int layer; public bool exited; }

        [NonSerialized] readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        [NonSerialized] readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        [NonSerialized] readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        [NonSerialized] readonly Dictionary<int, State> current = new Dictionary<int, State>();
        [NonSerialized] readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        [NonSerialized] public readonly List<string> played = new List<string>();   // states played and triggers set, in order (for tests)

        public float speed { get; set; } = 1f;
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        /// <summary>
        /// Always empty here, and parameterCount is 0, while Unity lists the controller's
        /// parameters.
        /// </summary>
        public AnimatorControllerParameter[] parameters { get { return new AnimatorControllerParameter[0]; } }
        public int parameterCount { get { return 0; } }

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        void Enter(string name, int hash, int layer)
        {
            if (layer < 0) layer = 0;
            State old;
            if (current.TryGetValue(layer, out old) && !old.exited) Exit(old);
            var s = new State { name = name, hash = hash, layer = layer };
            current[layer] = s;
            played.Add(name ?? hash.ToString());
            foreach (var b in behaviours.ToArray()) b.OnStateEnter(this, Info(s), layer);
            Engine.AnimatorPlayed(this);
        }

        void Exit(State s)
        {
            s.exited = true;
            foreach (var b in behaviours.ToArray()) b.OnStateExit(this, Info(s), s.layer);
        }

        internal void FinishStates()
        {
            foreach (var s in current.Values.ToArray()) if (!s.exited && !destroyed) Exit(s);
        }

        static AnimatorStateInfo Info(State s)
        {
            var info = new AnimatorStateInfo();
            if (s != null)
            {
                info.name_ = s.hash;
                info.fullPath_ = s.name != null ? StringToHash("Base Layer." + s.name) : s.hash;
            }
            return info;
        }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        /// <summary>
        /// normalizedTime is ignored and the state is entered at once, on layer 0 when the layer is
        /// -1. Unity applies it at the next Animator update, starting from that normalized time.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { Enter(stateName, StringToHash(stateName), layer); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { Enter(null, stateNameHash, layer); }

        // without the controller the state a trigger leads to is unknown: it counts as a state of the trigger's name
        public void SetTrigger(string name) { Enter(name, StringToHash(name), 0); }
        public void SetTrigger(int id) { Enter(null, id, 0); }
        /// <summary>
        /// Does nothing here, while Unity clears the trigger.
        /// </summary>
        public void ResetTrigger(string name) { }

        public void SetBool(int id, bool value) { bools[id] = value; }
        public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
        public int GetInteger(string name) { int v; return ints.TryGetValue(StringToHash(name), out v) ? v : 0; }
        public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { State s; current.TryGetValue(layerIndex, out s); return Info(s); }
        /// <summary>
        /// Always empty here, while Unity returns the clips of the current state.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }

        public void Rebind() { current.Clear(); floats.Clear(); ints.Clear(); bools.Clear(); }
        /// <summary>
        /// deltaTime is ignored: each state not yet left is exited, while Unity advances the
        /// animator by that time.
        /// </summary>
        public void Update(float deltaTime) { FinishStates(); }

        // the controller is missing: each behaviour type asked for is made once, then gets the state callbacks
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            var b = behaviours.OfType<T>().FirstOrDefault();
            if (b == null && !typeof(T).IsAbstract)
            {
                b = ScriptableObject.CreateInstance<T>();
                behaviours.Add(b);
            }
            return b;
        }
    }
}
