/*
 * An injectable holder for UI category data. GameContext binds it for every context; no game
 * code reads anything from it.
 */

namespace TabTale.Zenmenia
{
	public class TallenorUICategoryData
	{
	}
}
