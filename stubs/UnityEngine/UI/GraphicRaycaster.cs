// Stand-in for Unity's GraphicRaycaster (engine stand-in): hits the registered graphics of its canvas under a screen point, topmost first.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
        [SerializeField] private bool m_IgnoreReversedGraphics = true;

        [System.NonSerialized] private Canvas m_Canvas;

        public bool ignoreReversedGraphics
        {
            get { return m_IgnoreReversedGraphics; }
            set { m_IgnoreReversedGraphics = value; }
        }

        private Canvas canvas
        {
            get
            {
                if (m_Canvas == null)
                {
                    m_Canvas = GetComponent<Canvas>();
                }
                return m_Canvas;
            }
        }

        public override Camera eventCamera
        {
            get
            {
                var c = canvas;
                if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay || (c.renderMode == RenderMode.ScreenSpaceCamera && c.worldCamera == null))
                {
                    return null;
                }
                return c.worldCamera != null ? c.worldCamera : Camera.main;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var c = canvas;
            if (c == null)
            {
                return;
            }
            var cam = eventCamera;
            var hits = new List<Graphic>();
            foreach (var graphic in GraphicRegistry.GetGraphicsForCanvas(c))
            {
                if (graphic.depth == -1 || !graphic.raycastTarget || graphic.canvasRenderer.cull)
                {
                    continue;
                }
                if (!RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, eventData.position, cam))
                {
                    continue;
                }
                if (graphic.Raycast(eventData.position, cam))
                {
                    hits.Add(graphic);
                }
            }
            // ignoreReversedGraphics is never read here; Unity skips graphics that face away from
            // the camera when it is set.
            hits.Sort((a, b) => b.depth.CompareTo(a.depth));
            foreach (var graphic in hits)
            {
                // distance is always 0 in this stub; Unity computes it from the camera ray for
                // canvases that have an event camera.
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = graphic.gameObject,
                    module = this,
                    distance = 0f,
                    screenPosition = eventData.position,
                    index = resultAppendList.Count,
                    depth = graphic.depth,
                    sortingLayer = c.sortingLayerID,
                    sortingOrder = c.sortingOrder
                });
            }
        }
    }
}
