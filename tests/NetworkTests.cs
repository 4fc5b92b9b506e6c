/*
 * Drives the game's HTTP layer against a local FileServer on port 8780, the port in the settings
 * asset's URLs, which serves a per-run copy of the stub www folder. The constructor boots a fresh
 * world and starts the server, and Dispose stops it and puts back the shared settings the tests
 * change. Coroutines run on SASystemManager in real time until their callback fires. The server's
 * request log is then checked for method, path and body.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using StubServer;
using UnityEngine;
using WeldaNex;
using Xunit;

/// <summary>Runs against the server stand-in on the settings asset's port, serving a copy of its folder.</summary>
public class NetworkTests : IDisposable
{
	/// <summary>
	/// Tests write into this copy, for example api/empty, so the stub folder itself stays
	/// untouched.
	/// </summary>
	readonly string _www;
	FileServer _server;

	public NetworkTests()
	{
		// Boot must come first because it clears World.Folder. The copy then lands in an empty
		// www, where File.Copy, which does not overwrite, cannot meet an existing file.
		World.Boot();
		_www = Path.Combine(World.Folder, "www");
		CopyFolder(Path.Combine(Application.dataPath, "../stubs/Server/www"), _www);
		_server = new FileServer(_www, 8780);
	}

	public void Dispose()
	{
		if (_server != null) _server.Dispose();
		// SAGameSettings.Instance outlives a test, so the fields that the bundle and empty-body
		// tests alter are restored here.
		SAGameSettings.Instance.enableAssetBundle = false;
		SAGameSettings.Instance.maxBundleOpenCount = 5;
		SAGameSettings.Instance.apiList[COMMON_API_KIND.GET_APP_INFO] = "app_info";
	}

	static void CopyFolder(string from, string to)
	{
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			string target = Path.Combine(to, Path.GetRelativePath(from, file));
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(file, target);
		}
	}

	void StopServer() { _server.Dispose(); _server = null; }

	/// <summary>Runs frames in real time until the condition holds.</summary>
	static void RunUntil(Func<bool> condition, float seconds = 5f) { World.RunUntil(condition, seconds, true); }

	[Fact]
	public void App_information_posts_the_login_fields_and_stores_a_new_token()
	{
		SAApiAppInfo info = null;
		bool? error = null;
		SASystemManager.Instance.StartCoroutine(SACommonAPIManager.GetAppInformation((i, e) => { info = i; error = e; }));
		RunUntil(() => error.HasValue);
		Assert.False(error.Value);
		Assert.Equal(1, info._id);
		Assert.Equal(0, info._dbVersion);
		Assert.Equal("http://127.0.0.1:8780/", info._baseURL);
		// Exactly one request reaches the server. Its body carries only the token, uid and pass
		// fields, and afterwards the token from the reply replaces token0.
		FileServer.Request request = _server.Requests.Single();
		Assert.Equal("POST", request.Method);
		Assert.Equal("/api/app_info", request.Path);
		Assert.Equal("token=token0&uid=player&pass=password", request.Body);
		Assert.Equal("token-from-server", SACommonAPIManager.GetRequestToken());
	}

	[Fact]
	public void App_information_fails_with_the_server_down_or_an_empty_body()
	{
		File.WriteAllText(Path.Combine(_www, "api/empty"), string.Empty);
		SAGameSettings.Instance.apiList[COMMON_API_KIND.GET_APP_INFO] = "empty";
		// Runs once with the server returning an empty body and once with it stopped. Info starts
		// as a parsed object, so a null after the callback shows that the failure cleared it.
		foreach (bool down in new[] { false, true })
		{
			if (down) StopServer();
			SAApiAppInfo info = new SAApiAppInfo("{\"id\":\"0\",\"appver\":\"0\",\"db_version\":\"0\",\"detail\":\"\",\"appdb\":\"0\",\"langdb\":\"0\",\"verdb\":\"0\",\"resourcedb\":\"0\"}");
			bool? error = null;
			SASystemManager.Instance.StartCoroutine(SACommonAPIManager.GetAppInformation((i, e) => { info = i; error = e; }));
			RunUntil(() => error.HasValue);
			Assert.True(error.Value);
			Assert.Null(info);
		}
		Assert.Equal("token0", SACommonAPIManager.GetRequestToken());
	}

	[Fact]
	public void Transfers_report_http_errors_to_the_shared_callbacks()
	{
		string download = null, form = null;
		SAWWWManager.downloadErrorCallBack = (www, message) => download = message;
		SAWWWManager.formErrorCallBack = (f, www, message) => form = message;
		WWW get = SAWWWManager.Download("http://127.0.0.1:8780/missing");
		// A plain dictionary also works as a form. Its fields come first in the body, followed by
		// token, uid and pass.
		WWW post = SAWWWManager.PostForm("http://127.0.0.1:8780/missing", new System.Collections.Generic.Dictionary<string, string> { { "a", "1" } });
		RunUntil(() => download != null && form != null, 3f);
		Assert.Equal("error : 404 Not Found", download);
		Assert.Equal("error : 404 Not Found", form);
		Assert.Equal("a=1&token=token0&uid=player&pass=password", _server.Requests.Single(r => r.Method == "POST").Body);
		Assert.Equal(string.Empty, get.text);
	}

	[Fact]
	public void Transfers_time_out_after_the_limit_without_progress()
	{
		// This listener accepts connections but never answers, on a free port the system picks, so
		// only the timeout can end the transfers.
		TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/";
		string own = null, shared = null, ownForm = null, sharedForm = null;
		SAWWWManager.downloadErrorCallBack = (www, message) => shared = message;
		SAWWWManager.formErrorCallBack = (f, www, message) => sharedForm = message;
		SAWWWManager.Download(url, (www, message) => own = message);
		SAWWWManager.PostForm(url, new WWWForm(), (f, www, message) => ownForm = message);
		// One second short of wwwTimeOutLimit nothing has fired. Two seconds later the per-call
		// and the shared callbacks have each received "timeout", for both the GET and the form.
		Host.Wait(SAGameSettings.Instance.wwwTimeOutLimit - 1f);
		Assert.Null(own);
		Host.Wait(2f);
		Assert.Equal("timeout", own);
		Assert.Equal("timeout", shared);
		Assert.Equal("timeout", ownForm);
		Assert.Equal("timeout", sharedForm);
		silent.Stop();
	}

	[Fact]
	public void A_downloaded_database_replaces_the_local_one_and_a_failed_one_leaves_it()
	{
		string local = SADataManager.GetDBFilePath(SADataManager.DB_KIND.RESOURCE_ID);
		// The databases are closed before the file is read. Its bytes are the baseline that a
		// failed download must leave unchanged.
		SADataManager.CloseDB();
		byte[] before = File.ReadAllBytes(local);
		StopServer();
		SASystemManager.Instance.StartCoroutine(SADataManager.DownloadAndSaveDB(SADataManager.DB_KIND.RESOURCE_ID));
		RunUntil(() => World.Log.ToString().Contains("Download Faild DB.RESOURCE_ID"));
		Assert.Equal(before, File.ReadAllBytes(local));

		_server = new FileServer(_www, 8780);
		SASystemManager.Instance.StartCoroutine(SADataManager.DownloadAndSaveDB(SADataManager.DB_KIND.RESOURCE_ID));
		RunUntil(() => World.Log.ToString().Contains("save : RESOURCE_ID"));
		Assert.Equal(File.ReadAllBytes(Path.Combine(_www, "db/resource_id")), File.ReadAllBytes(local));
		Assert.Equal("/db/resource_id", _server.Requests.Single().Path);

		SASystemManager.Instance.StartCoroutine(SADataManager.Open());
		RunUntil(() => SADataManager.IsInit);
		// Setting DB_VERSION to 2 and reopening should give DBInfo version 2 and rows from the
		// served file, whose atlas column reads "served".
		SADataParser_CommonUserInfo.Instance.UpdateCellPK("1", "DB_VERSION", "2");
		SASystemManager.Instance.StartCoroutine(SADataManager.Open());
		RunUntil(() => SADataManager.IsInit);
		Assert.Equal(2, SADataManager.DBInfo._DBVer);
		Assert.Equal("served", SADataParser_ResourceID.Instance.Parse("RES_ID_UISCREENTOP")._atlas);
	}

	[Fact]
	public void Bundles_download_by_version_wait_for_the_open_limit_share_and_unload()
	{
		// With maxBundleOpenCount at 1 only one bundle may be open. The "extra" download must
		// therefore wait until "ui" is unloaded, which the log order below checks.
		SAGameSettings.Instance.enableAssetBundle = true;
		SAGameSettings.Instance.maxBundleOpenCount = 1;
		SADataParser_ResourceID.Instance.UpdateCell("RES_ID_UIPAGEOPTION", "BUNDLE_NAME", "ui");
		SADataParser_ResourceID.Instance.UpdateCell("RES_ID_UIPAGEMAP_MAIN", "BUNDLE_NAME", "extra");
		SADataManager.execInsertSQL("VERSION", new[] { "BUNDLE_NAME", "SUBFOLDER", "VERSION", "DISUSE" }, new[] { "extra", "", "2", "0" }, false, SADataManager.DB_KIND.VERSION);
		File.WriteAllText(Path.Combine(_www, "bundle/extra.unity3d"), "UIPageMap_Main UI/Page/UIPageMap_Main\n");

		object first = null, second = null, third = null;
		SAResourceManager.GetObject("RES_ID_UIPAGEOPTION", typeof(GameObject), (id, o) => first = o);
		SAResourceManager.GetObject("RES_ID_UIPAGEOPTION", typeof(GameObject), (id, o) => second = o);
		SAResourceManager.GetObject("RES_ID_UIPAGEMAP_MAIN", typeof(GameObject), (id, o) => third = o);
		RunUntil(() => first != null && second != null && third != null);
		Assert.Same(Resources.Load("UI/Page/UIPageOption"), first);
		Assert.Same(first, second);
		Assert.Same(Resources.Load("UI/Page/UIPageMap_Main"), third);
		// Both requests for the same id share a single download of ui, so only two paths are
		// requested in all.
		Assert.Equal(new[] { "/bundle/v1/ui.unity3d", "/bundle/extra.unity3d" }, _server.Requests.Select(r => r.Path));
		string log = World.Log.ToString();
		Assert.True(log.IndexOf("Unloadui") < log.IndexOf("LoadURL http://127.0.0.1:8780/bundle/extra.unity3d"));
		Assert.Contains("Unloadextra", log);

		object failed = "none", waiting = "none";
		SADataParser_ResourceID.Instance.UpdateCell("RES_ID_UIPAGEOPTION", "BUNDLE_NAME", "gone");
		SADataManager.execInsertSQL("VERSION", new[] { "BUNDLE_NAME", "SUBFOLDER", "VERSION", "DISUSE" }, new[] { "gone", "", "1", "0" }, false, SADataManager.DB_KIND.VERSION);
		SAResourceManager.GetObject("RES_ID_UIPAGEOPTION", typeof(GameObject), (id, o) => failed = o);
		SAResourceManager.GetObject("RES_ID_UIPAGEOPTION", typeof(GameObject), (id, o) => waiting = o);
		// Both callers of the missing "gone" bundle get null. They start as "none" so the wait can
		// tell a null result from no answer.
		RunUntil(() => failed == null && waiting == null);
		SADataParser_ResourceID.Instance.UpdateCell("RES_ID_UIPAGEOPTION", "BUNDLE_NAME", "ui");

		object again = null;
		SAResourceManager.GetObject("RES_ID_UIPAGEOPTION", typeof(GameObject), (id, o) => again = o);
		RunUntil(() => again != null);
		// The count is 4: the 2 earlier requests, 1 for "gone", and 1 more for "ui", which was
		// unloaded and has to be fetched again.
		Assert.Equal(4, _server.Requests.Length);
	}
}
