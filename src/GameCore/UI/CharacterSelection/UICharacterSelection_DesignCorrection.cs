/*
 * Scales the bottom line and start widgets every frame: full size at aspect 1.766 or wider, then
 * linearly down to 0.56 at aspect 1.0. An aspect of 1.5 gives about 0.85, and narrower screens
 * shrink further.
 */
using UnityEngine;

namespace GameCore.UI.CharacterSelection
{
    public class UICharacterSelection_DesignCorrection : MonoBehaviour
    {
        const float minProportion = 1.766f;
        const float customProportion = 1.0f;
        const float customScale = 0.56f;

        void Update()
        {
            float cp = (float)Screen.width / (float)Screen.height;
            if (cp >= minProportion)
            {
                wgtBottomLine.transform.localScale = wgtStart.transform.localScale = Vector3.one;
            }
            else
            {
                float ct =  1 - (1 - customScale) * (minProportion - cp) / (minProportion - customProportion);
                wgtBottomLine.transform.localScale = wgtStart.transform.localScale = Vector3.one * ct;
            }
        }

        public UIWidget wgtBottomLine;
        public UIWidget wgtStart;
    }
}
