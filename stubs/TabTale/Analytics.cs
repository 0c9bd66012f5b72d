// Stand-in for the publisher SDK's analytics service: bound for the game, nothing is sent anywhere.
namespace TabTale.Analytics
{
	public interface IAnalyticsService
	{
	}

	public class AnalyticsService : IAnalyticsService
	{
	}
}
