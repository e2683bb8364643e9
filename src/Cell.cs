using System;
using System.Collections.Generic;

/// <summary>
/// A value that tells its listeners when it changes. Setting the value it already holds notifies
/// nobody.
/// </summary>
public class Cell<T> : ICell<T>
{
	private T _value;
	private readonly Listeners<T> listeners = new Listeners<T>();

	public Cell()
	{
	}

	public Cell(T initial)
	{
		_value = initial;
	}

	public T value
	{
		get { return _value; }
		set
		{
			if (EqualityComparer<T>.Default.Equals(_value, value))
				return;
			_value = value;
			listeners.Send(value);
		}
	}

	/// <summary>
	/// Calls the action at once with the current value, then on every change.
	/// </summary>
	public IDisposable Bind(Action<T> action, Priority p = Priority.Normal)
	{
		action(_value);
		return listeners.Add(action, p);
	}

	public IDisposable ListenUpdates(Action<T> reaction, Priority p = Priority.Normal)
	{
		return listeners.Add(reaction, p);
	}

	public IDisposable OnChanged(Action action, Priority p = Priority.Normal)
	{
		return listeners.Add(val => action(), p);
	}
}
