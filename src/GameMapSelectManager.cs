/*
 * The map's scene selection. IsMapClickEnter tells whether the scene now starting was entered by
 * a click on the map; a scene entered another way (such as from the daily gift popup) clears it.
 */
public class GameMapSelectManager
{
	public static bool IsMapClickEnter;
}
