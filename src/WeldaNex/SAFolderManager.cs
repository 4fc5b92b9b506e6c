using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace WeldaNex{
	/// <summary>
	/// ライブラリが必要としているフォルダをまとめてます。
	/// </summary>
	public static class SAFolderManager{

		#region custom property

		/// <summary>
		/// SALibで利用するフォルダのIO上での相対パス
		/// </summary>
		private static Dictionary<DIRECTORY_ENUM, string> _WeldaNexFolderTable;
		/// <summary>
		/// Built lazily on first access. All paths are relative to the project and start with
		/// "Assets".
		/// </summary>
		public static Dictionary<DIRECTORY_ENUM, string> WeldaNexFolderTable{

			get {
				if( _WeldaNexFolderTable == null){
					Dictionary<DIRECTORY_ENUM, string> table = new Dictionary<DIRECTORY_ENUM, string>();
					table.Add(DIRECTORY_ENUM.WELDANEX,"Assets/_WeldaNexRoot/WeldaNex");
					table.Add(DIRECTORY_ENUM.APPLICATION_ROOT,"Assets/_ApplicationRoot");
					table.Add(DIRECTORY_ENUM.WELDANEX_ROOT,"Assets/_WeldaNexRoot");
					table.Add(DIRECTORY_ENUM.PLUGINS,"Assets/Plugins");
					table.Add(DIRECTORY_ENUM.APP_RESOURCES, "Assets/_ApplicationRoot/Resources");
					table.Add(DIRECTORY_ENUM.WELDANEX_RESOURCES, "Assets/_WeldaNexRoot/WeldaNex/Resources");
					table.Add(DIRECTORY_ENUM.RELEASE, "Assets/_ApplicationRoot/Resources/Release");
					table.Add(DIRECTORY_ENUM.PACKAGE, "Assets/_ApplicationRoot/Resources/Package");
					table.Add(DIRECTORY_ENUM.SOURCE, "Assets/_ApplicationRoot/Resources/Source");
					table.Add(DIRECTORY_ENUM.TEMP, "Assets/_ApplicationRoot/Resources/Temp");
					table.Add(DIRECTORY_ENUM.SETTINGS, "Assets/_ApplicationRoot/Resources/Settings");

					_WeldaNexFolderTable = table;
				}
				
				return _WeldaNexFolderTable;
			}
		}

		#endregion

		#region custom method


		/// <summary>
		/// 列挙型からResourcesから始まるフォルダまでのパスを指定します
		/// </summary>
		/// <returns>フォルダのパス</returns>
		/// <param name="dirEnum">フォルダの列挙型</param>
		public static string GetResFolderPath(DIRECTORY_ENUM dirEnum){
			// An unknown key logs an error and returns null.
			if(WeldaNexFolderTable.Keys.Contains( dirEnum ))return AssetsPathToResourcesPath(WeldaNexFolderTable[dirEnum]);
			else  Debug.LogError( dirEnum + " is not exist in WeldaNexFolderTable" );
			return null;
		}

		/// <summary>
		/// 列挙型からAssetsRootから始まるフォルダまでのパスを指定します
		/// </summary>
		/// <returns>フォルダのパス</returns>
		/// <param name="dirEnum">フォルダの列挙型</param>
		public static string GetAssetsFolderPath(DIRECTORY_ENUM dirEnum){
			if(WeldaNexFolderTable.Keys.Contains( dirEnum ))return WeldaNexFolderTable[dirEnum];
			else  Debug.LogError( dirEnum + " is not exist in WeldaNexFolderTable" );
			return null;
		}

		/// <summary>
		///　列挙型から指定したフォルダの絶対パスを取得する
		/// </summary>
		/// <returns>IOPath</returns>
		/// <param name="dirEnum">プロジェクト上で使われるフォルダ列挙型</param>
		public static string GetIOPath( DIRECTORY_ENUM dirEnum ){
			return AssetsPathToIOPath( GetAssetsFolderPath(dirEnum) );
		}

		/// <summary>
		/// ResourcesPathをAssetsPathに変換
		/// </summary>
		/// <returns>AssetsPath</returns>
		/// <param name="resourcesPath">ResourcesPath</param>
		public static string ResourcesPathToAssetsPath(string resourcesPath){
			// A path that still names a Resources folder is not relative to one. Example: "X" gives
			// "Assets/Resources/X".
			if(!("/" + resourcesPath + "/").Contains("/Resources/")) return "Assets/Resources/" + resourcesPath;
			else Debug.LogError( resourcesPath + " is not resourcesPath" );
			return null;
		}
		
		/// <summary>
		/// AssetsPathをResourcesPathに変換する
		/// </summary>
		/// <returns>Resourcesはじめのパス</returns>
		/// <param name="assetsPath">アセットフォルダから</param>
		public static string AssetsPathToResourcesPath(string assetsPath){
			// Keeps what follows the first "/Resources/". Example:
			// "Assets/_ApplicationRoot/Resources/Settings" gives "Settings", and the Resources
			// folder itself gives "". A path with no Resources folder logs an error and gives null.
			string path = assetsPath + "/";
			if(path.Contains("/Resources/")) return path.Substring(path.IndexOf("/Resources/") + ("/Resources/").Length ).TrimEnd('/');
			else Debug.LogError( assetsPath + " is not in Resources" );
			return null;
		}
		
		/// <summary>
		/// 絶対パスの場合AssetPathに変換。
		/// </summary>
		/// <returns>Assetsから始まるパス</returns>
		/// <param name="ioPath">絶対パス</param>
		public static string IOPathToAssetsPath(string ioPath){
			// Backslashes are turned into forward slashes so that Windows paths can match
			// Application.dataPath.
			ioPath = ioPath.Replace("\\", "/");
			/// Assets以下のprojectディレクトリを取得
			if(ioPath.Contains( Application.dataPath )){
				return "Assets" + ioPath.Replace(Application.dataPath, string.Empty);
			}
			Debug.LogError("not absolute path : " + ioPath);
			return null;
		}

		/// <summary>
		///　アセットパスから絶対パスを取得する
		/// </summary>
		/// <returns>IOPath</returns>
		/// <param name="assetsPath">アセットパス</param>
		public static string AssetsPathToIOPath( string assetsPath){
			// Substring(6) drops "Assets", because dataPath already ends in it. Example:
			// "Assets/Plugins" gives dataPath + "/Plugins".
			if(assetsPath.IndexOf("Assets") == 0) return Application.dataPath + assetsPath.Substring(6);
			Debug.LogError("not assets path  : " + assetsPath);
			return null;
		}

		/// <summary>
		/// 絶対パスのフォルダが存在していなかったらつくる
		/// </summary>
		/// <param name="ioPath">絶対パスに指定</param>
		public static void CreateFolderSafety( string ioPath ){
			if(!System.IO.Directory.Exists(ioPath)){
				System.IO.Directory.CreateDirectory(ioPath);
			}
		}
		#endregion
	}
}
