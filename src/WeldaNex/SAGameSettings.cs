using UnityEngine;

namespace WeldaNex{
	/// <summary>
	/// Per-environment settings asset, loaded from Resources in play mode and from the asset path
	/// in the editor.
	/// </summary>
	public class SAGameSettings : ScriptableObject {

		#region static variables

		/// <summary> SAGameSettingsを作った時の識別名をここに書いておく </summary>
		public const string FileName = "SAGameSettings";
		/// <summary> SAGameSettigsが使うアセットの拡張子 </summary>
		public const string Extention = ".asset";

		#endregion
		
		#region member variables

		/// <summary> 環境を指定する </summary>
		[Tooltip("環境を指定します")]
		public ENVIRONMENT_KIND currentEnvironment = ENVIRONMENT_KIND.SANDBOX;
		/// <summary> アプリデータ関連のAPIのURLを指定します </summary>
		[Tooltip("アプリデータ関連のAPIのURLを指定します")]
		public SAEnvironmentTextTable apiBaseURL;
		/// <summary> アプリデータ関連のAPIのURLを指定します </summary>
		[Tooltip("アプリデータ関連のAPIのURLを指定します")]
		public SACommonAPITextTable apiList;
		/// <summary> dbをロードするサーバーのURLを指定します</summary>
		[Tooltip("dbをロードするサーバーのURLを指定します")]
		public SAEnvironmentTextTable dbURL;
		/// <summary> AssetBundleをロードするサーバーのURLを指定します</summary>
		[Tooltip("AssetBundleをロードするサーバーのURLを指定します")]
		public SAEnvironmentTextTable assetBundleURL;

		/// <summary> assetBundleを使い判定 </summary>
		[Tooltip("trueにするとAssetBundleからリソースをロードします")]
		public bool enableAssetBundle;
		
		public string dbSecurityPass = "YOUR_DB_SECURITY_PASS";

		/// <summary> シングルトンプロパティの実態 </summary>
		private static SAGameSettings instance;
		/// <summary> 同時にAssetBundleを開けられる上限 </summary>
		[Tooltip("AssetBundleを同時に開けられる上限")]
		public int maxBundleOpenCount = 5;
		/// <summary> WWWロード時のタイムアウトを判定する時間 </summary>
		[Tooltip("WWWロード時のタイムアウト判定する時間を指定します")]
		public float wwwTimeOutLimit = 10;

		#endregion

		#region custom method

		/// <summary>
		/// 現在指定中のAPI用URLを取得する
		/// </summary>
		/// <returns>現在の環境のAPI用URL</returns>
		public string GetCurrentApiBaseURL(){
			// Every URL getter indexes its table by currentEnvironment, so changing that field
			// switches all the servers at once.
			return apiBaseURL[currentEnvironment];
		}

		/// <summary>
		/// 現在指定している環境のサーバーURLを取り出す
		/// </summary>
		/// <returns>ダウンロードするサーバー</returns>
		public string GetCurrentDBURL(){
			return dbURL[currentEnvironment];
		}

		/// <summary>
		/// 現在指定中のAssetBundle用URLを取得する
		/// </summary>
		/// <returns>The current asset bundle URL.</returns>
		public string GetCurrentAssetBundleURL(){
			return assetBundleURL[currentEnvironment];
		}
		#endregion
		
		#region custom property

		/// <summary>
		/// シングルトンプロパティのタダの実態
		/// </summary>
		public static SAGameSettings Instance{
			get{
				if(instance == null){
					if(Application.isPlaying){
						// In play mode the path is relative to Resources. Example:
						// "Settings/SAGameSettings".
						instance = Resources.Load<SAGameSettings>( ResourcePath );
					}
					else{
						// Outside play mode it loads by asset path. Example:
						// "Assets/_ApplicationRoot/Resources/Settings/SAGameSettings.asset".
						instance = Resources.LoadAssetAtPath<SAGameSettings>( AssetsPath );
					}
				}
				return instance;
			}
		}

		/// <summary>
		/// Inspector上で使われるフォルダのパス
		/// </summary>
		public static string AssetsFolder{
			get{
				return SAFolderManager.GetAssetsFolderPath( DIRECTORY_ENUM.SETTINGS );
			}
		}

		/// <summary>
		/// Reosurces対象としてロードする際に使われるフォルダのパス
		/// </summary>
		public static string ResFolder{
			get{
				return SAFolderManager.GetResFolderPath( DIRECTORY_ENUM.SETTINGS );
			}
		}

		/// <summary>
		/// Inspector上で使われるファイルのパス
		/// </summary>
		public static string AssetsPath{
			get{
				return AssetsFolder + "/" +
					SAGameSettings.FileName + SAGameSettings.Extention;		
			}
		}

		/// <summary>
		/// Resources対象ロードする際に使われるパス
		/// </summary>
		public static string ResourcePath{
			get{
				return ResFolder + "/" + SAGameSettings.FileName;		
			}
		}

		/// <summary>
		/// SAGameSettingsが生成されたかどうかを判定
		/// </summary>
		public static bool IsCompleteSetup{
			get{
				// False when the settings asset could not be found at the expected path.
				if(Instance == null) return false;
				return true;
			}
		}
		#endregion

	}
}
