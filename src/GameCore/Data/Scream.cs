/*
 * One scream by a player, with its type, base chance and roll result. PlayerObject's scream
 * listener sets success.
 */
namespace GameCore.Data
{
	using UI.Map;

	public class Scream
	{
        public PlayerObject player;
        public string type;
        public float chance;

        /// <summary>
        /// Each read has side effects. If the screamer is the camera's current player, a top-line
        /// message is shown for 3 seconds. A new notification is then built whose text starts with
        /// the short username. Any type other than FEAR is treated as pain.
        /// </summary>
        public MinimapNotification notification
        {
            get
            {
                if (player == Level.instance.cameraController.currentPlayer.playerObject)
                {
                    if (type == FEAR)
                    {
                        UIMapTopLine.inst.SetInfo("[A5A5A5FF]Вы кричите от страха", 3f);
                    }
                    else
                    {
                        UIMapTopLine.inst.SetInfo("[A5A5A5FF]Вы кричите от боли", 3f);
                    }
                }

                var result = new MinimapNotification();
                result.minimapEvent = type == FEAR ? MinimapEvent.ScreamFear : MinimapEvent.ScreamPain;
                result.target = player;
                result.text = string.Format("{0} {1}", player.state.shortUsername, type == FEAR ? "кричит от страха" : "вопит от боли");
                return result;
            }
        }

        public bool success;

        public static string FEAR = "fear";
        public static string PAIN = "pain";
		public Scream(PlayerObject player, string type, float chance)
		{
            this.player = player;
            this.type = type;
            this.chance = chance;
		}
	}
}
