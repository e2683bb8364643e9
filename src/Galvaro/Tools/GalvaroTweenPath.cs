/*
 * Moves the object around a closed loop through listOfPositions at constant speed, one lap every
 * duration seconds. OnEnable stores, for the end of each segment including the closing one, the
 * fraction of the loop's total length reached there. Update advances tweenFactor, finds the
 * segment whose fraction range contains it, and lerps between that segment's two ends.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Galvaro.Tools
{
	public class GalvaroTweenPath : MonoBehaviour
	{
		public enum AnimType
		{
			Circle
		}

		List<float> listOfFactorPoints = new List<float>();

		public AnimType anim;
		public List<Vector3> listOfPositions = new List<Vector3>();

		public float duration = 1f;
		public float tweenFactor;

		void OnEnable()
		{
			listOfFactorPoints.Clear ();

			if(listOfPositions.Count <= 1) return;

			float distanceFullPath = 0;

			for(int i = 1; i < listOfPositions.Count; i++)
			{
				distanceFullPath += Vector3.Distance (listOfPositions [i - 1], listOfPositions [i]);
			}

			// The closing segment back to the first point is counted, so the loop returns to where
			// it started.
			distanceFullPath += Vector3.Distance (listOfPositions [listOfPositions.Count - 1], listOfPositions [0]);

			float cur_val = 0;

			for(int i = 1; i < listOfPositions.Count; i++)
			{
				// For example, points (0,0), (3,0) and (3,4) give segment lengths 3, 4 and 5 on a
				// loop of 12, so the list becomes 0.25, about 0.583, and then 1 for the closing
				// segment.
				cur_val += Vector3.Distance (listOfPositions [i - 1], listOfPositions [i]) / distanceFullPath;

				listOfFactorPoints.Add (cur_val);
			}

			listOfFactorPoints.Add (1f);
		}

		void Update()
		{
			if (listOfFactorPoints.Count <= 0)
				return;

			tweenFactor += Time.deltaTime / duration;

			// The modulo keeps any overshoot, so the lap wraps without a jump.
			if (tweenFactor > 1f)
				tweenFactor %= 1f;
			
			float calcedFactor = 0;
			int foundIndex = 0;

			for (int i = 0; i < listOfFactorPoints.Count; i++) 
			{
				if (tweenFactor <= listOfFactorPoints [i]) 
				{
					if (i == 0)
					{
						calcedFactor = listOfFactorPoints [0];
					}
					else
					{
						calcedFactor = listOfFactorPoints [i] - listOfFactorPoints [i - 1];
					}
					// This gives the fraction of the segment still left. For example, tweenFactor
					// 0.5 in the range 0.25 to 0.583 gives 0.25, so the lerp uses 0.75 and places
					// the object at (3,3).
					calcedFactor = (listOfFactorPoints [i] - tweenFactor) / calcedFactor;

					foundIndex = i;
					break;
				}
			}

			// The last entry is the closing segment, whose end is the first point.
			if (foundIndex >= listOfFactorPoints.Count - 1) 
			{
				transform.localPosition = Vector3.Lerp (listOfPositions [foundIndex], listOfPositions [0], 1f - calcedFactor);
			}
			else
			{
				transform.localPosition = Vector3.Lerp (listOfPositions [foundIndex], listOfPositions [foundIndex + 1], 1f - calcedFactor);
			}
		}
	}
}
