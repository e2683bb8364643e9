/*
 * Static lobby state that is filled in by `Output`. The Update action expects the user list, the
 * survivor count and the maniac count in that order, and `capacity` is the sum of the two counts,
 * for example 4 + 1 = 5. Other actions change nothing.
 */
using System.Collections.Generic;
using GameCore.Data;

namespace GameCore.Common.Lobby
{
	public class LobbyController
	{
		public static UserData currentUser;
		public static List<UserData> users = new List<UserData>();
		public static int capacity { get; private set; }
		public static int survivors { get; private set; }
		public static int maniacs { get; private set; }

		public static void Output(ActionManager.LobbyAction action, params object[] parameters)
		{
			switch (action)
			{
				case ActionManager.LobbyAction.Update:
					users = (List<UserData>) parameters[0];
					survivors = (int) parameters[1];
					maniacs = (int) parameters[2];
					capacity = survivors + maniacs;
					break;
			}
		}
	}
}
