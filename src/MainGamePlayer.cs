/*
 * Tracks whether a collider tagged Target overlaps the player, using 2D trigger enter and exit,
 * and maps motion values onto the animator's success and failure bools.
 */
using UnityEngine;

public class MainGamePlayer : MonoBehaviour {

	[SerializeField]
	private Animator _anim;
	private bool	_hitFlg;

	public bool HitFlg {
		get { return _hitFlg; }
		set { _hitFlg = value; }
	}

	// Use this for initialization
	void Start () {
		_hitFlg = false;
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// 衝突したターゲットがあるかどうか
	/// </summary>
	void OnTriggerEnter2D(Collider2D col){
		if(col.gameObject.tag == "Target"){
			_hitFlg = true;
		}
	}

	void OnTriggerExit2D(Collider2D col){
		if(col.gameObject.tag == "Target"){
			_hitFlg = false;
		}
	}

	public void SetMotion(PLAYER_MOTION pm){
		switch(pm){
		// STANDBY clears both bools. SUCCESS and FAILURE each set only their own bool, so they
		// depend on STANDBY to reset.
		case PLAYER_MOTION.STANDBY : _anim.SetBool("successFlg",false); _anim.SetBool("failureFlg",false); break;
		case PLAYER_MOTION.FAILURE : _anim.SetBool("failureFlg",true); break;
		case PLAYER_MOTION.SUCCESS : _anim.SetBool("successFlg",true); break;
		}
	}

}
