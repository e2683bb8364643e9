/*
 * Calls ForceUpdate on the UISlider attached to this object every frame, looking the component up
 * with GetComponent only while the cached reference is null.
 */
namespace Galvaro.Tools.Fixers
{
    using UnityEngine;

    public class Galvaro_FixSlider : MonoBehaviour
    {
        private UISlider progressValue;
        UISlider progress
        {
            get
            {
                if (progressValue == null)
                    progressValue = GetComponent<UISlider>();

                return progressValue;
            }
        }

        void Update()
        {
            progress.ForceUpdate();
        }
    }
}
