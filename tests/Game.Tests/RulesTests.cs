/*
 * Checks game data rules directly on the started game, with no scene loaded. Each test begins with
 * GameWorld.Start. Start(keepData: true) starts the game again over what was stored, so values set
 * before it can be read back after. Item counts, scene stars, store locks and record defaults are
 * read through their singletons.
 */
using TabTale;
using TabTale.Zenmenia;
using Xunit;

// Rules the jobs rest on, reached through the started game without a scene.
public class RulesTests
{
	[Fact]
	public void ItemCountsClampAtZeroAndSurviveARestart()
	{
		GameWorld.Start();
		GameData data = GameData.Instance;
		// Adding −5 leaves Feed_004 at 0 after the restart, and adding 2 brings Feed_008 to 3. An
		// item with no count, such as Feed_999, reads −1.
		data.AddItemCount("Feed_004", -5);
		data.AddItemCount("Feed_008", 2);
		data.AddItemCount("Feed_999", 1);
		Assert.Equal(-1, data.GetItemCount("Feed_999"));

		GameWorld.Start(keepData: true);
		data = GameData.Instance;
		Assert.Equal(0, data.GetItemCount("Feed_004"));
		Assert.Equal(3, data.GetItemCount("Feed_008"));

		// A video releases a counted food by one more, anything else for the session.
		data.AddTempRelease(GameItemID.Feed_004);
		data.AddTempRelease(GameItemID.Homeplay_Phone);
		// The released Feed_004 goes from 0 to 1 and is not marked released, while the phone is
		// marked released.
		Assert.Equal(1, data.GetItemCount("Feed_004"));
		Assert.False(data.IsTempReleased(GameItemID.Feed_004));
		Assert.True(data.IsTempReleased(GameItemID.Homeplay_Phone));
	}

	[Fact]
	public void SceneStarsFallAsTheSceneIsFinishedAgain()
	{
		GameWorld.Start();
		GameData data = GameData.Instance;
		// Dress starts at 17 stars, or 35 for the RV state. Six more finishes drop Dress to 5
		// while Feed stays at 25.
		Assert.Equal(17, data.GetSceneStar(GameSceneID.Dress));
		Assert.Equal(35, data.GetSceneStar(GameSceneID.Dress, SceneStarState.RV));
		Assert.Equal(25, data.GetSceneStar(GameSceneID.Feed));
		for (int i = 0; i < 6; i++)
			SceneCountData.Instance.Add(GameSceneID.Dress);
		Assert.Equal(5, data.GetSceneStar(GameSceneID.Dress));
		Assert.Equal(25, data.GetSceneStar(GameSceneID.Feed));
	}

	[Fact]
	public void SoldScenesAndItemsStayLockedUntilPaid()
	{
		GameWorld.Start();
		StoreData store = StoreData.Instance;
		Assert.True(store.IsSceneLocked(GameSceneID.Spa));
		Assert.True(store.IsSceneLocked(GameSceneID.Clinic));
		Assert.True(store.IsSceneLocked(GameSceneID.Bedroom));
		Assert.False(store.IsSceneLocked(GameSceneID.Feed));
		Assert.False(store.IsItemLocked(GameItemID.Feed_004));
		Assert.True(store.IsItemLocked(GameItemID.Feed_001));

		// Once PaidForTests is set, the same scene and item read as unlocked.
		BillingService.PaidForTests = true;
		Assert.False(store.IsSceneLocked(GameSceneID.Spa));
		Assert.False(store.IsItemLocked(GameItemID.Feed_001));
	}

	[Fact]
	public void RecordsReadEmptyForMissingKeysAndKeepWhatIsSet()
	{
		GameWorld.Start();
		GameRecordStateModel record = GameMainController.Record;
		// Missing keys read as empty string, 0 and false rather than failing.
		Assert.Equal("", record.GetString("no_such_key"));
		Assert.Equal(0, record.GetInt("no_such_key"));
		Assert.False(record.GetBool("no_such_key"));
		record.SetData("a_flag", true);
		record.SetData("a_number", 7);
		// A fresh start reports the first race entry as still to come.
		Assert.True(GameData.Instance.isFirstEnterRaceScene);
		GameData.Instance.isFirstEnterRaceScene = false;
		Assert.False(GameData.Instance.isFirstEnterRaceScene);

		GameWorld.Start(keepData: true);
		Assert.True(GameMainController.Record.GetBool("a_flag"));
		Assert.Equal(7, GameMainController.Record.GetInt("a_number"));
	}
}
