/*
 * Boots the whole game once through World.Boot and checks the state right after it: the database
 * files are copied into the persistent and cache folders, the top screen and its page are live in
 * that order, the title BGM is playing, the banner has a callback, the fader is fully clear, and
 * Engine has recorded no exceptions.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using WeldaNex;
using Xunit;

public class BootTests
{
	[Fact]
	public void Boot_copies_and_opens_the_databases_and_shows_the_top_screen_with_its_page_and_bgm()
	{
		World.Boot();
		Assert.True(SADataManager.IsInit);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "userdata")));
		Assert.True(File.Exists(Path.Combine(Application.temporaryCachePath, "resource_id")));
		Assert.Equal(new[] { "UIScreenTop", "UIPageTop_main" }, Host.Live<SAUIContentBase>().Select(c => c.name));
		Assert.Equal("RES_ID_BGM_TITLE", SAAudioManager.GetCurrentBGMResID());
		Assert.True(SAAudioManager.GetCurrentBGMPlayer().GetComponent<AudioSource>().isPlaying);
		Assert.NotNull(Host.Live<NendAdBanner>().Single().Callback);
		Assert.Equal(0f, Host.Live<UIPanel>().Single(p => p.name == "Fader").alpha);
		Assert.Empty(Engine.Exceptions);
	}
}
