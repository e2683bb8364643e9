// Stand-in for NGUI's UICamera: delivers events to an object's scripts by name; nothing is hit by a ray.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>
	/// -1 the mouse, 0 and up a touch; -100 when no event is being delivered.
	/// </summary>
	public static int currentTouchID = -100;

	/// <summary>
	/// No renderer to hit: the UI never blocks a world ray.
	/// </summary>
	public static bool Raycast(Vector3 inPos)
	{
		return false;
	}

	/// <summary>
	/// Sends funcName with obj to the scripts of an active go (as SendMessage), with currentTouchID set to touchID.
	/// </summary>
	public static void Notify(GameObject go, string funcName, object obj, int touchID)
	{
		if (go == null || !go.activeInHierarchy)
			return;
		int previous = currentTouchID;
		currentTouchID = touchID;
		try
		{
			go.SendMessage(funcName, obj);
		}
		finally
		{
			currentTouchID = previous;
		}
	}
}
