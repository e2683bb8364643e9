/*
 * Input scheme choice: touch controls (0) or a joystick (1).
 */
namespace GameCore.Enums
{
	public enum ControlType
	{
		Touch = 0,
		Joystick = 1
	}
}
