// Stand-in for Unity's Animator and animation assets: nothing is animated; an Animator keeps its parameters and
// the last state played, clips keep their events (which never fire here).
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private Dictionary<int, float> _floats = new Dictionary<int, float>();
        private Dictionary<int, int> _ints = new Dictionary<int, int>();
        private string _state = string.Empty;

        // A copy made by Instantiate starts with its own parameters.
        internal override void ResetEngineState()
        {
            base.ResetEngineState();
            _bools = new Dictionary<int, bool>(); _floats = new Dictionary<int, float>(); _ints = new Dictionary<int, int>();
            _state = string.Empty;
        }

        /// <summary>A blank controller (no clips) until one is set, as a prefab's Animator carries one.</summary>
        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();
        public float speed { get; set; } = 1f;

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        /// <summary>
        /// A trigger stays set until ResetTrigger because no state machine runs to consume it. In
        /// Unity, a transition that uses a trigger resets it.
        /// </summary>
        public void SetTrigger(int id) { _bools[id] = true; }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { _bools[id] = false; }
        public void SetBool(string name, bool value) { _bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { _bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        /// <summary>
        /// Parameters read back their last set value, or false or 0. Nothing checks the
        /// controller's parameter list; Unity warns when the name is not a parameter there.
        /// </summary>
        public bool GetBool(int id) { bool v; return _bools.TryGetValue(id, out v) && v; }
        public void SetFloat(string name, float value) { _floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { _floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return _floats.TryGetValue(id, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { _ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { _ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { int v; return _ints.TryGetValue(id, out v) ? v : 0; }

        public void Play(string stateName) { Play(stateName, -1); }
        /// <summary>
        /// The layer is ignored, and any name is stored without checking that such a state exists,
        /// which Unity does check.
        /// </summary>
        public void Play(string stateName, int layer) { _state = stateName ?? string.Empty; }
        /// <summary>
        /// The state switches at once, with no blend over transitionDuration as Unity makes.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(_state); }

        /// <summary>CRC-32 of the UTF-8 name, as Unity hashes parameter and state names.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return unchecked((int)~crc);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string _name;
        internal AnimatorStateInfo(string name) { _name = name; }
        public bool IsName(string name) { return (_name ?? string.Empty) == name || "Base Layer." + _name == name; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AnimationClip : Object
    {
        private List<AnimationEvent> _events = new List<AnimationEvent>();

        public float length { get; set; }
        /// <summary>A copy of the events, by time; setting null or an empty array clears them.</summary>
        public AnimationEvent[] events
        {
            get { return _events.ToArray(); }
            set { _events = value == null ? new List<AnimationEvent>() : value.OrderBy(e => e.time).ToList(); }
        }
        public void AddEvent(AnimationEvent evt) { _events.Add(evt); _events = _events.OrderBy(e => e.time).ToList(); }
    }

    public class AnimationEvent
    {
        public string functionName { get; set; } = string.Empty;
        public string stringParameter { get; set; } = string.Empty;
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public float time { get; set; }
    }
}
