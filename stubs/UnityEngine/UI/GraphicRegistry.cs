// Stand-in for Unity's GraphicRegistry (engine stand-in): the graphics registered per canvas, which the raycasters read.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class GraphicRegistry
    {
        private static readonly Dictionary<Canvas, List<Graphic>> s_Graphics = new Dictionary<Canvas, List<Graphic>>();
        private static readonly List<Graphic> s_Empty = new List<Graphic>();

        public static void RegisterGraphicForCanvas(Canvas c, Graphic graphic)
        {
            if (c == null || graphic == null)
            {
                return;
            }
            List<Graphic> graphics;
            if (!s_Graphics.TryGetValue(c, out graphics))
            {
                graphics = new List<Graphic>();
                s_Graphics.Add(c, graphics);
            }
            if (!graphics.Contains(graphic))
            {
                graphics.Add(graphic);
            }
        }

        public static void UnregisterGraphicForCanvas(Canvas c, Graphic graphic)
        {
            List<Graphic> graphics;
            if (ReferenceEquals(c, null) || !s_Graphics.TryGetValue(c, out graphics))
            {
                return;
            }
            graphics.Remove(graphic);
            if (graphics.Count == 0)
            {
                s_Graphics.Remove(c);
            }
        }

        public static IList<Graphic> GetGraphicsForCanvas(Canvas canvas)
        {
            List<Graphic> graphics;
            if (!ReferenceEquals(canvas, null) && s_Graphics.TryGetValue(canvas, out graphics))
            {
                return graphics;
            }
            s_Empty.Clear();
            return s_Empty;
        }
    }
}
