// Stand-in for Unity's RectTransform (engine stand-in): held anchors, pivot and size, and the rect they give.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        internal Vector2 _sizeDelta = new Vector2(100f, 100f);
        internal Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// The pivot stays at the centre, because this stub gives no public way to change it,
        /// unlike Unity's RectTransform.
        /// </summary>
        internal Vector2 _pivot = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        public Vector2 anchorMin
        {
            get { return _anchorMin; }
            set { _anchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return _anchorMax; }
            set { _anchorMax = value; }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = _sizeDelta;
                if (_parent is RectTransform p)
                {
                    Rect pr = p.rect;
                    size += new Vector2((_anchorMax.x - _anchorMin.x) * pr.width, (_anchorMax.y - _anchorMin.y) * pr.height);
                }
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
