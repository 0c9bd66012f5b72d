/*
 * The player's answer to the rate-us popup, as passed to RateUsService.DialogResultEvent.
 */
namespace TabTale
{
	public enum RateUsDialogResult
	{
		Rate,
		Close,
		RateUsDialogResult_RateUS
	}
}
