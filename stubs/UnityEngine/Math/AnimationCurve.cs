// Stand-in for Unity's UnityEngine.AnimationCurve and Keyframe (engine code, not available here): Hermite curves over keys.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public struct Keyframe
    {
        [JsonProperty("time")] private float m_Time;
        [JsonProperty("value")] private float m_Value;
        [JsonProperty("inSlope")] private float m_InTangent;
        [JsonProperty("outSlope")] private float m_OutTangent;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = 0f;
            m_OutTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
    }

    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class AnimationCurve
    {
        // Kept sorted by time.
        [JsonProperty("m_Curve")] private List<Keyframe> m_Curve = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return m_Curve.ToArray(); }
            set
            {
                m_Curve = new List<Keyframe>(value ?? new Keyframe[0]);
                m_Curve.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length { get { return m_Curve.Count; } }

        // Adds a key with smooth tangents (the average of the slopes to its neighbours);
        // returns its index, or -1 when a key already stands at that time.
        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index < 0) return index;

            float slope = 0f;
            if (m_Curve.Count > 1)
            {
                if (index == 0) slope = Slope(m_Curve[0], m_Curve[1]);
                else if (index == m_Curve.Count - 1) slope = Slope(m_Curve[index - 1], m_Curve[index]);
                else slope = 0.5f * (Slope(m_Curve[index - 1], m_Curve[index]) + Slope(m_Curve[index], m_Curve[index + 1]));
            }
            m_Curve[index] = new Keyframe(time, value, slope, slope);
            return index;
        }

        public int AddKey(Keyframe key)
        {
            int index = 0;
            while (index < m_Curve.Count && m_Curve[index].time < key.time) index++;
            if (index < m_Curve.Count && m_Curve[index].time == key.time) return -1;
            m_Curve.Insert(index, key);
            return index;
        }

        // Cubic Hermite between the two keys around time; before the first key and after the last
        // the curve holds the end value (Unity's default wrap mode). An empty curve gives 0.
        public float Evaluate(float time)
        {
            // This stub has no preWrapMode or postWrapMode, so the ends always hold their value;
            // in Unity those settings can make a curve loop or ping-pong past its keys.
            int count = m_Curve.Count;
            if (count == 0) return 0f;
            if (time <= m_Curve[0].time) return m_Curve[0].value;
            if (time >= m_Curve[count - 1].time) return m_Curve[count - 1].value;

            int i = 1;
            while (m_Curve[i].time < time) i++;
            Keyframe k0 = m_Curve[i - 1];
            Keyframe k1 = m_Curve[i];

            float dt = k1.time - k0.time;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;

            float t = (time - k0.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float m0 = k0.outTangent * dt;
            float m1 = k1.inTangent * dt;
            return (2f * t3 - 3f * t2 + 1f) * k0.value
                + (t3 - 2f * t2 + t) * m0
                + (t3 - t2) * m1
                + (-2f * t3 + 3f * t2) * k1.value;
        }

        private static float Slope(Keyframe a, Keyframe b)
        {
            float dt = b.time - a.time;
            return dt == 0f ? 0f : (b.value - a.value) / dt;
        }
    }
}
