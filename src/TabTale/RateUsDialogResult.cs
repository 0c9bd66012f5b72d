/*
 * The player's answer to the rate-us popup, as passed to RateUsService.DialogResultEvent. Rate and
 * RateUsDialogResult_RateUS are one answer under two names: the popup sends the first, the service
 * checks the second.
 */
namespace TabTale
{
	public enum RateUsDialogResult
	{
		Rate,
		Close,
		RateUsDialogResult_RateUS = Rate
	}
}
