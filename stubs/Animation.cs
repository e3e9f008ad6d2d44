// A plain stand-in for the Unity engine's animation curves and Animator, not the engine. Written from
// the game's callers and Unity's public documentation. Curves are linear between their keys; the
// Animator keeps its parameters and plays nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Keyframe
    {
        float m_Time;
        float m_Value;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
    }

    /// <summary>Linear between its keys (kept sorted by time), clamped to the end values outside.</summary>
    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] m_Keys = new Keyframe[0];

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set { m_Keys = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToArray(); }
        }

        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0)
                return 0;
            if (time <= m_Keys[0].time)
                return m_Keys[0].value;
            for (int i = 1; i < m_Keys.Length; i++)
            {
                if (time <= m_Keys[i].time)
                {
                    Keyframe a = m_Keys[i - 1];
                    Keyframe b = m_Keys[i];
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }

    /// <summary>Keeps its parameters; a trigger stays set and reads through GetBool.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public void SetBool(string name, bool value)
        {
            parameters[name] = value ? 1 : 0;
        }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out float v) && v != 0;
        }

        public void SetTrigger(string name)
        {
            parameters[name] = 1;
        }
    }
}
