namespace AnimationOrTween
{
	/// <summary>
	/// What to do with the target object when starting playback.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// Explicit values 0–2. DoNothing is the enum's default value.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
}
