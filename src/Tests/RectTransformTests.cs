/*
 * Test behaviour that, on a left-button press, raycasts at the cursor's world point each frame and
 * logs the hit object's name as an error.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    public class RectTransformTests : MonoBehaviour
    {
        public GameObject Object1;
        public Button Button1;
        private void Awake()
        {
        }

        void Update()
        {
            MouseInput();
        }

        /// <summary>
        /// -1 means no hit is held; 1 means a hit was logged, and it stays set until release, so
        /// one press logs once.
        /// </summary>
        private int isHaveTouched = -1;
        private Vector3 mouseFirstPosition;
        private void MouseInput()
        {
            bool isMouse = Input.GetMouseButton(0);
            // A press that misses leaves the state at -1, so the raycast repeats every frame while
            // the button is held.
            if (isHaveTouched == -1 && isMouse)
            {
                mouseFirstPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // A zero direction tests only colliders at the point itself.
                RaycastHit2D hit = Physics2D.Raycast(mouseFirstPosition, Vector2.zero);
                if (hit.collider != null)
                {
                    string name = hit.collider.gameObject.name;
                    isHaveTouched = 1;
                    Debug.LogError(name);

                }
            }

            if (isMouse == false && isHaveTouched == 1)
            {
                isHaveTouched = -1;
            }
        }
    }

}
