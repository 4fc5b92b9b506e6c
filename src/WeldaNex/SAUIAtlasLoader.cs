/*
 * Loads the atlas GameObject for resourceID through SAResourceManager. It puts that object's
 * UIAtlas, and the sprite name parsed from the ID, on the UISprite of the same object, then marks
 * the SALoadAsyncComponent there as loaded. A null result or one without UIAtlas logs an error and
 * returns without marking anything. ContextMenu lets Load be run from the Inspector.
 */
using UnityEngine;


namespace WeldaNex{
	[RequireComponent(typeof(UISprite))]
	public class SAUIAtlasLoader : SAResourceLoaderBase {

		#region member variables

		[Tooltip("TrueならSpriteの大きさをAtlasに合わせる")]
		public bool updateDimension;
		#endregion

		#region custom method

		/// <summary>
		/// UISpriteにAtlasをロードして割り当てる
		/// </summary>
		[ContextMenu("ResIDからロード")]
		public override void Load(){
			SAResourceManager.GetObject(resourceID, typeof(GameObject),
			                            (resID, result) => {
				SAParsedInfo_ResourceID resInfo = SADataParserBase<SADataParser_ResourceID, SAParsedInfo_ResourceID>.Instance.Parse( resID );
				GameObject obj = result as GameObject;
				UIAtlas atlas = obj != null ? obj.GetComponent<UIAtlas>( ) : null;
				if( atlas == null ){
					Debug.LogError( "SAUIAtlasLoaderは " + resourceID + " のAtlasのロードに失敗しました" );
					return;
				}
				UISprite sprite = GetComponent<UISprite>( );
				sprite.atlas = atlas;
				sprite.spriteName = resInfo._resourceName;

				if(updateDimension){
					sprite.MakePixelPerfect( );
					//updateDimensionによるSpriteのアスペクト比が崩れる問題へ暫定対策
					sprite.enabled = sprite.enabled;
				}
				sprite.enabled = true;
				Debug.LogError( "SAUIAtlasLoaderは " + resourceID + " をUISpriteにセットしました" );
				GetComponent<SALoadAsyncComponent>().LoadComplete();
			});
		}
		#endregion
	}
}
