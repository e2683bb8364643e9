/*
 * Fades a widget by this object's distance from its follow offset, or from the local origin when
 * there is no UIFollowTarget.
 */
using UnityEngine;

namespace GameCore.UI.Common.Gizmos
{
    public class UIViewDistance : MonoBehaviour
    {
        public UIWidget target;
        public float minDistance;
        public float maxDistance;
        UIFollowTarget follower;

        void Awake()
        {
            follower = GetComponent<UIFollowTarget>();
        }

        void Update()
        {
            float dist = 0;
            if (follower != null)
            {
                Vector3 diffV3 = transform.localPosition - follower.relativePosition;
                dist = diffV3.magnitude;
            }
            else
            {
                dist = transform.localPosition.magnitude;
            }
            // A distance exactly at min or max falls through to the formula, giving 1 or 0.
            if (dist < minDistance)
            {
                target.alpha = 1.0f;
            }
            else if (dist > maxDistance)
            {
                target.alpha = 0;
            }
            else
            {
                // Linear between the bounds: with min 100 and max 300, a distance of 200 gives
                // alpha 0.5.
                target.alpha = 1.0f - ((dist - minDistance) / (maxDistance - minDistance));
            }
        }
    }
}
