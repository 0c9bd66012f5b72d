/*
 * The GameDataExtension namespace, which the party scripts import; they use nothing from it, so it
 * holds only this marker.
 */
namespace GameDataExtension
{
	static class GameDataExtensionNamespace
	{
	}
}
