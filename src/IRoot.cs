/// <summary>
/// Declares no members, so any class can implement it as it stands.
/// </summary>
public interface IRoot
{
}
