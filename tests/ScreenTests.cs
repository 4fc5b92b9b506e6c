/*
 * Boots the UI and walks its screens and pages by clicking buttons by name. After each step it
 * compares the live SAUIContentBase names, in order, with the expected screen and page stack.
 * Alongside navigation it checks the sound toggle kept in PlayerPrefs, the picture book, sign-in,
 * the ad wall and the sample GUI commands. It also checks SAUIStackManager's rules for refusing,
 * swapping and going back.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using WeldaNex;
using Xunit;

public class ScreenTests
{
	static string[] Contents() { return Host.Live<SAUIContentBase>().Select(c => c.name).ToArray(); }
	static T Page<T>() where T : Component { return Host.Live<T>().Single(); }
	static UIButton Button(string name) { return Host.Live<UIButton>().Single(b => b.name == name); }

	/// <summary>
	/// Asserts that the button was found, then waits for the page transition, 2 seconds unless told
	/// otherwise.
	/// </summary>
	static void Click(string button, float seconds = 2f)
	{
		Assert.True(Host.Click(button));
		Host.Wait(seconds);
	}

	[Fact]
	public void Top_page_shows_the_high_score_and_switches_the_sound_for_the_next_start()
	{
		World.Reset();
		PlayerPrefs.SetInt("HIGH_SCORE", 7);
		// keepFiles stops the boot from deleting the test folder, and the high score of 7 set
		// above must survive it.
		World.Boot(keepFiles: true);
		Assert.Equal(1, PlayerPrefs.GetInt("SOUND_FLG"));
		Assert.Equal("HIGH SCORE : 7回", Host.Live<UILabel>().Single(l => l.name == "lbl_highScore").text);
		UISprite icon = Host.Live<UISprite>().Single(s => s.name == "icon_sound");
		Assert.Equal("dl_icon_sound_on", icon.spriteName);

		Click("btn_Sound", 0.5f);
		Assert.Equal("dl_icon_sound_off", icon.spriteName);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(0, PlayerPrefs.GetInt("SOUND_FLG"));

		// Booting again with the files kept shows that the choice persists: icon and volume stay
		// off until the button is pressed again.
		World.Boot(keepFiles: true);
		Assert.Equal("dl_icon_sound_off", Host.Live<UISprite>().Single(s => s.name == "icon_sound").spriteName);
		Assert.Equal(0f, AudioListener.volume);
		Click("btn_Sound", 0.5f);
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void Screens_change_through_the_fader_and_pages_stack_and_go_back()
	{
		World.Boot();
		Click("btn_Book");
		Assert.Equal(new[] { "UIScreenTop", "UIPageTop_main", "UIPagePictureBook" }, Contents());
		Click("btn_back");
		Assert.Equal(new[] { "UIScreenTop", "UIPageTop_main" }, Contents());
		Click("btn_Setting");
		Assert.Equal(new[] { "UIScreenTop", "UIPageTop_main", "UIPageOption" }, Contents());
		Click("btn_back");
		Assert.Equal(new[] { "UIScreenTop", "UIPageTop_main" }, Contents());

		World.Boot("RES_ID_UISCREENTITLE");
		Assert.Equal(new[] { "UIScreenTitle", "UIPageTitle_titleMain" }, Contents());
		UIPanel fader = Host.Live<UIPanel>().Single(p => p.name == "Fader");
		// The fader's alpha rises during the change and is back at 0 once the opening screen is
		// shown.
		Assert.True(Host.Click("btStart"));
		Host.Wait(0.2f);
		Assert.True(fader.alpha > 0f);
		Host.Wait(3f);
		Assert.Equal(0f, fader.alpha);
		Assert.Equal(new[] { "UIScreenOpening", "UIPageOpening_Main" }, Contents());
		Click("btStart", 3f);
		Assert.Equal(new[] { "UIScreenMap", "UIPageMap_Main", "UIPageMap_Tutorial" }, Contents());
		Click("btEnd");
		Assert.Equal(new[] { "UIScreenMap", "UIPageMap_Main" }, Contents());
		Click("btStart", 3f);
		Assert.Equal(new[] { "UIScreenTitle", "UIPageTitle_titleMain" }, Contents());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void Picture_book_names_seen_motions_and_blacks_out_the_others()
	{
		World.Reset();
		PlayerPrefs.SetInt("walkMotionFlg", 1);
		World.Boot(keepFiles: true);
		Click("btn_Book");
		TargetIconObj[] icons = Host.Live<TargetIconObj>();
		// There are 11 icons at 11 distinct positions. Only the walk motion, flagged as seen in
		// PlayerPrefs, shows its name and a sprite with red at 1; unseen ones show ????? and red
		// at 0.
		Assert.Equal(11, icons.Length);
		string[] names = icons.Select(i => i.GetComponentInChildren<UILabel>().text).ToArray();
		Assert.Equal(new[] { "?????", "歩く" }, names.Take(2));
		Assert.All(names.Skip(2), n => Assert.Equal("?????", n));
		Assert.Equal("walk", icons[1].GetComponentInChildren<UISprite>().spriteName);
		Assert.Equal(1f, icons[1].GetComponentInChildren<UISprite>().color.r);
		Assert.Equal(0f, icons[0].GetComponentInChildren<UISprite>().color.r);
		Assert.Equal(11, icons.Select(i => i.transform.localPosition).Distinct().Count());
		Assert.Contains("screen view: PagePictureBook", World.Log.ToString());
	}

	[Fact]
	public void Ranking_signs_in_and_shows_the_leaderboard_and_the_ad_wall_opens()
	{
		World.Boot();
		Click("btn_ranking", 0.5f);
		// The ranking button makes PlayGamesPlatform the active social platform and signs the
		// local user in before showing the leaderboard.
		Assert.Same(PlayGamesPlatform.Instance, Social.Active);
		Assert.True(Social.localUser.authenticated);
		Assert.Contains("[Play Games] leaderboard", World.Log.ToString());
		Click("btn_appliPromotion", 0.5f);
		Assert.Contains("[ad wall] shown: iOSAppkey=YOUR_IOS_APP_KEY, onStatusArea=True, orientation=UIInterfaceOrientationPortrait, isClose=True", World.Log.ToString());
	}

	[Fact]
	public void Sample_gui_prompts_and_resets_review_analytics_and_banner_report()
	{
		World.Boot();
		// The popup GUI command uses the same count of three as RatePopUp. The reset command makes
		// the next call prompt again even after RATED.
		for (int i = 0; i < 3; i++) Host.Command("gui ポップアップ出す");
		Assert.Equal(1, MobileNativeRateUs.OpenCount);
		Host.Command("answer RATED");
		Host.Command("gui ポップアップ出す");
		Assert.Equal(0, MobileNativeRateUs.OpenCount);
		Host.Command("gui ポップアップ初期化");
		Host.Command("gui ポップアップ出す");
		Assert.Equal(1, MobileNativeRateUs.OpenCount);

		Click("btn_Setting");
		// Pause and resume are expected to end and then start an analytics session, which the log
		// shows.
		Host.Command("pause");
		Host.Command("resume");
		string log = World.Log.ToString();
		Assert.Contains("screen view: PageTitle", log);
		Assert.Contains("screen view: PageOption", log);
		Assert.Contains("session: end (False)", log);
		Assert.Contains("session: start (True)", log);
		Assert.Contains("+++++OnFailToReceiveBannerAd:FailedAdRequest", log);
	}

	[Fact]
	public void Buttons_work_only_on_the_active_unstacked_page_and_stacked_pages_draw_deeper()
	{
		World.Boot();
		UIButton sound = Button("btn_Sound");
		Assert.True(sound.isEnabled);
		Click("btn_Book");
		Assert.False(sound.isEnabled);
		Assert.True(Button("btn_back").isEnabled);
		// Each stacked page's panel sits 1000 deeper: the top page at 1001, the first stacked page
		// at 2001 and, in the stack test, a second one at 3001.
		Assert.Equal(1001, Page<UIPageTop_main>().GetComponent<UIPanel>().depth);
		Assert.Equal(2001, Page<UIPagePictureBook>().GetComponent<UIPanel>().depth);
		// The click reaches the disabled button but has no effect, so SOUND_FLG stays 1.
		Assert.True(Host.Click("btn_Sound"));
		Assert.Equal(1, PlayerPrefs.GetInt("SOUND_FLG"));
		Click("btn_back");
		Assert.True(sound.isEnabled);
	}

	[Fact]
	public void Stack_manager_refuses_a_change_under_way_and_goes_back_all_or_swaps()
	{
		World.Boot();
		SAUIStackManager stack = Page<UIScreenTop>().CacheStackManager;
		Assert.True(stack.PageOpen("RES_ID_UIPAGEPICTUREBOOK", true));
		// A second PageOpen during the first page's transition returns false. After a second it
		// succeeds, leaving two stacked pages.
		Assert.False(stack.PageOpen("RES_ID_UIPAGEOPTION", true));
		Host.Wait(1f);
		Assert.True(stack.PageOpen("RES_ID_UIPAGEOPTION", true));
		Host.Wait(1f);
		Assert.Equal(2, stack.getStackPageCount);
		Assert.Equal(3001, Page<UIPageOption>().GetComponent<UIPanel>().depth);
		// BackPage(true) removes every stacked page at once and re-enables the top page's buttons.
		stack.BackPage(true);
		Host.Wait(1f);
		Assert.Equal(new[] { "UIScreenTop", "UIPageTop_main" }, Contents());
		Assert.True(Button("btn_Sound").isEnabled);

		// SwapPage replaces the main page instead of stacking on it, so BackPage then has nothing
		// to return to and UIPageOption stays shown.
		stack.SwapPage("RES_ID_UIPAGEOPTION");
		Host.Wait(1f);
		Assert.Equal(new[] { "UIScreenTop", "UIPageOption" }, Contents());
		stack.BackPage();
		Host.Wait(1f);
		Assert.Equal(new[] { "UIScreenTop", "UIPageOption" }, Contents());
		Assert.True(Button("btn_back").isEnabled);
	}
}
