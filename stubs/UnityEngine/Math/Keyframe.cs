// Stand-in for UnityEngine.Keyframe (Unity engine API, not rebuilt): a time/value pair.
namespace UnityEngine
{
    public struct Keyframe
    {
        private float m_Time;
        private float m_Value;

        public Keyframe(float time, float value) { m_Time = time; m_Value = value; }

        public float time { get => m_Time; set => m_Time = value; }
        public float value { get => m_Value; set => m_Value = value; }
    }
}
