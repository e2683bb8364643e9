using UniRx;

/// <summary>
/// A stream without a value: Send() reaches both Listen(Action) and Listen(Action&lt;Unit&gt;).
/// </summary>
public class EmptyStream : Stream<Unit>
{
	public void Send()
	{
		Send(default(Unit));
	}
}
