using System;
using System.Collections.Generic;

/// <summary>
/// AddTo, and Select/Where views over cells and streams. A view holds no subscription of its own:
/// each listener of a view listens to the source directly, so a view can be dropped freely.
/// </summary>
public static class ReactiveExtensions
{
	public static IDisposable AddTo(this IDisposable connection, IConnectionCollector collector)
	{
		collector.Collect(connection);
		return connection;
	}

	/// <summary>
	/// A cell holding map(source.value); it notifies only when the mapped value changes.
	/// </summary>
	public static ICell<U> Select<T, U>(this ICell<T> source, Func<T, U> map)
	{
		return new SelectCell<T, U>(source, map);
	}

	public static IStream<U> Select<T, U>(this IStream<T> source, Func<T, U> map)
	{
		return new MapStream<T, U>(source, (val, send) => send(map(val)));
	}

	public static IStream<T> Where<T>(this IStream<T> source, Func<T, bool> predicate)
	{
		return new MapStream<T, T>(source, (val, send) =>
		{
			if (predicate(val))
				send(val);
		});
	}

	private class SelectCell<T, U> : ICell<U>
	{
		private readonly ICell<T> source;
		private readonly Func<T, U> map;

		public SelectCell(ICell<T> source, Func<T, U> map)
		{
			this.source = source;
			this.map = map;
		}

		public U value
		{
			get { return map(source.value); }
		}

		public IDisposable Bind(Action<U> action, Priority p = Priority.Normal)
		{
			var last = value;
			action(last);
			return Follow(last, action, p);
		}

		public IDisposable ListenUpdates(Action<U> reaction, Priority p = Priority.Normal)
		{
			return Follow(value, reaction, p);
		}

		public IDisposable OnChanged(Action action, Priority p = Priority.Normal)
		{
			return ListenUpdates(val => action(), p);
		}

		private IDisposable Follow(U last, Action<U> action, Priority p)
		{
			return source.ListenUpdates(val =>
			{
				var mapped = map(val);
				if (EqualityComparer<U>.Default.Equals(mapped, last))
					return;
				last = mapped;
				action(mapped);
			}, p);
		}
	}

	private class MapStream<T, U> : IStream<U>
	{
		private readonly IStream<T> source;
		private readonly Action<T, Action<U>> pass;

		public MapStream(IStream<T> source, Action<T, Action<U>> pass)
		{
			this.source = source;
			this.pass = pass;
		}

		public IDisposable Listen(Action<U> action, Priority priority = Priority.Normal)
		{
			return source.Listen(val => pass(val, action), priority);
		}

		public IDisposable Listen(Action action, Priority p = Priority.Normal)
		{
			return Listen(val => action(), p);
		}
	}
}
