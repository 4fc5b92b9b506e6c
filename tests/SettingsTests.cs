/*
 * Checks that the SAGameSettings asset loads both in play mode and outside it, giving the same
 * local URLs each time. It also checks that SAFolderManager maps folder kinds between asset,
 * Resources and file-system paths.
 */
using UnityEngine;
using WeldaNex;
using Xunit;

public class SettingsTests
{
	[Fact]
	public void Settings_asset_loads_through_resources_and_by_asset_path()
	{
		World.Reset();
		foreach (bool playing in new[] { true, false })
		{
			// The cached instance is cleared and unused assets are unloaded, so each pass loads
			// the asset anew.
			World.SetStatic(typeof(SAGameSettings), "instance", null);
			Resources.UnloadUnusedAssets();
			Application.isPlaying = playing;
			Assert.True(SAGameSettings.IsCompleteSetup);
			Assert.Equal("http://127.0.0.1:8780/api/", SAGameSettings.Instance.GetCurrentApiBaseURL());
			Assert.Equal("http://127.0.0.1:8780/db/", SAGameSettings.Instance.GetCurrentDBURL());
			Assert.Equal("http://127.0.0.1:8780/bundle", SAGameSettings.Instance.GetCurrentAssetBundleURL());
			Assert.Equal("http://127.0.0.1:8780/api/app_info", SACommonAPIManager.CreateApiUrl(SAGameSettings.Instance.apiList[COMMON_API_KIND.GET_APP_INFO]));
		}
		Assert.Equal("Settings/SAGameSettings", SAGameSettings.ResourcePath);
		Assert.Equal("Assets/_ApplicationRoot/Resources/Settings/SAGameSettings.asset", SAGameSettings.AssetsPath);
	}

	[Fact]
	public void Folder_manager_converts_between_assets_resources_and_io_paths()
	{
		World.Reset();
		Assert.Equal("Settings", SAFolderManager.GetResFolderPath(DIRECTORY_ENUM.SETTINGS));
		// APP_RESOURCES gives an empty path. PLUGINS, although it has an Assets path, has no
		// Resources path and gives null.
		Assert.Equal("", SAFolderManager.GetResFolderPath(DIRECTORY_ENUM.APP_RESOURCES));
		Assert.Null(SAFolderManager.GetResFolderPath(DIRECTORY_ENUM.PLUGINS));
		Assert.Equal("Assets/Plugins", SAFolderManager.GetAssetsFolderPath(DIRECTORY_ENUM.PLUGINS));
		Assert.Equal(Application.dataPath + "/Plugins", SAFolderManager.GetIOPath(DIRECTORY_ENUM.PLUGINS));
		Assert.Equal("Assets/Plugins", SAFolderManager.IOPathToAssetsPath(Application.dataPath + "/Plugins"));
		// Three kinds of path convert to null: paths outside Application.dataPath, paths without
		// the Assets prefix, and Resources paths that already start with Assets.
		Assert.Null(SAFolderManager.IOPathToAssetsPath("/elsewhere/Plugins"));
		Assert.Null(SAFolderManager.AssetsPathToIOPath("Plugins"));
		Assert.Equal("Assets/Resources/Settings/X", SAFolderManager.ResourcesPathToAssetsPath("Settings/X"));
		Assert.Null(SAFolderManager.ResourcesPathToAssetsPath("Assets/Resources/X"));
		string folder = World.Folder + "/made";
		SAFolderManager.CreateFolderSafety(folder);
		Assert.True(System.IO.Directory.Exists(folder));
	}
}
