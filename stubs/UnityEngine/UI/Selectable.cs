// Stand-in for Unity's Selectable (engine stand-in): interactable, colours and target graphic; pointer down/up and interactable changes tint the target graphic.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] private Graphic m_TargetGraphic;
        [SerializeField] private bool m_Interactable = true;

        [System.NonSerialized] private bool isPointerDown;

        public ColorBlock colors
        {
            get { return m_Colors; }
            set { m_Colors = value; UpdateTint(); }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set { m_TargetGraphic = value; UpdateTint(); }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; UpdateTint(); }
        }

        // Off when this is off or a CanvasGroup above is not interactable.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            for (var t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                {
                    return false;
                }
            }
            return true;
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_TargetGraphic == null)
            {
                m_TargetGraphic = GetComponent<Graphic>();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            isPointerDown = false;
            UpdateTint();
        }

        protected override void OnDisable()
        {
            isPointerDown = false;
            UpdateTint();
            base.OnDisable();
        }

        /// <summary>
        /// Unity also requires the left button and selects the object in the EventSystem here; this
        /// stub does neither.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            isPointerDown = true;
            UpdateTint();
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            isPointerDown = false;
            UpdateTint();
        }

        /// <summary>
        /// This stub always tints; Unity follows the transition setting, which can also swap
        /// sprites, animate or do nothing.
        /// </summary>
        private void UpdateTint()
        {
            if (m_TargetGraphic == null)
            {
                return;
            }
            Color tint = !IsInteractable() ? m_Colors.disabledColor : isPointerDown ? m_Colors.pressedColor : m_Colors.normalColor;
            m_TargetGraphic.CrossFadeColor(tint * m_Colors.colorMultiplier, m_Colors.fadeDuration, true, true);
        }
    }
}
