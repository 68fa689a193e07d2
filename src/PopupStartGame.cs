/*
 * Asked by GameSystem.Start, after the tutorial check, whether a popup opens with the game. The
 * game names no such popup and no rule for one, so none opens.
 */
public static class PopupStartGame
{
	public static void CheckShowPopup()
	{
	}
}
