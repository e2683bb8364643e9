/// <summary>
/// Three subscription priorities, Pre, Normal and Post; Normal is the default in Listen calls.
/// </summary>
public enum Priority
  {
    Pre,
    Normal,
    Post,
  }
