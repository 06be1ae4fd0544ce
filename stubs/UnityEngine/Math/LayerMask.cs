// Stand-in for UnityEngine.LayerMask (Unity engine API, not rebuilt): a 32-bit layer bit mask.
namespace UnityEngine
{
    public struct LayerMask
    {
        private int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
    }
}
