// Stand-in for the A* Pathfinding Project: AstarPath, the scene's pathfinding component holding the graphs.
using Pathfinding;
using UnityEngine;

/// <summary>
/// Holds the graphs of the level; the last one to wake is <see cref="active"/>. Paths are computed
/// at once when started and call back before StartPath returns.
/// </summary>
public class AstarPath : MonoBehaviour
{
	public static AstarPath active;

	public NavGraph[] graphs = new NavGraph[0];

	private void Awake()
	{
		active = this;
	}

	private void OnDestroy()
	{
		if (active == this)
			active = null;
	}

	/// <summary>
	/// The node nearest the point over all graphs; with no graph, no node and the point itself.
	/// </summary>
	public NNInfo GetNearest(Vector3 position)
	{
		NNInfo best = new NNInfo(null, position);
		float bestDistance = float.PositiveInfinity;
		if (graphs == null)
			return best;
		foreach (NavGraph graph in graphs)
		{
			if (graph == null)
				continue;
			NNInfo info = graph.GetNearest(position);
			if (info.node == null)
				continue;
			float distance = Vector3.Distance(position, info.position);
			if (distance < bestDistance)
			{
				bestDistance = distance;
				best = info;
			}
		}
		return best;
	}

	/// <summary>
	/// Applies the update to every graph at once (Unity's A* queues it for a later frame).
	/// </summary>
	public void UpdateGraphs(GraphUpdateObject update)
	{
		if (update == null || graphs == null)
			return;
		foreach (NavGraph graph in graphs)
		{
			if (graph != null)
				graph.UpdateArea(update);
		}
	}

	/// <summary>
	/// Computes the path and calls its callbacks before returning.
	/// </summary>
	public static void StartPath(Path path, bool pushToFront = false)
	{
		path.Calculate();
		path.ReturnPath();
	}
}
