namespace Net
{
	/// <summary>
	/// Event ids of progress commands sent through StatisticRequest.Send. They share the id space
	/// of StatisticRequest's own ids, so no value repeats one of those.
	/// </summary>
	public static class SERVERCOMMANDTYPE
	{
		public const int lvlUp = 3;
		public const int skillLvlUp = 6;
	}
}
