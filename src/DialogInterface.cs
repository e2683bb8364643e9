/// <summary>
/// Button ids are negative constants. The hex comments give the same values read as unsigned
/// 32-bit.
/// </summary>
public enum DialogInterface
  {
    Positive = -1, // 0xFFFFFFFF
    Negative = -2, // 0xFFFFFFFE
    Neutral = -3, // 0xFFFFFFFD
  }
