/*
 * Names shared by the catapult's bubbles: the loaded bubble and the extra bubble beside it.
 */
public static class BubbleConst
{
	public const string s_CatapultBubbleName = "CatapultBubble";
	public const string s_ExtraBubbleName = "ExtraBubble";
}
