using GameCore.Data;
using GameCore.Tools;
using Xunit;

namespace GameCore.Tests
{
	public class PointTests
	{
		private static void Near(Point expected, Point actual)
		{
			Assert.Equal(expected.x, actual.x, 4);
			Assert.Equal(expected.y, actual.y, 4);
		}

		[Fact]
		public void AnglesAreDegreesAndDirectionInvertsFromAngle()
		{
			Near(new Point(0, 1), Point.FromAngle(90));
			Near(new Point(-1, 0), Point.FromAngle(180));
			Assert.Equal(-45f, Point.FromAngle(-45).Direction(), 3);
			Assert.Equal(135f, new Point(2, 2).Direction(new Point(0, 4)), 3);
		}

		[Fact]
		public void RotateTurnsCounterClockwiseLikeFromAngle()
		{
			// The joystick case: stick up (0, -1) under camera yaw 90 must head along +x.
			Near(new Point(1, 0), new Point(0, -1).Rotate(90));
			Near(Point.FromAngle(70), Point.FromAngle(30).Rotate(40));
		}

		[Fact]
		public void RandomAroundSpreadsAllAroundWithinTheRadius()
		{
			var centre = new Point(10, -5);
			bool west = false, south = false;
			for (var i = 0; i < 200; i++)
			{
				var offset = GeomUtils.RandomAround(centre, 2) - centre;
				Assert.True(offset.Length() <= 2.0001f);
				west |= offset.x < -0.5f;
				south |= offset.y < -0.5f;
			}
			Assert.True(west && south);
		}

		[Fact]
		public void TopDownConversionFacesTheModelYaw()
		{
			// A character with rotation r has the yaw r + 90 (CharController); FromAngle(r) must
			// lie along that yaw's forward (sin, 0, cos) once converted to 3D.
			var forward = Point.FromAngle(30).Convert2DToTopDown();
			var yaw = (30 + 90) * System.Math.PI / 180;

			Assert.Equal((float)System.Math.Sin(yaw), forward.x, 4);
			Assert.Equal((float)System.Math.Cos(yaw), forward.z, 4);
			Near(new Point(3, 4), new Point(3, 4).Convert2DToTopDown(1).ConvertTopDownTo2D());
		}
	}
}
