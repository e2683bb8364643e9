/*
 * Overlay telling the local player they are being healed or freed. Each UpdateStatus call shows
 * the bar, sets its icon, text and progress, and rearms a 0.15-second timer. Update hides the bar
 * once that timer runs out, so the bar stays visible only while UpdateStatus keeps being called.
 */
using UnityEngine;

using GameCore.Common.Game.Abilities;
using GameCore.Data;


namespace GameCore.UI.Map
{
    public class UIStatusBarPlayer : MonoBehaviour
    {
        public UI2DSprite sprIcoFree;
        public UI2DSprite sprIcoHeal;
        public UI2DSprite progress;
        public UILabel text;
        float timer;

        public void UpdateStatus(BaseAbility ability)
        {
            // The cast throws if the ability's target is not a PlayerObject.
            var player = (PlayerObject)ability.target;

            // Hides at once when the player is not currently being healed by another.
            if (player.timerHealByOther <= 0)
            {
                this.gameObject.SetActive(false);
                return;
            }

            // Ids are matched case-insensitively; any id other than Heal or Free returns here and
            // leaves visibility as it was.
            if (string.Compare(ability.ability.id, "Heal", true) == 0)
            {
                sprIcoHeal.gameObject.SetActive(true);
                sprIcoFree.gameObject.SetActive(false);

                text.text = "Вас лечат";
            }
            else if (string.Compare(ability.ability.id, "Free", true) == 0)
            {
                sprIcoHeal.gameObject.SetActive(false);
                sprIcoFree.gameObject.SetActive(true);

                text.text = "Вас спасают";
            }
            else
            {
                return;
            }

            this.gameObject.SetActive(true);

            progress.fillAmount = ability.GetProgressCell(ability.target).value;
            // If the calls stop, the bar hides about 0.15 seconds later.
            timer = 0.15f;
        }

        private void Update()
        {
            if (timer <= 0)
            {
                this.gameObject.SetActive(false);
            }

            timer -= Time.deltaTime;
        }
    }
}
