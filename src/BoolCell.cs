/// <summary>
/// Fixes Cell's value type to bool and adds nothing of its own.
/// </summary>
public class BoolCell : Cell<bool>
{
}
