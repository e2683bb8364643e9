namespace AnimationOrTween
{
	/// <summary>
	/// When an object should be disabled.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Values line up with Direction: -1 after Reverse, 1 after Forward, 0 to keep the object
		/// enabled.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
