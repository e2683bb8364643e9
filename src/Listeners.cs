using System;
using System.Collections.Generic;

/// <summary>
/// The listeners of one cell or stream, kept in Priority order (Pre, Normal, Post; equal
/// priorities in the order they were added). Each Add returns the IDisposable that removes it.
/// </summary>
internal class Listeners<T>
{
	private class Entry : IDisposable
	{
		public Action<T> action;
		public Priority priority;
		public Listeners<T> owner;

		public void Dispose()
		{
			if (owner == null)
				return;
			owner.entries.Remove(this);
			owner = null;
		}
	}

	private readonly List<Entry> entries = new List<Entry>();

	public IDisposable Add(Action<T> action, Priority priority)
	{
		var entry = new Entry { action = action, priority = priority, owner = this };
		var index = entries.Count;
		while (index > 0 && entries[index - 1].priority > priority)
			index--;
		entries.Insert(index, entry);
		return entry;
	}

	public void Send(T value)
	{
		if (entries.Count == 0)
			return;
		// A copy, so listeners may add or remove listeners; one removed meanwhile is skipped.
		foreach (var entry in entries.ToArray())
		{
			if (entry.owner != null)
				entry.action(value);
		}
	}
}
