/*
 * One reward slot: shows an icon picked by number and an optional "xN" count, pops in with a
 * delayed scale tween, and on click shows its description in a speech bubble for two seconds.
 * UIRewards fills slots through Init and hides them with SetNull.
 */
using UnityEngine;
using GameCore.Tools;
using GameCore.Data;
using Galvaro.Tools;

namespace GameCore.UI.Rewards
{
    public class UIRewards_Element : MonoBehaviour
    {
        public UI2DSprite sprIcon;
        public UILabel labelValue;
        public const float duration = 0.5f;
        public const float delay = 0.4f;
        public const float startDelay = 0.4f;

        private string thisDescription;

        public void Init(int iconNum, int valueX, string description, int stepNum)
        {
            // Counts below 2 show no label text; 2 and more show, for example, "x3".
            if (valueX < 2)
                Init(iconNum, string.Empty, description, stepNum);
            else
                Init(iconNum, "x" + valueX.ToString(), description, stepNum);
        }

        public void Init(int iconNum, string valueText, string description, int stepNum)
        {
            gameObject.SetObjActive();

            sprIcon.sprite2D = ResourceCollection.CharactersCollection.GetReward_Icon(iconNum);
            labelValue.text = valueText;

            TweenScale tweenScale = gameObject.GetComponent<TweenScale>();
            if (tweenScale != null)
            {
                tweenScale.SetNull();
                // Step n starts at 0.4 + 0.4n seconds, so step 2 pops in at 1.2 s; UIRewards uses
                // the same timing to size its counter.
                tweenScale.delay = startDelay + delay * stepNum;
                tweenScale.duration = duration;
                tweenScale.PlayFormStart();
            }

            thisDescription = description;
            // The click handler is added once per object, although Init runs every match; it reads
            // thisDescription at click time, so it always shows the latest text.
            if (gameObject.GetComponent<GalvaroSimpleButton>().onClick.Count == 0)
                EventDelegate.Add(gameObject.GetComponent<GalvaroSimpleButton>().onClick, 
                        delegate() {
                            OnPressFrame();
                        });
        }

        public void SetNull()
        {
            gameObject.SetObjActive(false);
        }

        void OnPressFrame()
        {
            TooltipManager.instance.SetSpeachText(gameObject, thisDescription, 2.0f, 
                                            TooltipManager.BubbleDir.Up_HorizontalAuto, Vector3.up * 75.0f);
        }
    }

}
