// Engine stand-in: UnityEngine.RectTransformUtility: screen points to a rect's local space and world
// points to the screen, through a camera (see Camera) or, with no camera, as on an overlay canvas where
// world units are screen pixels.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            return cam.WorldToScreenPoint(worldPoint);
        }

        /// <summary>Casts the screen point's ray onto the rect's plane; false when the ray misses it.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 origin, direction;
            if (cam == null) { origin = new Vector3(screenPoint.x, screenPoint.y, -100f); direction = Vector3.forward; }
            else cam.ScreenRay(screenPoint, out origin, out direction);
            Vector3 normal = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(direction, normal);
            if (Mathf.Approximately(denom, 0f)) return false;
            float distance = Vector3.Dot(rect.position - origin, normal) / denom;
            if (distance < 0) return false;
            localPoint = rect.InverseTransformPoint(origin + direction * distance);
            return true;
        }
    }
}
