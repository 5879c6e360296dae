// Stand-in for Unity's UI Slider (engine stand-in): holds a value kept between its serialized min and max; nothing is drawn.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;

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
