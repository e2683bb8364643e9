/*
 * Calls ForceUpdate on the UIProgressBar attached to this object every frame, looking the
 * component up with GetComponent only while the cached reference is null.
 */
namespace Galvaro.Tools.Fixers
{
    using UnityEngine;

    public class Galvaro_FixProgressBar : MonoBehaviour
    {
        private UIProgressBar progressValue;
        UIProgressBar progress
        {
            get
            {
                if (progressValue == null)
                    progressValue = GetComponent<UIProgressBar>();

                return progressValue;
            }
        }

        void Update()
        {
            progress.ForceUpdate();
        }
    }
}
