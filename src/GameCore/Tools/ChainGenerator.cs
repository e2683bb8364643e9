/*
 * Rebuilds a hanging chain of `length` copies of linkPrefab under this object at Awake or on any
 * Generate call. Links go straight down 0.45 times scale apart, alternate a 90 degree turn about
 * Y, and each hangs from the one above through a FixedJoint, with the first link kinematic as the
 * anchor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameCore.Tools
{
    public class ChainGenerator : MonoBehaviour
    {
        private const float shift = 0.45f;

        public Rigidbody linkPrefab;
               
        public int length = 10;

        public float scale = 1f;

        void Awake()
        {
            Generate();
        }

        public void Generate()
        {
            // Children are gathered into a list first so that destroying them does not change the
            // transform's child collection while it is being walked.
            List<GameObject> children = new List<GameObject>();
            foreach (Transform child in transform)
                children.Add(child.gameObject);
            children.ForEach(DestroyImmediate);

            Rigidbody previous = null;

            for (int i = 0; i < length; i++)
            {
                Rigidbody link = Instantiate(linkPrefab, transform);
                // For example, with scale 2 the link at index 3 sits at local y = -0.45 * 3 * 2 =
                // -2.7.
                link.transform.localPosition = Vector3.down * shift * i * scale;
                link.transform.rotation = Quaternion.Euler(0, i % 2 != 0 ? 90 : 0, 0);
                link.transform.localScale *= scale;

                if (previous != null)
                {
                    FixedJoint joint = link.gameObject.AddComponent<FixedJoint>();
                    joint.connectedBody = previous;
                }
                else link.isKinematic = true;
                previous = link;
            }
        }
    }    
}
