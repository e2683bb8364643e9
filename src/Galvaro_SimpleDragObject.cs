using UnityEngine;
using System.Collections.Generic;

// простой класс, обрабатывающий такие ивенты:
// onDragStart - происходит в начале перетаскивания
// onDragUpdate - происходит каждый update во время перетаскивания
// onDragEnd - происходит в конце перетаскивания

public class Galvaro_SimpleDragObject : MonoBehaviour
{
	public int depthChange = 1000;
	public List<EventDelegate> onDragUpdate = new List<EventDelegate>();
	public List<EventDelegate> onDragStart = new List<EventDelegate>();
	public List<EventDelegate> onDragEnd = new List<EventDelegate>();
	
	private Transform dragObj;
	private Transform lastParent;
	private Vector3 lastPos;
	private bool isInDrag;
	
	/// <summary>
	/// Wraps NGUI's UIDragObject so it raises start, update and end events, and snaps the target
	/// back to the parent and position it had when the drag began.
	/// </summary>
	private void Awake()
	{
		dragObj = GetComponent<UIDragObject>().target;
		// Momentum is turned off so the target does not keep sliding after it is released.
		GetComponent<UIDragObject>().momentumAmount = 0;
		lastParent = dragObj.parent;
		lastPos = dragObj.localPosition;
	}
	
	private void Update()
	{
		if(isInDrag)
		{
			// если компонент выключен во время перетаскивания - отменяем перетаскивание
			if(enabled == false)
				ForceReturn();
			else
				EventDelegate.Execute(onDragUpdate);
		}
	}
	
	private void OnDragStart()
	{
		if(enabled)
			DragStart();
	}
		
	private void OnDragEnd()
	{
		if(enabled)
			ForceReturn();
	}
	
	private void DragStart()
	{
		if(!isInDrag)
		{
			isInDrag = true;
			lastParent = dragObj.parent;
			lastPos = dragObj.localPosition;
			// Depth is raised on the whole subtree so the dragged object draws above its
			// neighbours, and ForceReturn subtracts the same amount afterwards.
			ChangeDepth(dragObj, depthChange);
			EventDelegate.Execute(onDragStart);
		}
	}
	
	private void ForceReturn()
	{
		if(isInDrag)
		{
			isInDrag = false;
			// onDragEnd runs before the object is moved back, so handlers still see it at the drop
			// point, which the slot proximity checks depend on.
			EventDelegate.Execute(onDragEnd);
			// UIDragObject is disabled while the position is restored, so that the restore is not
			// treated as a drag movement.
			GetComponent<UIDragObject>().enabled = false;
			dragObj.parent = lastParent;
			dragObj.localPosition = lastPos;
			ChangeDepth(dragObj, -depthChange);
			GetComponent<UIDragObject>().enabled = true;
		}
	}
	
	private void ChangeDepth(Transform tr, int amount)
	{
		UIWidget wid = tr.GetComponent<UIWidget>();
		if(wid!=null)
			wid.depth += amount;
		foreach(Transform item in tr)
			ChangeDepth(item,amount);
	}
	
	// отменяем перетаскивание, когда "Ico" выключен
	// случается, например, при перемещении между подзакладками или при закрытии окна
	
	private void OnDisable()
	{
		ForceReturn();
	}
	
	private void OnEnable()
	{
		// Enabling also cancels a drag that was left unfinished while the object was inactive. The
		// isInDrag guard makes this do nothing otherwise.
		ForceReturn();
	}

}
