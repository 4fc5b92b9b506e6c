/*
 * Drives the start-camera Animator. SwitchStartFlg sets one of four bool parameters, chosen by
 * camera type, and StartFlg is a flag that the manager reads and clears.
 */
using UnityEngine;

public class MainGameCameraAnim : MonoBehaviour {

	[SerializeField]
	private Animator	_anim;//アニメーターを格納

	private bool	_startFlg;

	public bool StartFlg
	{
		get
		{
			return _startFlg;
		}
		set
		{
			_startFlg = value;
		}
	}

	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	private void StartComplete(){
		_startFlg = true;
	}

	public void SwitchStartFlg(CAMERA_TYPE type, bool flg){
		switch(type){
		case CAMERA_TYPE.START1 : _anim.SetBool("startFlg1",flg); break;
		case CAMERA_TYPE.START2 : _anim.SetBool("startFlg2",flg); break;
		case CAMERA_TYPE.START3 : _anim.SetBool("startFlg3",flg); break;
		case CAMERA_TYPE.START4 : _anim.SetBool("startFlg4",flg); break;
		}
	}
	
	public void SwitchAnimatorSpeed(bool flg){
		// A speed of 0 freezes the animation on its current frame, and 1 plays it at the normal
		// rate.
		if(flg){
			_anim.speed = 1.0f;
		}else{
			_anim.speed = 0.0f;
		}
	}
}
