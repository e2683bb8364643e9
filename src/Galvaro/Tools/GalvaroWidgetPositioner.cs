/*
 * Lays the listed widgets out in a row centred on x = 0, with spaces between neighbours, whenever
 * the object is enabled and on the next frame after ForceUpdate.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Galvaro.Tools
{
	public class GalvaroWidgetPositioner : MonoBehaviour
	{
		public float spaces;
		public List<UIWidget> listOfWidgets = new List<UIWidget>();

		bool isNeedUpdate = false;

		void OnEnable()
		{
			float lengthForm = 0;
			float posNow = 0;

			foreach(UIWidget wgt in listOfWidgets)
			{
				// Spacing goes only between widgets. For example, widths 100 and 60 with spaces of
				// 10 give a row of 170 that starts at -85, which puts the second widget at 25.
				if(lengthForm > 0)
				{
					lengthForm += spaces;
				}

				wgt.pivot = UIWidget.Pivot.Left;
				lengthForm += wgt.width;
			}

			posNow -= lengthForm * 0.5f;

			foreach(UIWidget wgt in listOfWidgets)
			{
				// Only x changes, and with the Left pivot it marks each widget's left edge.
				wgt.transform.localPosition += Vector3.right * (-wgt.transform.localPosition.x + posNow);
				posNow += wgt.width + spaces;
			}

			isNeedUpdate = false;
		}

		void Update()
		{
			if(isNeedUpdate) OnEnable();
		}

		public void ForceUpdate()
		{
			isNeedUpdate = true;
		}
	}
}
