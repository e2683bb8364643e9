/*
 * Skill bar that, on first Awake, creates one UISkillButton under each slot holder. Init waits 0.1
 * seconds. It then gives the buttons the local character's abilities that are both special and
 * active, in list order.
 */
using System.Linq;
using UnityEngine;

using GameCore.UI.Prefab;
using GameCore.Common.Game.Abilities;

namespace GameCore.UI.Map.Abilities
{
    public class UISkills : MonoBehaviour
    {
        public GameObject[] slots;

        private UISkillButton[] _slots;

        bool isAwaked;

        void Awake()
        {
            if (isAwaked)
            {
                return;
            }
            isAwaked = true;

            this._slots = new UISkillButton[this.slots.Length];
            int i = 0;
            foreach (var item in slots)
            {
                this._slots[i++] = NGUITools.AddChild(item, PrefabCollection.GetPrefab<UISkillButton>()).GetComponent<UISkillButton>();
            }
        }

        public void Init()
        {
            Awake();
            // Invoke looks the method up by its name string, so InitInternal must keep this name.
            Invoke("InitInternal", 0.1f);
        }

        private void InitInternal()
        {
            Awake();

            var player = Level.instance.characterController;

            if (player == null)
            {
                return;
            }

            // Only special abilities that are also active get a slot.
            var abilities = player.abilities
                .Where(val => val.special && val.active)
                .ToList();

            for (int i = 0; i < this._slots.Length; i++)
            {
                // Spare slots get null, e.g. 3 slots and 2 abilities leave slot 2 empty and
                // dimmed; abilities beyond the slot count are not shown.
                this._slots[i].Init(abilities.Count <= i ? null : abilities[i]);
            }
        }
    }
}
