/*
 * Shows a wait message on a pooled panel. Set stores custom text, and both Set and every re-enable
 * write it to the label, falling back to the default while no custom text is set.
 */
using UnityEngine;


namespace GameCore.UI.Common
{
    public class UIConnectionMessage : MonoBehaviour, UIRootNode
    {
        public static UIConnectionMessage inst
        {
            get
            {
                return GameCore.Common.StateMachine.PanelPool.Get<UIConnectionMessage>();
            }
        }

        const string defaultMessage = "Идёт взаимодействие с сервером. Пожалуйста, подождите...";
        public UILabel mainLabel;
        string currentMessage;
        public void Set(string txt)
        {
            currentMessage = txt;
            UpdateText();
        }

        void OnEnable()
        {
            UpdateText();
        }

        void UpdateText()
        {
            // Set(null) restores the default message.
            if (currentMessage != null)
            {
                mainLabel.text = currentMessage;
            }
            else
            {
                mainLabel.text = defaultMessage;
            }
        }
    }
}
