namespace AnimationOrTween
{
	/// <summary>
	/// Direction to play tweens in.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward are -1 and 1, with Toggle 0 between them. These match the
		/// DisableCondition values.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
