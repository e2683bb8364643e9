/*
 * Each physics step, moves this object toward a CharController target by lerping its position, and
 * optionally eases its local Y angle toward the target's state rotation plus 90 degrees; with no
 * target it does nothing.
 */
using GameCore.Common.Game;
using UnityEngine;

namespace GameCore.Tools.CameraFollow
{
    /// <summary>
    /// https://wiki.unity3d.com/index.php/SmoothFollow
    /// </summary>
    [AddComponentMenu("Camera Control/Smooth Follow")]
    public class SmoothFollow : MonoBehaviour
    {
        // The target we are following
        public CharController target;

        public bool rotate = false;

        public float moveDamping = 10.0f;

        public float rotationDamping = 0.2f;

        void FixedUpdate()
        {
            if (target)
            {                                
                Vector3 currentPosition = transform.position;
                Vector3 targetPosition = target.transform.position;

                // Here the lerp factor is moveDamping times the step length, so with 10 and a 0.02
                // s step it is 0.2, and each step covers a fifth of the remaining gap; factors
                // above 1 clamp to a snap.
                transform.position = Vector3.Lerp(currentPosition, targetPosition, moveDamping * Time.deltaTime);

                if (rotate)
                {
                    Vector3 currentAngles = transform.localEulerAngles;
                    float targetRotation = target.state.rotation.value + 90;
                    currentAngles.y = Mathf.LerpAngle(currentAngles.y, targetRotation, rotationDamping * Time.deltaTime);
                    transform.localEulerAngles = currentAngles;
                }
            }
        }
    }
}
