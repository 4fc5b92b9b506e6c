/*
 * Runs the game flow as two nested state machines: a game sequence (PLAY, RESULT, STOP) and,
 * inside PLAY, a play step that cycles FADE_OUT → READY → PLAY_GAME → WAIT → FADE_IN → FADE_OUT.
 * The switch methods run entry actions before storing the new state, and MainGame_Update advances
 * the fades and the countdown each frame. The generator's end callback moves the game to RESULT,
 * which loads the result screen, and the operation moves it to WAIT after a hit. The result
 * screen's buttons call back here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// メインゲーム：メインゲームマネージャー
/// ゲームの全体進行管理
/// </summary>
public class MainGameManager : MainGameBaseBehaviour {

	/// <summary>
	/// This is the countdown length. READY subtracts twice deltaTime each frame, so 3.0 lasts about
	/// 1.5 seconds of real time.
	/// </summary>
	private const float START_TIME = 3.0f;

	public delegate void ResultCallback();

	private const string AndroidAppKey = "YOUR_ANDROID_APP_KEY";
	private const string iOSAppKey = "YOUR_IOS_APP_KEY";

	[SerializeField]
	private GameObject	_uiRoot;
	[SerializeField]
	private GameObject  _tutorialObject;
	private GameObject  _workObject;

	private GAME_SEQUENCE	_gameSequence;
	private PLAY_SEQUENCE   _playSequence;
	public ResultCallback	changeTopPage;

	[SerializeField]
	private GameObject _cameraObj;
	private MainGameCameraAnim _camera;
	private CAMERA_TYPE[] cameraType = {CAMERA_TYPE.START1, CAMERA_TYPE.START2, CAMERA_TYPE.START3, CAMERA_TYPE.START4 };
	private CAMERA_TYPE currentCameraType;

	private GameObject _resultObj;

	//時間制御
	[SerializeField]
	private UILabel		_startLabel;
	private float		_startTimer;

	//背景
	[SerializeField]
	private List<Sprite>	_bgList = new List<Sprite>();
	[SerializeField]
	private SpriteRenderer	_bgSprite;
	/// <summary>
	/// This array is index-aligned with _bgList: the same random index picks both the sprite and
	/// the type, so _bgList must not hold more entries than this array.
	/// </summary>
	private BG_TYPE[] _bgType = {BG_TYPE.CLIFF_EVENING, BG_TYPE.CLIFF_NIGHT, BG_TYPE.AIRPLAIN, BG_TYPE.BUILDING };
	private BG_TYPE _nowBgType;

	public BG_TYPE NowBgType {
		get{ return _nowBgType; }
	}

	//難易度操作
	private TARGET_LEVEL _gameLevel;

	//画面遷移エフェクト
	[SerializeField]
	private SpriteRenderer _fadeBoard;
	/// <summary>
	/// Progress from 0 to 1, shared by both fade overloads and reset to 0 whenever a fade
	/// completes.
	/// </summary>
	private float	fadeTime;

	//ゲーム中かどうか
	public GAME_SEQUENCE GameSequence{
		get{ return _gameSequence; }
		set{ _gameSequence = value; }
	}

	public PLAY_SEQUENCE PlaySequence{
		get{ return _playSequence; }
		set{ _playSequence = value; }
	}

	// Use this for initialization
	protected override void MainGame_Start () {
		// The camera component must be cached before FADE_OUT is entered, because the FADE_OUT
		// entry action calls SwitchStartFlg on it.
		SwitchGameSequence(GAME_SEQUENCE.PLAY);
		_camera = _cameraObj.GetComponent<MainGameCameraAnim>();
		SwitchPlaySequence(PLAY_SEQUENCE.FADE_OUT);
		_gameLevel = TARGET_LEVEL.LEVEL_1;
		// Resetting the flag here means the tutorial shows on the first round of each session;
		// after a continue the flag stays 1.
		PlayerPrefs.SetInt("tutorialFlg",0);
		SetActivation = true;
	}
	
	// Update is called once per frame
	protected override void MainGame_Update () {

		//各機能を稼働
		switch(_gameSequence){
		case GAME_SEQUENCE.PLAY:
			switch(_playSequence){
				case PLAY_SEQUENCE.FADE_IN:
					FadeChangeSequence(0.5f,true,PLAY_SEQUENCE.FADE_OUT);
					break;
				case PLAY_SEQUENCE.FADE_OUT:
					FadeChangeSequence(0.5f,false,PLAY_SEQUENCE.READY);
					break;
				case PLAY_SEQUENCE.READY:
				// On the tutorial path, the timer first runs out and then the overlay appears. A
				// tap records the flag, removes the overlay and restarts the timer, and later
				// frames take the countdown branch.
				if(PlayerPrefs.GetInt("tutorialFlg") <= 0){
					_startTimer -= Time.deltaTime * 2.0f;
					if(_startTimer <= 0.0f){
						if(_workObject == null){
							_workObject = Instantiate(_tutorialObject) as GameObject;
							_workObject.transform.parent = _uiRoot.transform;
							_workObject.transform.localScale = Vector3.one;
							_workObject.transform.localPosition = Vector3.zero;
						}
						if(Input.GetMouseButtonDown(0)){
							PlayerPrefs.SetInt("tutorialFlg",1);
							Destroy(_workObject);
							_startTimer = START_TIME;
						}
					}
				}else{
					_startTimer -= Time.deltaTime * 2.0f;
					// Rounding up shows 3, 2, 1; for example, a timer of 1.4 displays 2.
					_startLabel.text = ((int)System.Math.Ceiling(_startTimer)).ToString();
					if(_startTimer <= 0.0f){
						_startLabel.text = string.Empty;
						SwitchPlaySequence(PLAY_SEQUENCE.PLAY_GAME);
					}
				}
					// When the camera reports StartFlg, this resets the chosen camera's animator
					// bool and clears the flag, so it acts once per round.
					if(_camera.StartFlg == true){
						_camera.SwitchStartFlg(currentCameraType,false);
						_camera.StartFlg = false;
					}
					break;
				case PLAY_SEQUENCE.PLAY_GAME:
					break;
				case PLAY_SEQUENCE.WAIT:
					break;
			default: break;
			}
			break;
		case GAME_SEQUENCE.RESULT:
			break;
		case GAME_SEQUENCE.STOP:
			break;
		default:break;
		}

	}

	/// <summary>
	/// ゲーム進行制御がほしい場合はここに
	/// </summary>
	public void SwitchGameSequence(GAME_SEQUENCE sequence){

		//case文はSequence変える時に処理入れる
			switch(sequence){
			case GAME_SEQUENCE.PLAY:
				break;
			case GAME_SEQUENCE.RESULT:
				SAResourceManager.GetObject("RES_ID_MAINGAMERESULT",typeof(GameObject),loadCallBack);
				break;
			case GAME_SEQUENCE.STOP:
				break;
			default:break;
		}

		_gameSequence = sequence;
	}

	/// <summary>
	/// ゲーム進行制御がほしい場合はここに
	/// </summary>
	public void SwitchPlaySequence(PLAY_SEQUENCE sequence){
		
		//case文はSequence変える時に処理入れる
		switch(sequence){
		case PLAY_SEQUENCE.FADE_IN:
			break;

		case PLAY_SEQUENCE.FADE_OUT:
			// Integer Random.Range excludes the upper bound, so the index runs from 0 to Count-1.
			int	bgTypeWork = Random.Range(0,_bgList.Count);
			_bgSprite.sprite = _bgList[bgTypeWork];
			_nowBgType = _bgType[bgTypeWork];
			//プレイヤーがスタンドバイじゃなかったら、スタンバイに戻す＊結果から戻ってきた時用
			if(Operation.CurrentMotion != PLAYER_MOTION.STANDBY){
				Operation.SetPlayerMotion(PLAYER_MOTION.STANDBY);
			}
			//ランダムにカメラ切替
			currentCameraType = cameraType[Random.Range(0,cameraType.Length)];
			_camera.SwitchStartFlg(currentCameraType,true);
			break;

		case PLAY_SEQUENCE.READY:
			_startTimer = START_TIME;
			break;

		case PLAY_SEQUENCE.PLAY_GAME:
			Generator.SetTargetStartFlg();
			break;

		case PLAY_SEQUENCE.WAIT:
			// WaitReady waits one second and then enters FADE_IN, which fades to black and returns
			// to FADE_OUT for a new round.
			StartCoroutine(WaitReady());
			break;

		default:
			break;
		}
		
		_playSequence = sequence;
	}

	// ポーズ機能
	void OnApplicationPause(bool pauseStatus) {
		if(pauseStatus == true) {
			//一時停止中の処理
		} else {
			//再開時の処理
		}
	}

	private void loadCallBack(string resid, object newObj){
		// Puts the result screen under the UI root with unit scale, centered, then wires its three
		// buttons and passes it the final score; the score setter records the high score.
		_resultObj = Instantiate(newObj as GameObject) as GameObject;
		_resultObj.transform.parent = _uiRoot.transform;
		_resultObj.transform.localScale = Vector3.one;
		_resultObj.transform.localPosition = Vector3.zero;
		MainGameResult	tempObj = _resultObj.GetComponent<MainGameResult>();
		tempObj.BtnBack = new MainGameResult.buttonCallback(ReturnTopPage);
		tempObj.BtnContinue = new MainGameResult.buttonCallback(ContinueGame);
		tempObj.BtnAppliPromotion = new MainGameResult.buttonCallback(AppliPromotion);
		tempObj.Score = Score.GetScore();
	}

	private void ReturnTopPage(){
		SAAudioManager.Play("RES_ID_SE_BUTTON_1_OPEN", false, SAAudioManager.DefaultFadeTime);
		Debug.Log("TOPに戻ります");
		changeTopPage();
	}

	private void ContinueGame(){
		SAAudioManager.Play("RES_ID_SE_BUTTON_1_OPEN", false, SAAudioManager.DefaultFadeTime);
		Debug.Log("ゲームをコンテニューします");
		// Continue resets the score and restarts at FADE_IN, so the screen darkens before the next
		// round; the result object is destroyed last.
		Score.InitScore();
		SwitchGameSequence(GAME_SEQUENCE.PLAY);
		SwitchPlaySequence(PLAY_SEQUENCE.FADE_IN);
		SAAudioManager.Play("RES_ID_BGM_GAME", false, SAAudioManager.DefaultFadeTime);
		SAAudioManager.Stop("RES_ID_BGM_RESULT", false, SAAudioManager.DefaultFadeTime);
		Destroy(_resultObj);
	}

	private void AppliPromotion(){
		SAAudioManager.Play("RES_ID_SE_BUTTON_1_OPEN", false, SAAudioManager.DefaultFadeTime);
		APUnityPluginSetting	setting = new APUnityPluginSetting();
		setting.setParam(APUnityPluginSetting.iOSAppkey,iOSAppKey);
		setting.setParam(APUnityPluginSetting.onStatusArea, true);
		setting.setParam(APUnityPluginSetting.orientation, "UIInterfaceOrientationPortrait");
		setting.setParam(APUnityPluginSetting.isClose, true);
		setting.setParam(APUnityPluginSetting.AndroidAppKey,AndroidAppKey);
		APUnityPlugin.ShowAppliPromotionWall(setting);
	}

	private void FadeChangeSequence(float time, bool inOut, GAME_SEQUENCE sequence){
		fadeTime += Time.deltaTime / time;

		//遷移開始時用の時間を使う
		if(inOut == true){
			//だんだん暗くする
			_fadeBoard.color = new Color(0.0f,0.0f,0.0f,fadeTime);
		}else{
			//だんだん明るくする
			_fadeBoard.color = new Color(0.0f,0.0f,0.0f,1.0f - fadeTime);
		}

		if(fadeTime > 1.0f){
			fadeTime = 0.0f;
			SwitchGameSequence(sequence);
		}
	}

	private void FadeChangeSequence(float time, bool inOut, PLAY_SEQUENCE sequence){
		// Progress grows by deltaTime/time each frame, so with time 0.5 it reaches 1 in about half
		// a second. Alpha rises for a fade to black and falls for a fade in, and once progress
		// passes 1 the next state is entered.
		fadeTime += Time.deltaTime / time;
		
		//遷移開始時用の時間を使う
		if(inOut == true){
			//だんだん暗くする
			_fadeBoard.color = new Color(0.0f,0.0f,0.0f,fadeTime);
		}else{
			//だんだん明るくする
			_fadeBoard.color = new Color(0.0f,0.0f,0.0f,1.0f - fadeTime);
		}
		
		if(fadeTime > 1.0f){
			fadeTime = 0.0f;
			SwitchPlaySequence(sequence);
		}
	}

	private IEnumerator WaitReady(){
		yield return new WaitForSeconds(1.0f);
		SwitchPlaySequence(PLAY_SEQUENCE.FADE_IN);
	}

}
