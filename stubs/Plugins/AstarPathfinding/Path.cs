// Stand-in for the A* Pathfinding Project: paths (Path, ABPath, MultiTargetPath, RandomPath, FleePath).
// A path from a point to a point goes straight, or round the unwalkable cells of the level's grid (GridGraph.Route).
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public abstract class Path
	{
		/// <summary>The points to walk, start first.</summary>
		public List<Vector3> vectorPath = new List<Vector3>();

		/// <summary>Called when the path has been computed.</summary>
		public OnPathDelegate callback;

		/// <summary>
		/// Paths are not pooled here, so claiming and releasing one changes nothing.
		/// </summary>
		public void Claim(object o)
		{
		}

		public void Release(object o)
		{
		}

		/// <summary>
		/// The sum of the lengths of the segments of vectorPath.
		/// </summary>
		public float GetTotalLength()
		{
			float length = 0f;
			for (int i = 1; i < vectorPath.Count; i++)
				length += Vector3.Distance(vectorPath[i - 1], vectorPath[i]);
			return length;
		}

		internal abstract void Calculate();

		internal virtual void ReturnPath()
		{
			if (callback != null)
				callback(this);
		}
	}

	/// <summary>
	/// A path from startPoint to endPoint: over the first graph when it is a grid (GridGraph.Route), else
	/// or when the grid has no walk there, straight.
	/// </summary>
	public class ABPath : Path
	{
		public Vector3 startPoint;
		public Vector3 endPoint;

		public static ABPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback = null)
		{
			ABPath path = new ABPath();
			path.startPoint = start;
			path.endPoint = end;
			path.callback = callback;
			return path;
		}

		internal override void Calculate()
		{
			GridGraph grid = AstarPath.active != null && AstarPath.active.graphs.Length > 0 ? AstarPath.active.graphs[0] as GridGraph : null;
			vectorPath = (grid != null ? grid.Route(startPoint, endPoint) : null) ?? new List<Vector3> { startPoint, endPoint };
		}
	}

	/// <summary>
	/// One straight path from the start to each target. Each target's callback sees the path with
	/// vectorPath set to the path to that target; the path's own callback then sees the first one.
	/// </summary>
	public class MultiTargetPath : ABPath
	{
		public Vector3[] targetPoints;
		public OnPathDelegate[] callbacks;
		public List<Vector3>[] vectorPaths;

		public static MultiTargetPath Construct(Vector3 start, Vector3[] targets, OnPathDelegate[] callbackDelegates, OnPathDelegate callback = null)
		{
			MultiTargetPath path = new MultiTargetPath();
			path.startPoint = start;
			path.targetPoints = targets;
			path.callbacks = callbackDelegates;
			path.callback = callback;
			if (targets.Length > 0)
				path.endPoint = targets[0];
			return path;
		}

		internal override void Calculate()
		{
			vectorPaths = new List<Vector3>[targetPoints.Length];
			for (int i = 0; i < targetPoints.Length; i++)
				vectorPaths[i] = new List<Vector3> { startPoint, targetPoints[i] };
		}

		internal override void ReturnPath()
		{
			if (callbacks != null)
			{
				for (int i = 0; i < vectorPaths.Length && i < callbacks.Length; i++)
				{
					if (callbacks[i] == null)
						continue;
					vectorPath = vectorPaths[i];
					callbacks[i](this);
				}
			}
			vectorPath = vectorPaths.Length > 0 ? vectorPaths[0] : new List<Vector3>();
			base.ReturnPath();
		}
	}

	/// <summary>
	/// Base of paths that wander off rather than aim at a point; spread and aimStrength are kept
	/// only (a straight path has no choice to make).
	/// </summary>
	public class RandomPath : ABPath
	{
		public int spread = 5000;
		public float aimStrength;
	}

	/// <summary>
	/// A straight path from the start directly away from the avoided point, searchLength/1000 world
	/// units long (lengths in A* are in thousandths of a unit), ending inside the level's grid.
	/// </summary>
	public class FleePath : RandomPath
	{
		public Vector3 avoidPoint;
		public int searchLength;

		public static FleePath Construct(Vector3 start, Vector3 avoid, int searchLength, OnPathDelegate callback = null)
		{
			FleePath path = new FleePath();
			path.startPoint = start;
			path.avoidPoint = avoid;
			path.searchLength = searchLength;
			path.callback = callback;
			return path;
		}

		internal override void Calculate()
		{
			float dx = startPoint.x - avoidPoint.x;
			float dz = startPoint.z - avoidPoint.z;
			float distance = (float) System.Math.Sqrt(dx * dx + dz * dz);
			if (distance < 0.0001f)
			{
				// Standing on the avoided point: flee along +x.
				dx = 1f;
				dz = 0f;
				distance = 1f;
			}
			float length = searchLength / 1000f;
			endPoint = new Vector3(startPoint.x + dx / distance * length, startPoint.y, startPoint.z + dz / distance * length);
			if (AstarPath.active != null)
			{
				NNInfo nearest = AstarPath.active.GetNearest(endPoint);
				if (nearest.node != null)
					endPoint = nearest.position;
			}
			base.Calculate();
		}
	}
}
