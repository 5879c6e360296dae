// Stand-in for Unity's Graphic and MaskableGraphic (engine stand-in): colour, raycast target and canvas; registers with its canvas while enabled, like Unity; nothing is drawn.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        [NonSerialized] private Canvas m_Canvas;
        [NonSerialized] private CanvasRenderer m_CanvasRenderer;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public int depth
        {
            get { return canvasRenderer.absoluteDepth; }
        }

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        public Canvas canvas
        {
            get
            {
                if (m_Canvas == null)
                {
                    CacheCanvas();
                }
                return m_Canvas;
            }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null)
                    {
                        m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                    }
                }
                return m_CanvasRenderer;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            m_CanvasRenderer = canvasRenderer;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            CacheCanvas();
            GraphicRegistry.RegisterGraphicForCanvas(canvas, this);
        }

        protected override void OnDisable()
        {
            GraphicRegistry.UnregisterGraphicForCanvas(m_Canvas, this);
            base.OnDisable();
        }

        protected override void OnTransformParentChanged()
        {
            base.OnTransformParentChanged();
            GraphicRegistry.UnregisterGraphicForCanvas(m_Canvas, this);
            m_Canvas = null;
            if (!IsActive())
            {
                return;
            }
            CacheCanvas();
            GraphicRegistry.RegisterGraphicForCanvas(canvas, this);
        }

        protected override void OnCanvasHierarchyChanged()
        {
            base.OnCanvasHierarchyChanged();
            var previous = m_Canvas;
            m_Canvas = null;
            if (!IsActive())
            {
                GraphicRegistry.UnregisterGraphicForCanvas(previous, this);
                return;
            }
            CacheCanvas();
            if (previous != m_Canvas)
            {
                GraphicRegistry.UnregisterGraphicForCanvas(previous, this);
                GraphicRegistry.RegisterGraphicForCanvas(m_Canvas, this);
            }
        }

        internal void CanvasHierarchyChanged()
        {
            OnCanvasHierarchyChanged();
        }

        // True while active and no CanvasGroup above turns raycasts off.
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            // This stub checks only CanvasGroup.blocksRaycasts, walking all the way to the root;
            // Unity's walk also asks each ICanvasRaycastFilter on the way and stops at a group
            // with ignoreParentGroups.
            for (var t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.blocksRaycasts)
                {
                    return false;
                }
            }
            return true;
        }

        // The tint is applied at once to the CanvasRenderer, as the end state of Unity's fade.
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            if (!useAlpha)
            {
                targetColor.a = canvasRenderer.GetColor().a;
            }
            canvasRenderer.SetColor(targetColor);
        }

        private void CacheCanvas()
        {
            m_Canvas = null;
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.GetComponent<Canvas>();
                if (found != null && found.isActiveAndEnabled)
                {
                    m_Canvas = found;
                    return;
                }
            }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
