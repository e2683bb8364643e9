/*
 * Two-dimensional line stored as a point on it plus a direction vector.
 */
using UnityEngine;

namespace Pathfinding.RVO {
	/** 2D line */
	public struct Line {
		public Vector2 point;
		public Vector2 dir;
	}
}
