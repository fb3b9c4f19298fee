// Part of the stand-in for the Unity engine: Animator keeps its parameters and the state it was told to play (no clips, no events).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_Name;
        internal float m_NormalizedTime;

        public int nameHash { get { return m_Name; } }

        // States here have no tags of their own: a state's tag is its name.
        public int tagHash { get { return m_Name; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        /// <summary>
        /// Always 0 here, unlike Unity, which gives the state's length in seconds.
        /// </summary>
        public float length { get { return 0f; } }

        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == m_Name;
        }

        public bool IsTag(string tag)
        {
            return Animator.StringToHash(tag) == m_Name;
        }
    }

    public sealed class Animator : Behaviour
    {
        static uint[] crcTable;

        [NonSerialized]
        Dictionary<int, object> m_Parameters = new Dictionary<int, object>();
        [NonSerialized]
        int m_State;
        [NonSerialized]
        float m_StateStart;
        [NonSerialized]
        float m_StateOffset;

        public bool logWarnings = true;

        /// <summary>
        /// Always 1, whatever the controller, unlike Unity, which counts the controller's layers.
        /// </summary>
        public int layerCount { get { return 1; } }

        // CRC-32 of the name.
        public static int StringToHash(string name)
        {
            if (crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return (int)(crc ^ 0xFFFFFFFFu);
        }

        T Get<T>(int id)
        {
            object v;
            return m_Parameters.TryGetValue(id, out v) && v is T ? (T)v : default(T);
        }

        public void SetBool(string name, bool value) { m_Parameters[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_Parameters[id] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetFloat(string name, float value) { m_Parameters[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_Parameters[id] = value; }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public void SetInteger(string name, int value) { m_Parameters[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_Parameters[id] = value; }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        /// <summary>
        /// Stays true until ResetTrigger, since nothing here consumes it; in Unity a transition
        /// that fires on a trigger resets it.
        /// </summary>
        public void SetTrigger(string name) { m_Parameters[StringToHash(name)] = true; }
        public void SetTrigger(int id) { m_Parameters[id] = true; }
        public void ResetTrigger(string name) { m_Parameters[StringToHash(name)] = false; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        /// <summary>
        /// The layer argument is ignored; Unity plays the state on the given layer.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            m_State = stateNameHash;
            m_StateStart = Time.time;
            m_StateOffset = float.IsInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        // Without clips a state has no length: its normalized time counts the seconds since it was played.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.m_Name = m_State;
            info.m_NormalizedTime = m_StateOffset + Time.time - m_StateStart;
            return info;
        }

        // There are no transitions.
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }
    }
}
