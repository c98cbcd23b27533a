/*
 * The control schemes that a level's CharacterData can choose.
 */
namespace PixelRun
{
	public enum ControlType
	{
		Tap,
		Hold,
		DoubleTap
	}
}
