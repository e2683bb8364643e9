using System;

namespace GameCore.Data
{
	/// <summary>
	/// A point or vector on the level floor. Angles are in degrees, counter-clockwise from +x:
	/// FromAngle(a) points along a, Direction() gives it back, Rotate(a) turns by a. Through
	/// GeomUtils' top-down conversion (x, y) -> (x, h, -y), angle a faces Unity yaw a + 90.
	/// Empty is a point apart, not the origin: new Point() is (0, 0) and not empty.
	/// </summary>
	public struct Point : IEquatable<Point>
	{
		public float x;
		public float y;

		private bool isEmpty;

		public Point(float x, float y)
		{
			this.x = x;
			this.y = y;
			isEmpty = false;
		}

		public static Point Empty
		{
			get { return new Point { isEmpty = true }; }
		}

		public bool empty
		{
			get { return isEmpty; }
		}

		public static Point FromAngle(float degrees)
		{
			var radians = degrees * Math.PI / 180.0;
			return new Point((float)Math.Cos(radians), (float)Math.Sin(radians));
		}

		public float Length()
		{
			return (float)Math.Sqrt(x * x + y * y);
		}

		public float Distance(Point target)
		{
			return (target - this).Length();
		}

		/// <summary>
		/// The angle of this vector in degrees, -180..180; 0 for a zero vector.
		/// </summary>
		public float Direction()
		{
			return (float)(Math.Atan2(y, x) * 180.0 / Math.PI);
		}

		/// <summary>
		/// The angle from this point towards the target.
		/// </summary>
		public float Direction(Point target)
		{
			return (target - this).Direction();
		}

		public Point Rotate(float degrees)
		{
			var radians = degrees * Math.PI / 180.0;
			var cos = Math.Cos(radians);
			var sin = Math.Sin(radians);
			return new Point((float)(x * cos - y * sin), (float)(x * sin + y * cos));
		}

		/// <summary>
		/// Scales this vector to the given length in place; a zero vector stays zero.
		/// </summary>
		public void SetLength(float length)
		{
			var current = Length();
			if (current <= 0)
				return;
			x *= length / current;
			y *= length / current;
		}

		public static Point operator +(Point a, Point b)
		{
			return new Point(a.x + b.x, a.y + b.y);
		}

		public static Point operator -(Point a, Point b)
		{
			return new Point(a.x - b.x, a.y - b.y);
		}

		public static Point operator *(Point a, float k)
		{
			return new Point(a.x * k, a.y * k);
		}

		public static bool operator ==(Point a, Point b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(Point a, Point b)
		{
			return !a.Equals(b);
		}

		public bool Equals(Point other)
		{
			return x == other.x && y == other.y && isEmpty == other.isEmpty;
		}

		public override bool Equals(object obj)
		{
			return obj is Point && Equals((Point)obj);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(x, y, isEmpty);
		}
	}
}
