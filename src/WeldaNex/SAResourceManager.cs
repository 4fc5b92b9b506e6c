/*
 * Singleton that loads resources by resource ID through coroutines run on itself. GetObject,
 * SetTexture and SetAtlas all start GetObjectCoroutine. It parses the ID, checks the
 * reference-counted atlas cache, then loads from an asset bundle or from Resources, and passes the
 * object or null to the callback. Open bundles are shared: _bundleQueTable maps a bundle name to
 * null while downloading and to the bundle afterwards. _bundleRequestTable counts the coroutines
 * using each bundle, and the last one to finish unloads it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;

using System.Collections.Generic;

namespace WeldaNex{
	public sealed class SAResourceManager : SAManagerBase<SAResourceManager>{

		#region define
		/// <summary>
		/// _resource stays null until a load for its atlas stores a result. _referenceCount rises
		/// on each SetAtlasResourcesCache and falls on each release.
		/// </summary>
		public class ResCacheData{
			public object _resource;	//リソース
			public int _referenceCount;		//参照カウント

			public ResCacheData(){
				_resource = null;
			}

			public ResCacheData( object resource, int referenceCount = 0){
				_resource = resource;
				_referenceCount = referenceCount;
			}
		}

		/// <summary>
		/// Receives the resource ID that was requested and the loaded object, or null when loading
		/// failed.
		/// </summary>
		public delegate void getObjectCallback( string resID, object newObj );
		#endregion

		
		#region member varibale

		//Assetbundle
		private Dictionary<string,AssetBundle> _bundleQueTable = new Dictionary<string,AssetBundle>();
		/// <summary>
		/// A name is counted before its coroutine starts waiting, so a bundle cannot be unloaded by
		/// another finishing request while this one still needs it.
		/// </summary>
		private Dictionary<string,int> _bundleRequestTable = new Dictionary<string,int>();

		//キャッシュしたリソース
		private Dictionary<string, ResCacheData> resourceCacheTable = new Dictionary<string, ResCacheData>();

		#endregion


		#region get method
		/// <summary>
		/// AssetBundleのURLを取得
		/// </summary>
		/// <param name="bundleName">バンドル名</param>
		/// <returns>URL</returns>
		public static string GetBundleURL(string bundleName){

			/// プラットフォームによってfooterを切り替え
			string foot = string.Empty;
			// The version table entry for the bundle may give a subfolder; null or empty puts the
			// file directly under the base URL.
			string subFolderName = SADataParserBase<SADataParser_VersionInfo, SAParsedInfo_VersionInfo>.Instance.Parse( bundleName )._subFolder;
			if (Application.platform == RuntimePlatform.IPhonePlayer)			foot = "_ios";
			else if (Application.platform == RuntimePlatform.Android)			foot = "_android";
			// On platforms other than iPhone and Android the suffix stays empty; the error is
			// logged but a URL is still built.
			if (foot == string.Empty){ Debug.LogError("footerが空になっています " + Application.platform.ToString() + " _ios");}

			if(string.IsNullOrEmpty(subFolderName)){
				// Example on iPhone with base URL U and bundle "ui": "U/ui_ios.unity3d"; with
				// subfolder "s": "U/s/ui_ios.unity3d".
				return SAGameSettings.Instance.GetCurrentAssetBundleURL() + "/" + bundleName + foot + ".unity3d";
			}
			else{
				return SAGameSettings.Instance.GetCurrentAssetBundleURL() + "/" + subFolderName + "/" + bundleName + foot + ".unity3d";
			}
		}

		/// <summary>
		/// 指定したリソース名のResIDを生成する
		/// </summary>
		/// <param name="resName">リソース名</param>
		/// <returns>リソースId</returns>
		public static string GetResIDAtResName(string resName){
			// Example: "icon" gives "RES_ID_ICON".
			return "RES_ID_" + resName.ToUpper();
		}
		#endregion

		#region cache method

		/// <summary>
		/// 指定したリソースのキャッシュを開始する
		/// キャッシュをはじめた状態でSetTexture等すると、resourceListを参照してロードすることなく処理を行ってくれます
		/// </summary>
		/// <param name="atlasName">キャッシュしたいアトラス名</param>
		public static void SetAtlasResourcesCache(string atlasName){
			// The first call creates an entry with no resource; the next successful load for that
			// atlas fills it.
			if(!Instance.resourceCacheTable.Keys.Contains( atlasName )){
				Instance.resourceCacheTable.Add(atlasName, new ResCacheData() );
			}
			Instance.resourceCacheTable[atlasName]._referenceCount++;
		}
		
		/// <summary>
		/// 参照を少し減らす、0になったら破棄してくれる
		/// デストロイ時に呼んでおきましょう
		/// </summary>
		/// <param name="atlasName">キャッシュを解除したいアトラス名</param>
		public static void ReleaseAtlasResourcesCache(string atlasName){
			// Unknown names are ignored. When the count drops to zero, the object is dropped,
			// unused assets are unloaded and the entry is removed, so later loads no longer cache
			// it.
			if(Instance.resourceCacheTable.Keys.Contains( atlasName )){
				ResCacheData data = Instance.resourceCacheTable[atlasName];
				data._referenceCount--;
				if(data._referenceCount <= 0 ){
					data._resource = null;
					Resources.UnloadUnusedAssets();
					Instance.resourceCacheTable.Remove(atlasName);
				}
			}
		}
		#endregion

		#region load method
		/// <summary>
		/// リソースIDからロードをする
		/// ロードが完了したら公開しているロードメソッドが呼んでなければ使用してください
		/// </summary>
		/// <param name="resID">読み込みたいリソースのResID</param>
		/// <param name="type">読み込むリソースの型</param>
		/// <param name="callback">読み込み完了時に呼ばれるコールバック</param>
		public static void GetObject( string resID, Type type, getObjectCallback callback ) {
			// Returns before loading finishes. Only an unknown ID calls back before this returns,
			// because the coroutine runs synchronously up to its first yield.
			Instance.StartCoroutine ( Instance.GetObjectCoroutine ( resID , type , callback ) );
		}

		/// <summary>
		/// リソースIDからロードをして、テクスチャをセットする
		/// </summary>
		/// <param name="resID">読み込みたいリソースのResID</param>
		/// <param name="type">読み込むリソースの型</param>
		/// <param name="callback">読み込み完了時に呼ばれるコールバック</param>
		/// <param name="uiTexture">テクスチャをセットするUITextureクラス</param>
		public static void SetTexture( string resID, Type type, getObjectCallback callback, UITexture uiTexture , bool updateDimension = false){
			// The texture is set only when both the target and the result exist; the caller's
			// callback still runs with a null result.
			Instance.StartCoroutine ( Instance.GetObjectCoroutine ( resID , type , (string id,object newObj)=>{
				if(uiTexture != null && newObj != null){
					Debug.Log(" set Texture:" + resID );
					uiTexture.mainTexture = newObj as Texture;
					if(updateDimension){
						bool wasEnabled = uiTexture.enabled;
						uiTexture.MakePixelPerfect();
						uiTexture.enabled = wasEnabled;
					}
					// Whenever a texture was assigned, the widget ends up enabled.
					uiTexture.enabled = true;
				}
				else if(newObj == null){
					Debug.LogError(" set Texture: result is null" );
				}
				if(callback != null){
					callback(id,newObj);
				}
			}));
		}
		
		/// <summary>
		/// リソースIDからロードをして、UISpriteにAtlasとスプライトをセットする
		/// </summary>
		/// <param name="resID">読み込みたいリソースのResID</param>
		/// <param name="type">読み込むリソースの型</param>
		/// <param name="callback">読み込み完了時に呼ばれるコールバック</param>
		/// <param name="uiSprite">AtlasとスプライトをセットするUISpriteクラス</param>
		public static void SetAtlas( string resID, Type type, getObjectCallback callback, UISprite uiSprite , bool updateDimension = false){
			Instance.StartCoroutine ( Instance.GetObjectCoroutine ( resID , type , (string id,object newObj)=>{
				// The resource ID is parsed again so the sprite name from its entry can be set.
				// The loaded object must be a GameObject carrying UIAtlas.
				SAParsedInfo_ResourceID resInfo = SADataParserBase<SADataParser_ResourceID, SAParsedInfo_ResourceID>.Instance.Parse( resID ); 
				if(uiSprite != null && newObj != null){
					Debug.Log(" set Atlas:" + newObj +" sprite:" + resID );
					uiSprite.atlas = ( newObj as GameObject ).GetComponent<UIAtlas>();
					uiSprite.spriteName = resInfo._resourceName;
					if(updateDimension){
						bool wasEnabled = uiSprite.enabled;
						uiSprite.MakePixelPerfect();
						uiSprite.enabled = wasEnabled;
					}
					uiSprite.enabled = true;
				}
				else if(newObj == null){
					Debug.LogError(" set Atlas: result is null" );
				}
				if(callback != null){
					callback(id,newObj);
				}
			}));
		}
		#endregion

		#region load coroutine
		/// <summary>
		/// リソースをロードするコルーチン
		/// </summary>
		/// <returns>IEnumeratorオブジェクト</returns>
		/// <param name="resID">ロードするリソースのResID</param>
		/// <param name="type">取得するリソースの型</param>
		/// <param name="callback">ロード完了時に呼ぶコールバック</param>
		private IEnumerator GetObjectCoroutine( string resID, Type type, getObjectCallback callback ) {

			/// ロードしたリソースを格納するオブジェクト
			object result = null;

			/// リソース情報を取得
			SAParsedInfo_ResourceID resInfo = SADataParserBase<SADataParser_ResourceID, SAParsedInfo_ResourceID>.Instance.Parse( resID ); 

			/// 例外処理　見つからなかったらログ出し、nullを返して終了
			if(resInfo == null){
				Debug.LogError("ResourceIDテーブルに存在しないIDです");
				// An unknown ID ends the load at once with a null result.
				if(callback != null) callback(resID,null);
				yield break;
			}

			/// 保持しているキャッシュに目的のリソースがあったらそれを取得するようにする
			if(resourceCacheTable.Keys.Contains( resInfo._atlas ) && resourceCacheTable[resInfo._atlas]._resource != null){
				// The cache is keyed by atlas name, so every resource sharing that atlas gets the
				// same cached object.
				result = resourceCacheTable[resInfo._atlas]._resource;
				Debug.Log("load cache resource " + resInfo._atlas );
			}

			if( result == null ){

				// Bundles are used only when the entry names one and the settings enable them;
				// otherwise the load goes through Resources.
				if( resInfo._bundleName != string.Empty && SAGameSettings.Instance.enableAssetBundle ){

					if( _bundleRequestTable.Keys.Contains( resInfo._bundleName ) ){
						_bundleRequestTable[resInfo._bundleName]++;
					}else{
						_bundleRequestTable.Add( resInfo._bundleName, 1 );
					}

					// Polls once per frame. It uses the bundle if it is open, or starts a download
					// if this name is absent and fewer than maxBundleOpenCount entries exist
					// (in-progress placeholders count), or else waits. Example: with a limit of 5
					// and five names present, a sixth bundle waits until one entry is removed.
					while( true ){

						if( _bundleQueTable.Keys.Contains( resInfo._bundleName ) && _bundleQueTable[ resInfo._bundleName ] != null ) {
							/// 同名のリソースがと同時に呼ばれたケース
							yield return StartCoroutine( BundleLoadFromQueue( resInfo, type, (id,newObj)=>{ result = newObj; } ) );
							break;
						}
						else if ( _bundleQueTable.Keys.Count < SAGameSettings.Instance.maxBundleOpenCount && !_bundleQueTable.Keys.Contains( resInfo._bundleName ) ){
							/// ダウンロードしていないかつ最大ロード数以下が対象
							yield return StartCoroutine( BundleLoadFromWWW( resInfo, type, (id,newObj)=>{ result = newObj; } ) );
							break;
						}

						yield return 0;

					}
					// The last user unloads the bundle with Unload(false), which keeps objects
					// already loaded from it alive. A failed download left no bundle to unload.
					_bundleRequestTable[ resInfo._bundleName ]--;
					if(_bundleRequestTable[ resInfo._bundleName ] == 0 ){

						Debug.Log("Unload" + resInfo._bundleName );
						if(_bundleQueTable.Keys.Contains( resInfo._bundleName )) _bundleQueTable[resInfo._bundleName].Unload(false);
						Resources.UnloadUnusedAssets();
						// Removing the entry frees a slot under maxBundleOpenCount for loads still
						// waiting in the loop.
						_bundleQueTable[resInfo._bundleName] = null;
						_bundleQueTable.Remove(resInfo._bundleName);
					}
				}else{
					// ロード処理を記述  Resouces直下に置いておく
					if(type == typeof(Sprite)){
						// Sprites are loaded as all objects at the path, and the one named like
						// the resource is picked; no match gives null.
						UnityEngine.Object[] res = Resources.LoadAll( resInfo._path, type );
						// Cannot cast from source type to destination type.対策
						if ( res.Length > 0 ) result = res.FirstOrDefault(obj => obj.name == resInfo._resourceName);
						else Debug.LogError( "error broken Sprite" );
					}
					else{
						// Resources.Load gives null when nothing of that type is at the path.
						result = Resources.Load( resInfo._path, type );
					}
					Debug.Log("load resource object -> " + result + " path:" + resInfo._path);
				}
				/// 目的のリソースがキャッシュに未登録であれば登録しておく
				if(resourceCacheTable.Keys.Contains( resInfo._atlas ) && resourceCacheTable[resInfo._atlas]._resource == null){
					// Stores the result only for atlases already registered; a null result leaves
					// the slot empty, so the next load tries again.
					resourceCacheTable[resInfo._atlas]._resource = result;
					Debug.Log("set cache resource " + resInfo._atlas );
				}
			}
			
			// コールバック
			if(result != null){
				Debug.Log(" result:" + result.GetType().ToString());
			}

			// Waits one frame before the callback, even on a cache hit.
			yield return 0;
			if(callback != null) callback(resID,result);
		}

		
		/// <summary>
		/// バンドルのキャッシュが存在した場合に読み込むコルーチン
		/// </summary>
		/// <param name="info">バンドル</param>
		/// <param name="type">リソース型</param>
		/// <param name="callback">ロード完了時に呼ぶコールバック</param>
		private IEnumerator BundleLoadFromQueue( SAParsedInfo_ResourceID info, Type type, getObjectCallback callback ){

			Debug.Log("Load Cache " + GetBundleURL( info._bundleName ) );

			// Without an atlas name, the resource itself is loaded from the open bundle; otherwise
			// the atlas object is. The callback runs before this coroutine yields.
			if(info._atlas == string.Empty) callback(info._resourceId, _bundleQueTable[info._bundleName].Load(info._resourceName, type ) );
			else callback(info._resourceId,_bundleQueTable[info._bundleName].Load(info._atlas, type ) );

			yield return 0;
		}

		/// <summary>
		/// バンドルをダウンロードして読み込むコルーチン
		/// </summary>
		/// <param name="info">バンドル情報</param>
		/// <param name="type">リソース型</param>
		/// <param name="callback">ロード完了時に呼ぶコールバック</param>
		private IEnumerator BundleLoadFromWWW( SAParsedInfo_ResourceID info, Type type, getObjectCallback callback ) {
			Debug.Log("LoadURL " + GetBundleURL( info._bundleName ) );

			// The null placeholder marks the bundle as downloading, so other coroutines neither
			// reuse it nor start a second download.
			_bundleQueTable.Add( info._bundleName, null );

			// The bundle's version from the version table is passed with the URL to
			// SAWWWManager.LoadCacheOrDownload.
			int version = SADataParserBase<SADataParser_VersionInfo, SAParsedInfo_VersionInfo>.Instance.Parse( info._bundleName )._version;

			// ロードに必要なクラスはSAWWWManagerで取得
			WWW wwwObj = SAWWWManager.LoadCacheOrDownload( GetBundleURL( info._bundleName ), version, null );

			// wwwが完了しきるまでwaitする
			yield return wwwObj;

			Debug.Log("Finish " + GetBundleURL( info._bundleName ));

			// エラーが無ければassetBundleに格納。
			if( string.IsNullOrEmpty( wwwObj.error  ) ) {

				var assetBundle = wwwObj.assetBundle;
				if(info._atlas == string.Empty) callback(info._resourceId,assetBundle.Load( info._resourceName, type ));
				else callback(info._resourceId,assetBundle.Load( info._atlas, type ));

				// Stored after the callback, which lets later requests load from the open bundle
				// instead of downloading.
				_bundleQueTable[info._bundleName] = assetBundle;

			} else {
				// On error the callback is not called, so the result stays null, and the placeholder
				// is removed, so a waiting request downloads the bundle again.
				Debug.LogError( "error load asset bundle(" + wwwObj.error + ")" );
				_bundleQueTable.Remove( info._bundleName );
			}
			wwwObj.Dispose();
			wwwObj = null;
			yield return 0;
		}

		#endregion
		
	}

}
