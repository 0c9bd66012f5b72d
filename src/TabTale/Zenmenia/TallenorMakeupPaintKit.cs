/*
 * An injectable holder for the makeup paint kit. GameContext binds it for every context; no game
 * code reads anything from it.
 */

namespace TabTale.Zenmenia
{
	public class TallenorMakeupPaintKit
	{
	}
}
