/*
 * Item progress bar; SetProgress writes the value straight into the fill sprite's fillAmount,
 * where 0 is empty and 1 full.
 */
using UnityEngine;

namespace GameCore.UI.Map.Abilities
{
    public class UIItemResourceBar : MonoBehaviour
    {
        public UI2DSprite fill;
        public UI2DSprite back;

        public void SetProgress(float value)
        {
            fill.fillAmount = value;
        }
    }
}
