// Stand-in for Unity's UI Slider (engine stand-in): holds a value kept between minValue and maxValue; nothing is drawn.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; m_Value = ClampValue(m_Value); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; m_Value = ClampValue(m_Value); }
        }

        public virtual float value
        {
            get { return m_Value; }
            set { m_Value = ClampValue(value); }
        }

        private float ClampValue(float input)
        {
            return Mathf.Clamp(input, m_MinValue, m_MaxValue);
        }
    }
}
