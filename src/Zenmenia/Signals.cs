/*
 * The Zenmenia.Signals namespace, which the clinic tools import; the signals they use are declared
 * elsewhere, so it holds only this marker.
 */
namespace Zenmenia.Signals
{
	static class SignalsNamespace
	{
	}
}
