using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A list that reports changes: addStream sends each added item, updateStream sends the item of
/// every change (added or removed).
/// </summary>
public class CellList<T> : IEnumerable<T>
{
	private readonly List<T> items = new List<T>();
	private readonly Stream<T> _addStream = new Stream<T>();
	private readonly Stream<T> _updateStream = new Stream<T>();

	public IStream<T> addStream
	{
		get { return _addStream; }
	}

	public IStream<T> updateStream
	{
		get { return _updateStream; }
	}

	public int Count
	{
		get { return items.Count; }
	}

	public T this[int index]
	{
		get { return items[index]; }
	}

	public void Add(T item)
	{
		items.Add(item);
		_addStream.Send(item);
		_updateStream.Send(item);
	}

	public bool Remove(T item)
	{
		if (!items.Remove(item))
			return false;
		_updateStream.Send(item);
		return true;
	}

	public bool Contains(T item)
	{
		return items.Contains(item);
	}

	public IEnumerator<T> GetEnumerator()
	{
		return items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
