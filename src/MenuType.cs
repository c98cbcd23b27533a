/*
 * The menus that GameManager.DefaultMenu can select.
 */
namespace PixelRun
{
	public enum MenuType
	{
		MainMenu,
		LevelSelect
	}
}
