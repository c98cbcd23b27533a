/*
 * Scenes loaded by name: Menu first, then the worlds, whose order sets WorldIndex.
 */
namespace PixelRun
{
	public enum GameScenes
	{
		Menu,
		Forest,
		Castle,
		Cave
	}
}
