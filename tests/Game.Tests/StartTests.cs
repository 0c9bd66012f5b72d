using System.Linq;
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;
using Xunit;

public class StartTests
{
	static GameRecordStateModel Record { get { return GameMainController.Record; } }

	[Fact]
	public void LaunchCountsStartsAndKeepsDefaults()
	{
		GameWorld.Start();
		Host.Run(1f);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception:"));
		Assert.NotNull(GameMainController.Instance);
		Assert.Equal(1, Record.GetInt("GameLuanchTimes"));
		Assert.NotEqual("", Record.GetString("GameItem_Count"));

		GameWorld.Start(keepData: true);
		Assert.Equal(2, Record.GetInt("GameLuanchTimes"));
	}
}
