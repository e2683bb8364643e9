/// <summary>
/// Extends IEmptyStream and declares no members of its own.
/// </summary>
public interface IOnceEmptyStream : IEmptyStream
{
}
