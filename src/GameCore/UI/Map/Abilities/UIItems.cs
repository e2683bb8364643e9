/*
 * Item bar that, on first Awake, creates one UIItemButton under each slot holder. Init waits one
 * second, then binds button i to the local character's slot i.
 */
using UnityEngine;

using GameCore.UI.Prefab;
using GameCore.Data;
using GameCore.Common;

namespace GameCore.UI.Map.Abilities
{
    public class UIItems : MonoBehaviour
    {
        public GameObject[] slots;

        private UIItemButton[] _slots;

        bool isAwaked;

        void Awake()
        {
            if (isAwaked)
            {
                return;
            }
            isAwaked = true;

            this._slots = new UIItemButton[this.slots.Length];
            int i = 0;
            foreach (var item in slots)
            {
                this._slots[i++] = NGUITools.AddChild(item, PrefabCollection.GetPrefab<UIItemButton>()).GetComponent<UIItemButton>();
            }
        }

        public void Init()
        {
            Awake();
            // Invoke finds the method by its name string, so renaming InitInternal stops the
            // binding without any compile error.
            Invoke("InitInternal", 1);
        }

        private void InitInternal()
        {
            var player = Level.instance.characterController;

            // With no character controller the buttons stay unbound, and nothing retries.
            if (player == null)
            {
                return;
            }

            for (int i = 0; i < this._slots.Length; i++)
            {
                // player.slots needs at least as many entries as there are slot holders.
                this._slots[i].Init(player.slots[i]);
            }
        }
    }
}
