using UniRx;

/// <summary>
/// A stream of pairs: Send(a, b) delivers a Tuple with Item1 = a and Item2 = b.
/// </summary>
public class Stream<T1, T2> : Stream<Tuple<T1, T2>>
{
	public void Send(T1 item1, T2 item2)
	{
		Send(new Tuple<T1, T2>(item1, item2));
	}
}
