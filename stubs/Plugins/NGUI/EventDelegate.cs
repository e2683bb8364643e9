// Stand-in for NGUI's EventDelegate: a list entry that runs a callback.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public void Execute()
	{
		if (mCallback != null)
			mCallback();
	}

	/// <summary>
	/// Adds the callback once: a callback already in the list is not added again.
	/// </summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
			return null;
		int i = IndexOf(list, callback);
		if (i >= 0)
			return list[i];
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
			return false;
		int i = IndexOf(list, callback);
		if (i < 0)
			return false;
		list.RemoveAt(i);
		return true;
	}

	static int IndexOf(List<EventDelegate> list, Callback callback)
	{
		return list.FindIndex(del => del != null && del.mCallback != null && del.mCallback.Equals(callback));
	}

	/// <summary>
	/// Runs the callbacks in order; a callback may change the list while it runs.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		for (int i = 0; i < list.Count; i++)
		{
			EventDelegate del = list[i];
			if (del != null)
				del.Execute();
		}
	}
}
