/*
 * Three camera modes numbered 0 to 2: top-down, third person, first person.
 */
namespace GameCore.Enums
{
	public enum CameraMode
	{
		TopDown = 0,
		ThirdPerson = 1,
		FirstPerson = 2
	}
}
