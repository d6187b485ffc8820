/*
 * Routes each frame's touches to registered delegates in priority order, lower numbers first. A
 * Began touch is offered down the list to delegates with room for another finger, until one that
 * swallows touches accepts it. Moved, Ended or Canceled touches then reach each delegate holding
 * that finger; Stationary touches reach none. Each delegate's settings and held fingers sit in
 * touchInfos beside the ordered list.
 */
using System.Collections.Generic;
using UnityEngine;

public class TouchDispatcher : Singleton<TouchDispatcher>
{
	private List<ITouchTargetedDelegate> targetedDelegates = new List<ITouchTargetedDelegate>();

	private Dictionary<ITouchTargetedDelegate, TouchInfo> touchInfos = new Dictionary<ITouchTargetedDelegate, TouchInfo>();

	public void addTargetedDelegate(ITouchTargetedDelegate target, int priority, bool swallowsTouches)
	{
		// Registering again replaces the earlier entry and its place in the list.
		removeDelegate(target);
		var info = new TouchInfo { touchPriority = priority, swallowsTouches = swallowsTouches, isInMultiTouchMode = target.IsMultiTouchSupported() };
		int i = 0;
		// Moves past equal priorities, so the earlier added delegate is asked first. For example,
		// with priorities 1, 3, 3, 5, a new 3 goes to index 3.
		while (i < targetedDelegates.Count && touchInfos[targetedDelegates[i]].touchPriority <= priority)
			i++;
		targetedDelegates.Insert(i, target);
		touchInfos[target] = info;
	}

	public void removeDelegate(ITouchTargetedDelegate target)
	{
		if (touchInfos.Remove(target))
			targetedDelegates.Remove(target);
	}

	void Update()
	{
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began)
				TouchBegan(touch);
			else if (touch.phase != TouchPhase.Stationary)
				TouchOther(touch);
		}
	}

	private void TouchBegan(Touch touch)
	{
		// A finger id that begins again is first freed from every delegate still holding it.
		foreach (TouchInfo held in touchInfos.Values)
			Release(held, touch.fingerId);

		foreach (ITouchTargetedDelegate target in targetedDelegates.ToArray())
		{
			TouchInfo info;
			if (!IsAlive(target, out info))
				continue;
			// Skips a delegate at its finger limit: the fingerId array's length in multi-touch
			// mode, otherwise 1.
			if (info.numberHandledTouches >= (info.isInMultiTouchMode ? info.fingerId.Length : 1))
				continue;
			if (target.TouchBegan(touch.position, touch.fingerId))
			{
				// TouchBegan may have removed the delegate, so the finger is recorded only if the
				// delegate is still registered; swallowing still stops the offer.
				if (touchInfos.ContainsKey(target))
					info.fingerId[info.numberHandledTouches++] = touch.fingerId;
				if (info.swallowsTouches)
					break;
			}
		}
	}

	private void TouchOther(Touch touch)
	{
		foreach (ITouchTargetedDelegate target in targetedDelegates.ToArray())
		{
			TouchInfo info;
			if (!IsAlive(target, out info) || System.Array.IndexOf(info.fingerId, touch.fingerId, 0, info.numberHandledTouches) < 0)
				continue;
			if (touch.phase == TouchPhase.Moved)
			{
				target.TouchMoved(touch.position, touch.fingerId);
				continue;
			}
			Release(info, touch.fingerId);
			if (touch.phase == TouchPhase.Ended)
				target.TouchEnded(touch.position, touch.fingerId);
			else
				target.TouchCanceled(touch.position, touch.fingerId);
		}
	}

	// A delegate removed or destroyed meanwhile gets nothing more; a destroyed one is dropped.
	private bool IsAlive(ITouchTargetedDelegate target, out TouchInfo info)
	{
		if (!touchInfos.TryGetValue(target, out info))
			return false;
		var obj = target as Object;
		// A destroyed Unity object compares equal to null while the reference itself is not null;
		// such a delegate is removed.
		if (!ReferenceEquals(obj, null) && obj == null)
		{
			removeDelegate(target);
			return false;
		}
		return true;
	}

	private static void Release(TouchInfo info, int fingerId)
	{
		int i = System.Array.IndexOf(info.fingerId, fingerId, 0, info.numberHandledTouches);
		if (i < 0)
			return;
		info.numberHandledTouches--;
		// Shifts later fingers left over the gap. For example, holding 4, 7, 9 and releasing 7
		// gives i = 1 and count 2, copies one element, and leaves 4, 9.
		System.Array.Copy(info.fingerId, i + 1, info.fingerId, i, info.numberHandledTouches - i);
	}
}
