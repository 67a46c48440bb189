// Stand-in of NGUI (EventDelegate), written from the callers in src/.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback mCallback;

	EventDelegate(Callback callback)
	{
		mCallback = callback;
	}

	// Adds the callback to the list once.
	public static void Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null)
			return;
		foreach (EventDelegate d in list)
			if (d.mCallback == callback)
				return;
		list.Add(new EventDelegate(callback));
	}

	internal static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		foreach (EventDelegate d in list.ToArray())
			d.mCallback();
	}
}
