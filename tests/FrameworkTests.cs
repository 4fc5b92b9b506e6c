/*
 * Exercises the game's framework parts through a booted or reset world. AudioTests covers
 * SAAudioManager's players, fades, volumes and player cache, and ResourceTests covers
 * SAResourceManager's asynchronous loads, atlas reference counts and widget filling. UIPartTests
 * covers the fader panel, fader wave, slide scroller and serializable table. Time moves forward
 * only through Host.Wait (in seconds) or Host.Frames, at the stub's fixed 1/60 s per frame, so
 * each wait decides how far a fade or load has run when the next assert checks it.
 */
using System.Linq;
using UnityEngine;
using WeldaNex;
using WeldaNex.Serialize;
using Xunit;

public class AudioTests
{
	/// <summary>
	/// Players returns every live player for an id. Player calls Single, which throws unless
	/// exactly one exists, so each use of Player also asserts that no duplicate player was made.
	/// </summary>
	static SAAudioPlayer[] Players(string resID) { return Host.Live<SAAudioPlayer>().Where(p => p.ResID == resID).ToArray(); }
	static SAAudioPlayer Player(string resID) { return Players(resID).Single(); }
	static float Volume(string resID) { return Player(resID).GetComponent<AudioSource>().volume; }

	[Fact]
	public void Play_and_stop_with_and_without_fade_and_the_bgm_switch()
	{
		World.Boot();
		SAAudioPlayer title = Player("RES_ID_BGM_TITLE");
		// Playing the BGM that is already playing must not create a second player for it.
		SAAudioManager.Play("RES_ID_BGM_TITLE");
		Host.Wait(0.1f);
		Assert.Single(Players("RES_ID_BGM_TITLE"));

		// The fade lasts 1 s. After 0.5 s both tracks are mid-fade, and the new one's volume is
		// near half; the 0.3 to 0.7 range leaves room for frame stepping. After another 0.7 s (1.2
		// s in total) both fades are over.
		SAAudioManager.Play("RES_ID_BGM_GAME", true, 1f);
		Host.Wait(0.5f);
		Assert.Equal("RES_ID_BGM_GAME", SAAudioManager.GetCurrentBGMResID());
		Assert.Equal(AUDIO_STATAS.FADEOUT, title.States);
		Assert.Equal(AUDIO_STATAS.FADEIN, Player("RES_ID_BGM_GAME").States);
		Assert.InRange(Volume("RES_ID_BGM_GAME"), 0.3f, 0.7f);
		Host.Wait(0.7f);
		Assert.Equal(AUDIO_STATAS.STOP, title.States);
		Assert.False(title.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(AUDIO_STATAS.PLAY, Player("RES_ID_BGM_GAME").States);
		Assert.Equal(1f, Volume("RES_ID_BGM_GAME"));

		SAAudioManager.Stop("RES_ID_BGM_GAME", true, 1f);
		Host.Wait(0.5f);
		Assert.Equal(AUDIO_STATAS.FADEOUT, Player("RES_ID_BGM_GAME").States);
		Host.Wait(0.7f);
		Assert.Equal(AUDIO_STATAS.STOP, Player("RES_ID_BGM_GAME").States);
		// Once the faded-out track stops, the current BGM id becomes empty.
		Assert.Equal(string.Empty, SAAudioManager.GetCurrentBGMResID());

		SAAudioManager.Play("RES_ID_BGM_TITLE");
		Host.Wait(0.1f);
		// Assert.Same shows that replaying the title reuses the player that was stopped, instead
		// of loading a new one.
		Assert.Same(title, Player("RES_ID_BGM_TITLE"));
		Assert.Equal(AUDIO_STATAS.PLAY, title.States);
		SAAudioManager.Stop("RES_ID_BGM_TITLE");
		Host.Wait(0.05f);
		Assert.Equal(AUDIO_STATAS.STOP, title.States);

		SAAudioManager.Play("RES_ID_BGM_GAME");
		Host.Wait(0.1f);
		SAAudioManager.Stop("RES_ID_BGM_GAME", true, 1f);
		Host.Wait(0.5f);
		// This replays the track while it is still fading out, 0.5 s into a 1 s fade. Contains
		// allows more than one player for the id, but after 1 s one of them must be playing.
		SAAudioManager.Play("RES_ID_BGM_GAME");
		Host.Wait(1f);
		Assert.Equal("RES_ID_BGM_GAME", SAAudioManager.GetCurrentBGMResID());
		Assert.Contains(Players("RES_ID_BGM_GAME"), p => p.States == AUDIO_STATAS.PLAY);
	}

	[Fact]
	public void An_ended_clip_stops_its_player_which_the_next_play_reuses()
	{
		World.Boot();
		SAAudioManager.Play("RES_ID_SE_SUCCESS");
		Host.Wait(0.1f);
		SAAudioPlayer se = Player("RES_ID_SE_SUCCESS");
		Assert.Equal(AUDIO_STATAS.PLAY, se.States);
		// The clip ends within the 0.6 s waited so far, and the player stops on its own without
		// any Stop call.
		Host.Wait(0.5f);
		Assert.Equal(AUDIO_STATAS.STOP, se.States);
		SAAudioManager.Play("RES_ID_SE_SUCCESS");
		// There are two plays of the same SE in one frame, but only one stopped player to reuse.
		// The test expects one play to reuse the old player and the other to add a new one, giving
		// two players.
		SAAudioManager.Play("RES_ID_SE_SUCCESS");
		Host.Wait(0.1f);
		Assert.Equal(2, Players("RES_ID_SE_SUCCESS").Length);
		Assert.Contains(se, Players("RES_ID_SE_SUCCESS"));
	}

	[Fact]
	public void Type_volume_ducking_and_mute_change_what_the_sources_get()
	{
		World.Boot();
		SAAudioManager.Play("RES_ID_SE_SUCCESS");
		Host.Wait(0.05f);
		SAAudioManager.SetVolumeAtType(AUDIO_TYPE.SE, 0.5f);
		// The SE type volume reaches the SE source at once, while the BGM of another type stays at
		// 1.
		Assert.Equal(0.5f, Volume("RES_ID_SE_SUCCESS"));
		Assert.Equal(1f, Volume("RES_ID_BGM_TITLE"));
		SAAudioManager.DuckingOn(AUDIO_TYPE.BGM);
		Host.Wait(1f);
		// Ducking lowers the BGM to 0.2 over time, so the test waits 1 s and compares to 3 decimal
		// places.
		Assert.Equal(0.2f, Volume("RES_ID_BGM_TITLE"), 3);
		SAAudioManager.DuckingOff(AUDIO_TYPE.BGM);
		Host.Wait(1f);
		Assert.Equal(1f, Volume("RES_ID_BGM_TITLE"), 3);
		SAAudioManager.MuteOn();
		// Mute works through the global AudioListener.volume, not through each source.
		Assert.Equal(0f, AudioListener.volume);
		SAAudioManager.MuteOff();
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void Stop_all_by_type_or_all_and_release_cache_keeps_only_playing_players()
	{
		World.Boot();
		SAAudioManager.Play("RES_ID_SE_SUCCESS");
		SAAudioManager.Play("RES_ID_VOICE_A");
		Host.Wait(0.05f);
		SAAudioManager.StopAllAtType(AUDIO_TYPE.SE);
		Host.Wait(0.05f);
		Assert.Equal(AUDIO_STATAS.STOP, Player("RES_ID_SE_SUCCESS").States);
		Assert.Equal(AUDIO_STATAS.PLAY, Player("RES_ID_VOICE_A").States);
		Assert.Equal(AUDIO_STATAS.PLAY, Player("RES_ID_BGM_TITLE").States);

		// ReleaseCache is expected to drop the stopped SE player but keep the BGM player that is
		// still playing.
		SAAudioManager.ReleaseCache();
		Host.Wait(0.05f);
		Assert.Empty(Players("RES_ID_SE_SUCCESS"));
		Assert.Single(Players("RES_ID_BGM_TITLE"));
		// The log is cleared so that the Contains below only sees output from this play, which has
		// to load the SE resource again.
		World.Log.GetStringBuilder().Clear();
		SAAudioManager.Play("RES_ID_SE_SUCCESS");
		Host.Wait(0.05f);
		Assert.Contains("load resource object -> SE_SUCCESS", World.Log.ToString());

		SAAudioManager.StopAll();
		Host.Wait(0.05f);
		Assert.All(Host.Live<SAAudioPlayer>(), p => Assert.Equal(AUDIO_STATAS.STOP, p.States));
	}

	[Fact]
	public void Registration_is_idempotent_and_a_destroyed_player_unregisters()
	{
		World.Boot();
		SAAudioPlayer title = Player("RES_ID_BGM_TITLE");
		// Registering the same player twice must return the same object.
		Assert.Same(SAAudioManager.Registration(title.ResID, title), SAAudioManager.Registration(title.ResID, title));
		SAAudioManager.Stop("RES_ID_BGM_TITLE");
		// The player is stopped and its object destroyed. The next Play must create a new player
		// instead of reaching the destroyed one, and no exception may be raised.
		Object.Destroy(title.gameObject);
		Host.Wait(0.05f);
		SAAudioManager.Play("RES_ID_BGM_TITLE");
		Host.Wait(0.05f);
		Assert.NotSame(title, Player("RES_ID_BGM_TITLE"));
		Assert.Empty(Engine.Exceptions);
	}
}

public class ResourceTests
{
	static object Load(string resID, System.Type type)
	{
		// The "none" sentinel tells a callback that never ran apart from one that passed null.
		object result = "none";
		SAResourceManager.GetObject(resID, type, (id, o) => result = o);
		Host.Wait(0.05f);
		return result;
	}

	[Fact]
	public void Get_object_loads_prefabs_and_sheet_sprites_and_gives_null_for_an_unknown_id()
	{
		World.Boot();
		object page = null;
		SAResourceManager.GetObject("RES_ID_UIPAGEOPTION", typeof(GameObject), (id, o) => page = o);
		// The load result only arrives in a later frame, so page is still null straight after the
		// call and is set after one frame.
		Assert.Null(page);
		Host.Frames(1);
		Assert.Same(Resources.Load("UI/Page/UIPageOption"), page);
		Sprite walk = (Sprite)Load("RES_ID_ICON_WALK", typeof(Sprite));
		Assert.Equal("walk", walk.name);
		// A sprite is registered under a new path and the row is pointed at it, to check that a
		// changed PATH is followed on the next load.
		Resources.Register("Sprite/Walk", new Sprite("walk"));
		SADataParser_ResourceID.Instance.UpdateCell("RES_ID_ICON_WALK", "PATH", "Sprite/Walk");
		Assert.Equal("walk", ((Sprite)Load("RES_ID_ICON_WALK", typeof(Sprite))).name);
		Assert.Null(Load("RES_ID_NOTHING", typeof(GameObject)));
		// An unknown id gives null to the callback and logs an error through Debug.LogError.
		Assert.Contains("Error: ResourceIDテーブルに存在しないIDです", World.Log.ToString());
	}

	[Fact]
	public void Atlas_cache_counts_references_and_drops_the_atlas_at_zero()
	{
		World.Boot();
		SAResourceManager.SetAtlasResourcesCache("UIAtlas");
		// Two Set calls give a reference count of 2. The first release leaves 1, so the next load
		// still reports using the cache; the second release drops it to 0, and then the log shows
		// no cache lines.
		SAResourceManager.SetAtlasResourcesCache("UIAtlas");
		Load("RES_ID_UI_BT_BG_BLUE", typeof(GameObject));
		Assert.Contains("set cache resource UIAtlas", World.Log.ToString());
		SAResourceManager.ReleaseAtlasResourcesCache("UIAtlas");
		Load("RES_ID_UI_BT_BACK", typeof(GameObject));
		Assert.Contains("load cache resource UIAtlas", World.Log.ToString());
		SAResourceManager.ReleaseAtlasResourcesCache("UIAtlas");
		World.Log.GetStringBuilder().Clear();
		Load("RES_ID_UI_BT_BACK", typeof(GameObject));
		Assert.DoesNotContain("cache resource", World.Log.ToString());
	}

	[Fact]
	public void Set_texture_and_set_atlas_fill_the_widgets()
	{
		World.Boot();
		GameObject go = new GameObject("widgets");
		UITexture texture = go.AddComponent<UITexture>();
		UISprite sprite = go.AddComponent<UISprite>();
		// The widgets start disabled so the asserts can show that SetTexture and SetAtlas, called
		// with true, enable them once they are filled.
		texture.enabled = false;
		sprite.enabled = false;
		string done = null;
		SAResourceManager.SetTexture("RES_ID_TEXTURE_TITLE", typeof(Texture), (id, o) => done = id, texture, true);
		SAResourceManager.SetAtlas("RES_ID_UI_BT_BACK", typeof(GameObject), null, sprite, true);
		Host.Wait(0.05f);
		Assert.Equal("RES_ID_TEXTURE_TITLE", done);
		Assert.Equal("title", texture.mainTexture.name);
		// The texture's width is taken from the loaded texture, which the test expects to be 640
		// pixels wide.
		Assert.Equal(640, texture.width);
		Assert.True(texture.enabled);
		Assert.Same(((GameObject)Resources.Load("UI/Atlas/UIAtlas")).GetComponent<UIAtlas>(), sprite.atlas);
		Assert.Equal("ui_bt_back", sprite.spriteName);
		Assert.True(sprite.enabled);
	}

	[Fact]
	public void Atlas_loader_fills_its_sprite_on_awake_and_the_page_waits_for_it()
	{
		World.Boot();
		// Clicking btn_Setting opens the option page, whose SAUIAtlasLoader fills its UISprite.
		// Clicking btn_back then closes the page within 2 s.
		Host.Click("btn_Setting");
		Host.Wait(2f);
		SAUIAtlasLoader loader = Host.Live<SAUIAtlasLoader>().Single();
		Assert.True(loader.GetComponent<SALoadAsyncComponent>().IsLoaded);
		Assert.Equal("ui_bt_bg_blue", loader.GetComponent<UISprite>().spriteName);
		Host.Click("btn_back");
		Host.Wait(2f);
		Assert.Empty(Host.Live<UIPageOption>());

		((GameObject)Resources.Load("UI/Page/UIPageOption")).GetComponentInChildren<SAUIAtlasLoader>().resourceID = "RES_ID_NOTHING";
		Host.Click("btn_Setting");
		Host.Wait(2f);
		Assert.False(Host.Live<SAUIAtlasLoader>().Single().GetComponent<SALoadAsyncComponent>().IsLoaded);
		Host.Click("btn_back");
		Host.Wait(2f);
		Assert.Single(Host.Live<UIPageOption>());
	}
}

public class UIPartTests
{
	[Fact]
	public void Fader_panel_fills_and_clears_and_turns_its_collider_off()
	{
		World.Reset();
		GameObject go = new GameObject("Fader");
		UIPanel panel = go.AddComponent<UIPanel>();
		panel.alpha = 0f;
		Collider collider = go.AddComponent<Collider>();
		SAUIFaderPanel fader = go.AddComponent<SAUIFaderPanel>();
		Host.Frames(1);
		Assert.False(fader.isIdle());
		// Alpha starts at 0 and rises by 0.08 in one frame. After 13 frames it would reach 1.04,
		// and the test expects it to be held at 1.
		Assert.Equal(0.08f, panel.alpha, 3);
		Host.Frames(12);
		Assert.True(fader.isIdle());
		Assert.Equal(1f, panel.alpha);
		fader.setFaderModeFill(false);
		Host.Frames(5);
		Assert.False(fader.isIdle());
		// Five frames into clearing, the fade is still running and the collider is still on. It is
		// expected to be off only once alpha reaches 0, 15 frames in.
		Assert.True(collider.enabled);
		Host.Frames(10);
		Assert.True(fader.isIdle());
		Assert.Equal(0f, panel.alpha);
		Assert.False(collider.enabled);
	}

	[Fact]
	public void Fader_wave_sets_bShow_and_goes_idle_when_the_animation_event_arrives()
	{
		World.Reset();
		GameObject go = new GameObject("Wave");
		Animator animator = go.AddComponent<Animator>();
		// The Animation stub queues the events whose parameter matches when it is set and calls
		// the method after 0.5 s at speed 1. The wave is expected to stay busy at 0.2 s and to be
		// idle by 0.6 s. The test keys the clearing event to "!bShow".
		animator.events.Add(new Animator.ClipEvent { parameter = "bShow", seconds = 0.5f, method = "setFaderCompleteByAnimator" });
		animator.events.Add(new Animator.ClipEvent { parameter = "!bShow", seconds = 0.5f, method = "setFaderCompleteByAnimator" });
		SAUIFaderWave wave = go.AddComponent<SAUIFaderWave>();
		wave.setFaderModeFill(true);
		Host.Wait(0.2f);
		Assert.True(animator.GetBool("bShow"));
		Assert.False(wave.isIdle());
		Host.Wait(0.4f);
		Assert.True(wave.isIdle());
		wave.setFaderModeFill(false);
		Host.Wait(0.2f);
		Assert.False(animator.GetBool("bShow"));
		Assert.False(wave.isIdle());
		Host.Wait(0.4f);
		Assert.True(wave.isIdle());
	}

	[Fact]
	public void Slide_scroller_drags_within_its_pages_settles_on_the_dropped_page_and_reports_clicks()
	{
		World.Reset();
		GameObject go = new GameObject("Scroller");
		SAUISlideScroller scroller = go.AddComponent<SAUISlideScroller>();
		scroller._scrollTarget = new GameObject("Pages").transform;
		scroller._maxPage = 3;
		int clicks = 0;
		scroller.touchedCallBack = () => clicks++;

		Input.mousePosition = new Vector3(500, 0, 0);
		go.SendMessage("OnPress", true);
		Input.mousePosition = new Vector3(100, 0, 0);
		go.SendMessage("OnDrag");
		// Pressing at x 500 and dragging to x 100 moves the target by the 400-pixel difference, to
		// -400.
		Assert.Equal(-400f, scroller._scrollTarget.localPosition.x);
		go.SendMessage("OnPress", false);
		// On release the scroller picks page 1, and over 2 s the target settles at -640, one page
		// width of 640 per page.
		Assert.Equal(1, scroller._nowPage);
		Host.Wait(2f);
		Assert.Equal(-640f, scroller._scrollTarget.localPosition.x, 1);

		go.SendMessage("OnPress", true);
		Input.mousePosition = new Vector3(-3000, 0, 0);
		go.SendMessage("OnDrag");
		// The press starts at x 100, which is still the mouse position, and the drag goes to x
		// -3000. That would move the target from -640 to -3740, but it is held at -1280, which is
		// page 2, the last of 3 pages.
		Assert.Equal(-1280f, scroller._scrollTarget.localPosition.x);
		go.SendMessage("OnPress", false);
		Assert.Equal(2, scroller._nowPage);
		// A click right after the drag is still reported through touchedCallBack.
		go.SendMessage("OnClick");
		Assert.Equal(1, clicks);
	}

	class Pair : KeyAndValue<string, int> { }
	class Table : TableBase<string, int, Pair>
	{
		/// <summary>
		/// The table's backing list is filled directly, and Count exposes it so the test can see
		/// when Apply and Reset change it.
		/// </summary>
		public Table(params Pair[] pairs) { list.AddRange(pairs); }
		public int Count { get { return list.Count; } }
	}

	[Fact]
	public void Serializable_table_reads_sets_resets_and_applies()
	{
		Table table = new Table(new Pair { Key = "a", Value = 1 });
		Assert.Equal(1, table.GetValue("a"));
		// A missing key reads as 0, the default for int.
		Assert.Equal(0, table.GetValue("b"));
		table.SetValue("a", 2);
		table.SetValue("b", 3);
		// SetValue does not change the list yet: it still holds only "a" until Apply adds "b" and
		// sets its value.
		Assert.Equal(1, table.Count);
		table.Apply();
		Assert.Equal(2, table.Count);
		Assert.Equal(3, table.GetValue("b"));
		table.Reset();
		// Reset empties the list, so every key, including "a", then reads as 0.
		Assert.Equal(0, table.Count);
		Assert.Equal(0, table.GetValue("a"));
	}
}
