using UnityEngine;

namespace MouseMove
{
    /// <summary>
    /// Adds up how far the mouse travels; each time the total reaches threshold, MouseMoveAction
    /// runs once.
    /// </summary>
    public abstract class BaseMouseMoveInputManager : MonoBehaviour
    {
        // Pixels of travel per action.
        [SerializeField]
        private float threshold = 1000f;

        private float distance;
        private Vector3 lastPosition;

        protected abstract void MouseMoveAction();

        protected void Reset_Distance()
        {
            distance = 0;
            lastPosition = Input.mousePosition;
        }

        private void Update()
        {
            distance += (Input.mousePosition - lastPosition).magnitude;
            lastPosition = Input.mousePosition;

            while (distance >= threshold)
            {
                distance -= threshold;
                MouseMoveAction();
            }
        }
    }
}
