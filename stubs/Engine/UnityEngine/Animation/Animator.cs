// Stand-in for UnityEngine.Animator (Unity engine): keeps the controller's parameters and their values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField] AnimatorControllerParameter[] m_Parameters = new AnimatorControllerParameter[0];
        readonly Dictionary<int, float> values = new Dictionary<int, float>();

        public AnimatorControllerParameter[] parameters { get => m_Parameters; set => m_Parameters = value ?? new AnimatorControllerParameter[0]; }

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) { h ^= c; h *= 16777619; }
            return (int)h;
        }

        float Get(int id)
        {
            if (values.TryGetValue(id, out float v)) return v;
            foreach (var p in m_Parameters)
                if (p.nameHash == id) return p.type == AnimatorControllerParameterType.Float ? p.defaultFloat : p.type == AnimatorControllerParameterType.Int ? p.defaultInt : p.defaultBool ? 1 : 0;
            return 0;
        }

        /// <summary>
        /// Any id is stored, even one with no matching parameter, where Unity warns that the
        /// parameter does not exist. A trigger stays at 1 until it is set again, since no
        /// transition consumes it here.
        /// </summary>
        public void SetBool(int id, bool value) => values[id] = value ? 1 : 0;
        public void SetFloat(int id, float value) => values[id] = value;
        public void SetFloat(int id, float value, float dampTime, float deltaTime) =>
            values[id] = Get(id) + (value - Get(id)) * (dampTime > 0 ? System.Math.Min(1f, deltaTime / dampTime) : 1);
        public void SetInteger(int id, int value) => values[id] = value;
        public void SetTrigger(int id) => values[id] = 1;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public bool GetBool(int id) => Get(id) != 0;
        public float GetFloat(int id) => Get(id);
        public int GetInteger(int id) => (int)Get(id);
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public int GetInteger(string name) => GetInteger(StringToHash(name));
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name = "";
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;
        public int nameHash => Animator.StringToHash(name);
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; set; }
        public float speed { get; set; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
