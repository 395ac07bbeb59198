using UnityEngine;
using UnityEngine.UI;
namespace Mmo
{
    public static class GuiUtils
    {
        /// <summary>
        /// Screen space of a computed rectangle: Unity's (origin bottom-left) or Android's (origin top-left).
        /// </summary>
        public enum SpaceType
        {
            UnityScreen,
            AndroidScreen
        }

        /// <summary>
        /// Destroys every child; as with Object.Destroy they go at the end of the frame.
        /// </summary>
        public static void DestroyChildren(GameObject parent)
        {
            var transform = parent.transform;
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(transform.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Sets the first Text on the object or under it.
        /// </summary>
        public static void SetChildText(GameObject target, string text)
        {
            target.GetComponentInChildren<Text>().text = text;
        }

        /// <summary>
        /// The pixel rectangle the RectTransform covers on screen: its pivot is projected through the camera
        /// and its size scaled by the canvas scale factor.
        /// </summary>
        public static Rect GetRectInCanvas(this RectTransform rectTransform, Canvas canvas, Camera camera, SpaceType spaceType)
        {
            Vector2 pivotOnScreen = RectTransformUtility.WorldToScreenPoint(camera, rectTransform.position);
            float width = rectTransform.rect.width * canvas.scaleFactor;
            float height = rectTransform.rect.height * canvas.scaleFactor;
            float x = pivotOnScreen.x - width * rectTransform.pivot.x;
            float y = pivotOnScreen.y - height * rectTransform.pivot.y;
            if (spaceType == SpaceType.AndroidScreen)
            {
                y = Screen.height - y - height;
            }
            return new Rect(x, y, width, height);
        }
    }
}
