using System;

/// <summary>
/// Sends values to its listeners. Listen(Action) hears the same sends without the value.
/// </summary>
public class Stream<T> : IStream<T>
{
	private readonly Listeners<T> listeners = new Listeners<T>();

	public void Send(T value)
	{
		listeners.Send(value);
	}

	public IDisposable Listen(Action<T> action, Priority priority = Priority.Normal)
	{
		return listeners.Add(action, priority);
	}

	public IDisposable Listen(Action action, Priority p = Priority.Normal)
	{
		return listeners.Add(val => action(), p);
	}
}
