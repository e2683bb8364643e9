/*
 * Loading screen reached through the panel pool. Prepare only fills the texts: the level name in
 * bold NGUI markup and one of two fixed role descriptions chosen by isSurvival. Show and Hide only
 * toggle activity.
 */
using static GameCore.Common.StateMachine;
using GameCore.UI.Common;
using UnityEngine;

namespace GameCore.UI.Lobby
{
    public class UILoadingScreen : MonoBehaviour, UIRootNode
    {
        public UILabel labelLevelname;
        public UILabel labelDescription;

        public static UILoadingScreen instance { get { return PanelPool.Get<UILoadingScreen>(); } }

        public void Prepare(string levelName, bool isSurvival)
        {
            // The [b] prefix is NGUI markup that renders the level name in bold.
            labelLevelname.text = $"[b]{levelName}";

            if (isSurvival)
                labelDescription.text = "Чините генераторы, чтобы спастись\nиз этого ужасающего места";
            else
                labelDescription.text = "Схватите и принесите в жертву\nвсех кто угодил в ваше логово";
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
