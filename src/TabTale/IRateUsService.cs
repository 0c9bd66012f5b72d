/*
 * The rate-us service as the context binds it. Callers cast to RateUsService for its members.
 */
namespace TabTale
{
	public interface IRateUsService
	{
	}
}
