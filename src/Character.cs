/*
 * The six playable characters; GameManager counts them for TotalCharactersCount.
 */
namespace PixelRun
{
	public enum Character
	{
		Pixel,
		Slime,
		Bookface,
		Zombie,
		Ghost,
		Skeleton
	}
}
