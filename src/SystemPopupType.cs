/*
 * Kinds of system popup; FortuneWheel picks CoinsReceived or CoinsSpend from a prize's sign.
 */
namespace PixelRun
{
	public enum SystemPopupType
	{
		TutorialStart,
		TutorialEnd,
		CoinsReceived,
		CoinsSpend,
		Settings,
		GameCompleted,
		CastleUnlocked,
		CaveUnlocked,
		SlimeUnlocked,
		BookfaceUnlocked,
		ZombieUnlocked,
		GhostUnlocked,
		SkeletonUnlocked
	}
}
