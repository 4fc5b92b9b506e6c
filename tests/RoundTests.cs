/*
 * Plays rounds of the main game end to end. StartRound boots the top screen, starts a game, taps
 * past the tutorial and waits for PLAY_GAME, and Hit waits for the player's HitFlg before tapping.
 * The tests then check scoring, misses, level progression, the result page and the camera
 * letterbox. They read live labels, animator flags, rigidbody velocities and which sound clones
 * are playing.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using WeldaNex;
using Xunit;

public class RoundTests
{
	static MainGameManager Manager { get { return Host.Live<MainGameManager>().Single(); } }
	static string Label(string name) { return Host.Live<UILabel>().Single(l => l.name == name).text; }
	/// <summary>
	/// Audio sources are matched by their instantiated name, the prefab name with the "(Clone)"
	/// suffix.
	/// </summary>
	static bool Playing(string name) { return Host.Live<AudioSource>().Any(a => a.name == name + "(Clone)" && a.isPlaying); }

	/// <summary>
	/// Waits in game time, up to 30 seconds by default.
	/// </summary>
	static void WaitFor(Func<bool> condition, float seconds = 30f) { World.RunUntil(condition, seconds); }

	/// <summary>From the top page into the main game, through the tutorial, until the runner may be stopped.</summary>
	static void StartRound(Action onTop = null)
	{
		World.Boot();
		// Runs on the top page before the start button is clicked, for example to sign in through
		// the ranking button.
		if (onTop != null) onTop();
		Host.Click("btn_gameStart");
		WaitFor(() => Host.Live<UILabel>().Any(l => l.name == "lbl_tutorial"));
		Host.Command("tap");
		WaitFor(() => Manager.PlaySequence == PLAY_SEQUENCE.PLAY_GAME);
	}

	static void Hit()
	{
		MainGamePlayer player = Host.Live<MainGamePlayer>().Single();
		// A tap made before HitFlg is set counts as a miss, as the miss test shows.
		WaitFor(() => player.HitFlg);
		Host.Command("tap");
	}

	[Fact]
	public void A_hit_scores_plays_success_and_starts_the_next_round()
	{
		StartRound();
		GameObject first = Host.Live<MainGameGenerator>().Single().CurrentTarget;
		Hit();
		Assert.Equal("SCORE:1回", Label("lbl_score"));
		Assert.True(Host.Live<MainGamePlayer>().Single().GetComponent<Animator>().GetBool("successFlg"));
		Host.Wait(0.3f);
		Assert.True(Playing("SE_SUCCESS"));
		Assert.NotEmpty(Host.Live<MainGameParticle>());
		// Within 3 seconds the round is back at READY, with the old target destroyed, a new one
		// generated and successFlg cleared. The countdown then shows 2.
		WaitFor(() => Manager.PlaySequence == PLAY_SEQUENCE.READY, 3f);
		Assert.True(first == null);
		Assert.NotNull(Host.Live<MainGameGenerator>().Single().CurrentTarget);
		Assert.False(Host.Live<MainGamePlayer>().Single().GetComponent<Animator>().GetBool("successFlg"));
		WaitFor(() => Label("lbl_countDown") == "2", 2f);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void A_miss_stops_the_bgm_plays_a_voice_and_the_runner_dashes_off_and_falls()
	{
		StartRound();
		// Tapping as soon as PLAY_GAME starts, before HitFlg, is a miss. The target dashes off at
		// 5 on x, a scream follows as it falls, and the result page opens.
		Host.Command("tap");
		Assert.True(Host.Live<MainGamePlayer>().Single().GetComponent<Animator>().GetBool("failureFlg"));
		Host.Wait(0.2f);
		Assert.False(Playing("BGM_GAME"));
		Assert.True(Playing("VOICE_SIMA") || Playing("VOICE_YABE") || Playing("VOICE_A"));
		Assert.Equal(5f, Host.Live<MainGameTarget>().Single().rigidbody2D.velocity.x);
		WaitFor(() => Playing("VOICE_SCREAM"), 3f);
		WaitFor(() => Host.Live<MainGameResult>().Any(), 3f);
		Assert.Equal(GAME_SEQUENCE.RESULT, Manager.GameSequence);
		Assert.Empty(Host.Live<MainGameTarget>());
	}

	[Fact]
	public void Without_a_tap_the_runner_falls_and_the_result_opens()
	{
		StartRound();
		WaitFor(() => Host.Live<MainGameResult>().Any());
		Assert.Equal("0回", Label("lbl_resultScore"));
		Assert.Contains("screen view: PageMainGame", World.Log.ToString());
	}

	[Fact]
	public void The_level_follows_the_score_and_new_targets_take_it()
	{
		StartRound();
		MainGameScore score = Host.Live<MainGameScore>().Single();
		string[] expected = { "LEVEL 1", "LEVEL 2", "LEVEL 3", "LEVEL 4", "LEVEL 5", "LEVEL MAX" };
		// Scores of 0, 3, 6, 9, 12 and 20 bring the labels LEVEL 1 through LEVEL 5 and then LEVEL
		// MAX, which is TARGET_LEVEL.LEVEL_6.
		int[] thresholds = { 0, 3, 6, 9, 12, 20 };
		for (int i = 0; i < thresholds.Length; i++)
		{
			while (score.GetScore() < thresholds[i]) score.AddScore();
			Engine.Step();
			Assert.Equal(expected[i], Label("lbl_level"));
		}
		Assert.Equal(TARGET_LEVEL.LEVEL_6, Host.Live<MainGameLevelManager>().Single().NowLevel);
		Hit();
		WaitFor(() => Manager.PlaySequence == PLAY_SEQUENCE.READY, 3f);
		MainGameTarget next = Host.Live<MainGameTarget>().Single();
		// A target created at level 6 dashes at 7.5 on failure, compared with 5 at the start
		// level.
		next.FailureFlg = true;
		Engine.Step();
		Assert.Equal(7.5f, next.rigidbody2D.velocity.x);
	}

	[Fact]
	public void From_level_3_a_special_motion_holds_the_animator_until_the_round_starts()
	{
		World.Boot();
		// The private target prefab is read from MainGameGenerator by reflection, so targets can
		// be created without a running game.
		GameObject prefab = (GameObject)typeof(MainGameGenerator).GetField("target", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.GetValue(Resources.Load<GameObject>("MainGame/MainGameObject").GetComponent<MainGameGenerator>());
		MainGameTarget[] targets = Enumerable.Range(0, 80).Select(i =>
		{
			MainGameTarget t = UnityEngine.Object.Instantiate(prefab).GetComponent<MainGameTarget>();
			// There are 40 targets at level 2 and 40 at level 3. Level 2 has no special flag, so
			// only the second half may stop their animators.
			t.NowTargetLevel = i < 40 ? TARGET_LEVEL.LEVEL_2 : TARGET_LEVEL.LEVEL_3;
			return t;
		}).ToArray();
		Host.Wait(0.5f);
		MainGameTarget[] special = targets.Where(t => t.GetComponent<Animator>().speed == 0).ToArray();
		Assert.NotEmpty(special);
		Assert.All(special, t => Assert.True(Array.IndexOf(targets, t) >= 40 && t.GetComponent<Animator>().GetBool("crawlingFlg")));
		Assert.All(special, t => Assert.Equal(Vector3.zero, t.transform.localPosition));
		// Once StartFlg is set, a held target runs at 3 on x, and failure clears runFlg.
		special[0].StartFlg = true;
		Host.Wait(0.2f);
		Assert.Equal(3f, special[0].rigidbody2D.velocity.x);
		special[0].FailureFlg = true;
		Assert.False(special[0].GetComponent<Animator>().GetBool("runFlg"));
	}

	[Fact]
	public void Result_keeps_and_reports_the_high_score_continue_restarts_back_returns_to_top()
	{
		// The ranking button is clicked on the top page first, so the player is signed in and the
		// score reaches the leaderboard.
		StartRound(() => Host.Click("btn_ranking"));
		Hit();
		WaitFor(() => Manager.PlaySequence == PLAY_SEQUENCE.PLAY_GAME);
		Host.Command("tap");
		WaitFor(() => Host.Live<MainGameResult>().Any(), 5f);
		Host.Wait(0.1f);
		Assert.Equal("1回", Label("lbl_resultScore"));
		Assert.Equal("HIGH SCORE : 1回", Label("lbl_resultHighScore"));
		Assert.Equal(1, PlayerPrefs.GetInt("HIGH_SCORE"));
		Assert.Equal(1, PlayGamesPlatform.Instance.BestScore("YOUR_LEADERBOARD_ID"));
		Assert.True(Playing("BGM_RESULT"));

		Host.Click("btn_appliPromotion");
		Assert.Contains("[ad wall] shown", World.Log.ToString());
		Host.Click("btn_continue");
		Host.Wait(0.1f);
		Assert.Equal("SCORE:0回", Label("lbl_score"));
		Assert.Empty(Host.Live<MainGameResult>());
		Assert.Equal("RES_ID_BGM_GAME", SAAudioManager.GetCurrentBGMResID());
		WaitFor(() => Manager.PlaySequence == PLAY_SEQUENCE.PLAY_GAME, 5f);
		Host.Command("tap");
		WaitFor(() => Host.Live<MainGameResult>().Any(), 5f);
		Host.Wait(0.1f);
		Assert.Equal("HIGH SCORE : 1回", Label("lbl_resultHighScore"));

		Host.Click("btn_back");
		Host.Wait(3f);
		Assert.Equal(new[] { "UIScreenTop", "UIPageTop_main" }, Host.Live<SAUIContentBase>().Select(c => c.name));
		Assert.Empty(Host.Live<MainGameManager>());
		Assert.Equal("HIGH SCORE : 1回", Label("lbl_highScore"));
		Assert.Equal("2", PlayerPrefs.GetString("ReviewLater"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void Camera_letterboxes_to_a_two_by_three_view_and_removes_its_utility()
	{
		World.Reset();
		// Each tuple is width, height, then the expected rect x, y, width and height. At 1080×1920
		// the aspect 0.5625 is narrower than 2:3, so height = 0.5625 / 0.6667 = 0.84375 and y = (1
		// - 0.84375) / 2 = 0.078125. At 1200×1600 the aspect 0.75 is wider, so width = 0.6667 /
		// 0.75 = 0.888889 and x = 0.0555556.
		foreach (var size in new[] { (1080, 1920, 0f, 0.078125f, 1f, 0.84375f), (1200, 1600, 0.0555556f, 0f, 0.888889f, 1f) })
		{
			Screen.SetResolution(size.Item1, size.Item2, true);
			GameObject go = new GameObject("Camera");
			Camera camera = go.AddComponent<Camera>();
			go.AddComponent<MainGameCameraUtility>();
			Engine.Step();
			Assert.Equal(size.Item3, camera.rect.x, 4);
			Assert.Equal(size.Item4, camera.rect.y, 4);
			Assert.Equal(size.Item5, camera.rect.width, 4);
			Assert.Equal(size.Item6, camera.rect.height, 4);
			Assert.Null(go.GetComponent<MainGameCameraUtility>());
		}
	}

	[Fact]
	public void A_runner_past_the_edge_drops_with_a_scream_and_a_failed_one_dashes()
	{
		StartRound();
		MainGameTarget target = Host.Live<MainGameTarget>().Single();
		// At x 5.6 the target is past the edge, so it drops at 5 downwards with dropFlg set and
		// the scream playing.
		target.transform.localPosition = new Vector3(5.6f, 0f, 0f);
		Host.Wait(0.1f);
		Assert.Equal(new Vector2(0f, -5f), target.rigidbody2D.velocity);
		Assert.True(target.GetComponent<Animator>().GetBool("dropFlg"));
		Assert.True(Playing("VOICE_SCREAM"));
		target.FailureFlg = true;
		Assert.False(target.GetComponent<Animator>().GetBool("runFlg"));
	}
}
