/*
 * Handles the player's tap during PLAY_GAME. A tap while the player's collider overlaps a target
 * is a hit, and any other tap is a miss. A hit removes the target, adds to the score, and plays
 * the success motion, sound and background-dependent particles, then sends the manager to WAIT. A
 * miss plays the failure motion, stops the game music, plays a random voice and flags the target
 * as failed. _touchFlg allows one tap per target, and the generator clears it when it spawns the
 * next one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// メインゲームのオペレーション機能
/// ターゲット出現や制御を司る
/// </summary>
public class MainGameOperation : MainGameBaseBehaviour {

	[SerializeField]
	private GameObject _player;
	[SerializeField]
	private MainGamePlayer	_mainGameplayer;
	[SerializeField]
	private MainGamePlayer	_mgp;

	private bool	_touchFlg;
	private PLAYER_MOTION	_currentMotion;

	//エフェクト生成ローカル
	[SerializeField]
	private List<GameObject>	_successParticle;
	/// <summary>
	/// Only the two cliff backgrounds are keys. CreateParticle sends the night and building
	/// backgrounds to the night effect and all other backgrounds to the evening effect.
	/// </summary>
	private Dictionary<BG_TYPE,GameObject>	_particleDec = new Dictionary<BG_TYPE, GameObject>();

	[SerializeField]
	private GameObject		_particleParent;

	public bool TouchFlg {
		get { return _touchFlg; }
		set { _touchFlg = value; }
	}

	public PLAYER_MOTION CurrentMotion{
		get{ return _currentMotion; }
		set{ _currentMotion = value; }
	}

	// Use this for initialization
	protected override void MainGame_Start () {
		// _successParticle needs at least two entries: index 0 is the evening effect and index 1
		// the night effect.
		_particleDec.Add(BG_TYPE.CLIFF_EVENING,_successParticle[0]);
		_particleDec.Add(BG_TYPE.CLIFF_NIGHT,_successParticle[1]);
		_currentMotion = PLAYER_MOTION.STANDBY;
		SetActivation = true;
	}
	
	// Update is called once per frame
	protected override void MainGame_Update () {
		//操作機能
		if(MainGame.PlaySequence == PLAY_SEQUENCE.PLAY_GAME 
		   && MainGame.GameSequence == GAME_SEQUENCE.PLAY 
		   && Input.GetMouseButtonDown(0)
		   && _touchFlg == false){

			//タップ通知
			//ターゲットに当たっているかどうか
			if(_mainGameplayer.HitFlg == true){

				//ターゲットをオブジェクト破棄
				Generator.CurrentTarget.GetComponent<MainGameTarget>().DeleteTarget();
				//スコア計算
				Score.AddScore();
				_mainGameplayer.HitFlg = false;

				//プレイヤー動作
				SetPlayerMotion(PLAYER_MOTION.SUCCESS);

				//SE再生
				SAAudioManager.Play("RES_ID_SE_SUCCESS", false, SAAudioManager.DefaultFadeTime);

				//エフェクト生成
				if(MainGame.NowBgType == BG_TYPE.CLIFF_NIGHT || MainGame.NowBgType == BG_TYPE.BUILDING){
					// Night-style backgrounds get two bursts offset from the player, at 0.2 and
					// 0.3 seconds; other backgrounds get a single burst at 0.2 seconds.
					StartCoroutine(CreateParticle(0.2f, new Vector2(_player.transform.localPosition.x - 1.0f, _player.transform.localPosition.y + 1.0f)));
					StartCoroutine(CreateParticle(0.3f, new Vector2(_player.transform.localPosition.x + 1.0f, _player.transform.localPosition.y + 2.0f)));
				}else{
					StartCoroutine(CreateParticle(0.2f, new Vector2(0.0f,0.0f)));
				}

				MainGame.SwitchPlaySequence(PLAY_SEQUENCE.WAIT);

			}else{
				SetPlayerMotion(PLAYER_MOTION.FAILURE);

				//BGM停止
				SAAudioManager.Stop("RES_ID_BGM_GAME", false, SAAudioManager.DefaultFadeTime);

				//ボイス再生
				int voiceLottery = Random.Range(0,100);
				// Range(0,100) yields 0–99. Values 0–32 and 33–65 pick the first two voices (33
				// values each), and 66–99 picks the third (34 values).
				if(voiceLottery < 33){
					SAAudioManager.Play("RES_ID_VOICE_SIMA", false, SAAudioManager.DefaultFadeTime);
				}else if(voiceLottery < 66){
					SAAudioManager.Play("RES_ID_VOICE_YABE", false, SAAudioManager.DefaultFadeTime);
				}else{
					SAAudioManager.Play("RES_ID_VOICE_A", false, SAAudioManager.DefaultFadeTime);
				}
				Generator.SetTagetFailureFlg();
			}
			_touchFlg = true;//タップ終了
		}
	}

	public void SetPlayerMotion(PLAYER_MOTION pm){
		_mgp.SetMotion(pm);
		_currentMotion = pm;
	}

	private IEnumerator CreateParticle(float time, Vector2 vec2){
		yield return new WaitForSeconds(time);

		GameObject gm;
		if(MainGame.NowBgType == BG_TYPE.CLIFF_NIGHT || MainGame.NowBgType == BG_TYPE.BUILDING){
			gm = Instantiate(_particleDec[BG_TYPE.CLIFF_NIGHT]) as GameObject;
			gm.transform.parent = _particleParent.transform;
			gm.transform.localPosition = vec2;
		}else{
			gm = Instantiate(_particleDec[BG_TYPE.CLIFF_EVENING]) as GameObject;
			// Setting the parent keeps the instance's spawn position, so vec2 is not applied on
			// this path.
			gm.transform.parent = _particleParent.transform;
		}
	}
}
