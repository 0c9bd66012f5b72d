/*
 * Enumerations for the game data, the photo studio and the park ball game: album and background
 * asset categories, the named play characters, phone message kinds, the face and body parts a
 * character's look is built from, and the ball game's catch grades.
 */

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Where a photo background comes from: a bundled texture named in Resources, or a picture
	/// picked from the device album.
	/// </summary>
	public enum AssetCategoryType
	{
		Photo_BgTxture,
		Photo_AlbumImage,
	}

	/// <summary>
	/// None is 0 and the four characters follow as 1 to 4, so GameData.CurRoleName can draw a
	/// character with Random.Range(1, 5).
	/// </summary>
	public enum GameCharacterTypes
	{
		None,
		Ada,
		Bella,
		Kelly,
		Regina,
	}

	/// <summary>
	/// None, the value 0, means no message is waiting.
	/// </summary>
	public enum PhoneMsgType
	{
		None,
	}

	public enum RoleMegaTypes
	{
		Head,
		Eyecolor,
		Eyebrow,
		Eyelash,
		Body,
	}

	/// <summary>
	/// The grade of a caught ball in the park ball game, from worst to best, and Miss when the
	/// ball goes past uncaught.
	/// </summary>
	public enum ScoreType
	{
		Bad,
		Good,
		Cool,
		Miss,
	}
}
