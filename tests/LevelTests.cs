/*
 * Checks the per-level action tables of TargetLevelData: which levels carry the special flag, how
 * a draw value walks the cumulative weights to an action, and the DASH fallback.
 */
using Xunit;

public class LevelTests
{
	[Fact]
	public void Level_tables_walk_cumulative_weights_and_flag_special_levels()
	{
		Assert.False(new TargetLevelData(TARGET_LEVEL.LEVEL_1).getSpecialFlg());
		Assert.False(new TargetLevelData(TARGET_LEVEL.LEVEL_2).getSpecialFlg());
		Assert.True(new TargetLevelData(TARGET_LEVEL.LEVEL_3).getSpecialFlg());
		Assert.True(new TargetLevelData(TARGET_LEVEL.LEVEL_6).getSpecialFlg());

		// On level 2, draws 0 to 34 give DASH and 35 to 94 give WALK. DASH therefore holds 35 and
		// WALK 60 of the weight before STOP begins at 95.
		TargetLevelData level2 = new TargetLevelData(TARGET_LEVEL.LEVEL_2);
		Assert.Equal(TARGET_ACTION.DASH, level2.getNormalActionLottery(34));
		Assert.Equal(TARGET_ACTION.WALK, level2.getNormalActionLottery(35));
		Assert.Equal(TARGET_ACTION.WALK, level2.getNormalActionLottery(94));
		Assert.Equal(TARGET_ACTION.STOP, level2.getNormalActionLottery(95));

		TargetLevelData level5 = new TargetLevelData(TARGET_LEVEL.LEVEL_5);
		Assert.Equal(TARGET_ACTION.CARVING_ALONG, level5.getSpecialActionLottery(29));
		Assert.Equal(TARGET_ACTION.BRIDGE, level5.getSpecialActionLottery(30));
		Assert.Equal(TARGET_ACTION.HANDSPRING, level5.getSpecialActionLottery(84));
		Assert.Equal(TARGET_ACTION.ROCKET, level5.getSpecialActionLottery(99));
	}

	[Fact]
	public void Lotteries_fall_back_to_dash_past_the_total_or_on_an_empty_table()
	{
		// A draw of 100 runs past level 2's total, and level 1 has no special entries, so both
		// calls return DASH.
		Assert.Equal(TARGET_ACTION.DASH, new TargetLevelData(TARGET_LEVEL.LEVEL_2).getNormalActionLottery(100));
		Assert.Equal(TARGET_ACTION.DASH, new TargetLevelData(TARGET_LEVEL.LEVEL_1).getSpecialActionLottery(0));
	}
}
