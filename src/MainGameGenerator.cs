/*
 * Spawns one target at a time under the target parent while the game is in PLAY and the play step
 * is FADE_OUT. Each new target gets the current level and an end callback that switches the game
 * to RESULT. Spawning also clears the operation's touch flag so the next tap can count. The
 * manager and the operation later drive the live target through the start and failure setters.
 */
using UnityEngine;

public class MainGameGenerator : MainGameBaseBehaviour {

	[SerializeField]
	private GameObject target;
	[SerializeField]
	private GameObject targetParent;
	[SerializeField]
	private BoxCollider2D box;

	private GameObject _currentTarget;
	private MainGameTarget _targetWork;


	/// <summary>
	/// 現在表示中のターゲット
	/// </summary>
	public GameObject CurrentTarget {
		get{ return _currentTarget; }
		set{ _currentTarget = value; }
	}

	
	// Use this for initialization
	protected override void MainGame_Start () {
		//初期化終了
		SetActivation = true;
	}
	
	// Update is called once per frame
	protected override void MainGame_Update () {
		//一定間隔でターゲットを生成
		if(MainGame.PlaySequence == PLAY_SEQUENCE.FADE_OUT && MainGame.GameSequence == GAME_SEQUENCE.PLAY){

			// A target is created only when no current one exists. A destroyed Unity object
			// compares equal to null, so a destroyed target also allows a new spawn.
			if(_currentTarget == null){
				GameObject	tempObj = Instantiate(target) as GameObject;
				tempObj.transform.parent = targetParent.transform;
				tempObj.transform.localPosition = Vector3.zero;
				_currentTarget = tempObj;
				_targetWork = tempObj.GetComponent<MainGameTarget>();
				_targetWork.endCallback = new MainGameTarget.EndMethod(EndProcess);
				_targetWork.NowTargetLevel = LevelManager.NowLevel;
				Operation.TouchFlg = false;
			}
		}

	}

	public void EndProcess(){
		MainGame.SwitchGameSequence(GAME_SEQUENCE.RESULT);
	}

	public void SetTargetStartFlg(){
		_targetWork.StartFlg = true;
	}

	public void SetTagetFailureFlg(){
		_targetWork.FailureFlg = true;
	}

}
