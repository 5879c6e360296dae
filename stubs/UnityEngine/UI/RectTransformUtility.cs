// Stand-in for Unity's RectTransformUtility (engine stand-in): screen point against a RectTransform's rect, through the camera or straight for overlay canvases.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 localPoint;
            return ScreenPointToLocalPoint(rect, screenPoint, cam, out localPoint) && rect.rect.Contains(localPoint);
        }

        /// <summary>
        /// With no camera, Unity casts along +z onto the rect's plane; this ignores any tilt.
        /// </summary>
        private static bool ScreenPointToLocalPoint(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (cam == null)
            {
                world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            }
            else
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                Vector3 normal = rect.forward;
                float facing = Vector3.Dot(normal, ray.direction);
                if (Mathf.Abs(facing) < 1e-6f)
                {
                    return false;
                }
                float distance = Vector3.Dot(normal, rect.position - ray.origin) / facing;
                if (distance < 0)
                {
                    return false;
                }
                world = ray.origin + ray.direction * distance;
            }
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
