/// <summary>
/// Button ids are negative constants.
/// </summary>
public enum DialogInterface
  {
    Positive = -1,
    Negative = -2,
    Neutral = -3,
  }
