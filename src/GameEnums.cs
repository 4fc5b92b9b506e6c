/// <summary>
/// Enums name backgrounds, camera starts, game and play sequence steps, player motions, target
/// actions and target levels; members take default values counting up from zero.
/// </summary>
public enum BG_TYPE
{
	CLIFF_EVENING,
	CLIFF_NIGHT,
	AIRPLAIN,
	BUILDING,
}

public enum CAMERA_TYPE
{
	START1,
	START2,
	START3,
	START4,
}

public enum GAME_SEQUENCE
{
	READY,
	PLAY,
	PLAY_WAIT,
	STOP,
	RESULT,
	END,
	END_WAIT,
}

public enum PLAYER_MOTION
{
	SUCCESS,
	FAILURE,
	STANDBY,
}

public enum PLAY_SEQUENCE
{
	FADE_IN,
	FADE_OUT,
	CAMERA_WORK,
	READY,
	PLAY_GAME,
	WAIT,
}

public enum TARGET_ACTION
{
	DASH,
	WALK,
	STOP,
	DROP,
	BACK,
	TUMBLE,
	STUMBLE,
	ROCKET,
	BRIDGE,
	HANDSPRING,
	CARVING_ALONG,
}

public enum TARGET_LEVEL
{
	LEVEL_1,
	LEVEL_2,
	LEVEL_3,
	LEVEL_4,
	LEVEL_5,
	LEVEL_6,
}
