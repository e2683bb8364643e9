/*
 * Shows up to actions.Length minimap notifications as coloured arrows with labels. Init subscribes
 * to the player's notification stream. Each arriving notification starts a ShowNotification
 * coroutine, which adds it to the shared notifications list once its delay runs out and removes it
 * when its time runs out. FixedUpdate draws list entries in order into the parallel actions and
 * texts slots, turning each arrow toward the notification's position relative to the cached
 * player. Reset drops the cached player, the list, the coroutines and the subscriptions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameCore.Data;
using UnityEngine;

namespace GameCore.UI.Map.Minimap
{
    public class UIMinimap : MonoBehaviour
    {
        /// <summary>
        /// Arrow slots. texts needs at least as many entries, since FixedUpdate indexes both arrays
        /// with the same i.
        /// </summary>
        public UIWidget[] actions;
        public UILabel[] texts;

        /// <summary>
        /// Indexed by the integer value of minimapEvent, so it needs an entry for every event value
        /// that can arrive.
        /// </summary>
        public List<Color> colors = new List<Color>();

        /// <summary>
        /// Filled by the first ShowNotification before that notification enters the list, so
        /// FixedUpdate never reads it as null for a shown entry.
        /// </summary>
        private PlayerObject _player;

        private readonly List<MinimapNotification> notifications = new List<MinimapNotification>();


        /// <summary>
        /// Holds the stream subscriptions so that Reset can dispose them.
        /// </summary>
        private readonly ConnectionCollector tails = new ConnectionCollector();

        /// <summary>
        /// Looked up on the UIMap panel on every call rather than cached.
        /// </summary>
        public static UIMinimap instance
        {
            get
            {
                return UIMap.inst.GetComponent<UIMinimap>();
            }
        }

        /// <summary>
        /// Empties the list without stopping the running coroutines; their removal step then finds
        /// nothing to remove.
        /// </summary>
        public static void ClearNotifications()
        {
            instance.notifications.Clear();
        }

        public void Init(PlayerObject player)
        {
            player.notifications.addStream.Listen(
                notification => StartCoroutine(ShowNotification(notification)),
                Priority.Normal).AddTo(tails);
        }

        public void Reset()
        {
            // The player is looked up again, so the notifications shown against the old one go
            // with it.
            _player = null;
            notifications.Clear();
            StopAllCoroutines();
            tails.Dispose();
        }

        private IEnumerator ShowNotification(MinimapNotification notification)
        {
            if (_player == null)
            {
                _player = Level.instance.characterController.playerObject;
            }
            
            // Polls once per frame; this loop does not change delay itself.
            while (notification.delay > 0f)
            {
                yield return null;
            }

            notifications.Add(notification);

            while (notification.time > 0f)
            {
                yield return null;
            }

            // ClearNotifications may have emptied the list while this coroutine was waiting.
            if (!notifications.Contains(notification)) 
                yield break;

            notifications.Remove(notification);
        }

        private void FixedUpdate()
        {
            for (var i = 0; i < actions.Length; i++)
            {
                // Slots beyond the number of live notifications get null, so they are hidden,
                // coloured black and given empty text.
                var notification = notifications.Count <= i ? null : notifications[i];
                var color = notification == null ? Color.black : colors[(int)notification.minimapEvent];
                
                var sprite = actions[i].GetComponentInChildren<UI2DSprite>();
                sprite.color = color;
                ReactiveUI.SetActiveSafe(actions[i], notification != null);

                var l = texts[i];
                l.text = notification == null ? string.Empty : notification.text;
                l.color = color;

                if (notification == null)
                    continue;

                var transform = actions[i].gameObject.transform;

                var angles = transform.localEulerAngles;
                // Recomputed every physics step, so the arrow keeps pointing at the position as
                // the player moves.
                angles.z = 135 - (notification.position - _player.GetPosition()).Direction();
                transform.localEulerAngles = angles;
            }
        }
    }
}
