/*
 * Maps the score to a difficulty level every frame and shows that level on the label; the
 * generator reads NowLevel whenever it spawns a target.
 */
using UnityEngine;

public class MainGameLevelManager : MainGameBaseBehaviour {

	[SerializeField]
	private UILabel	label;

	private TARGET_LEVEL _nowLevel;

	public TARGET_LEVEL NowLevel{
		get{return _nowLevel;}
	}

	// Use this for initialization
	protected override void MainGame_Start () {
		_nowLevel = TARGET_LEVEL.LEVEL_1;
		SetActivation = true;
	}
	
	// Update is called once per frame
	protected override void MainGame_Update () {
		int	tempScore = Score.GetScore();
		// Scores 0–2 give level 1, 3–5 level 2, 6–8 level 3, 9–11 level 4, 12–19 level 5, and 20
		// or more the top level. For example, a score of 10 gives LEVEL 4.
		if(tempScore < 3){
			_nowLevel = TARGET_LEVEL.LEVEL_1;
			label.text = "LEVEL 1";
		}else if(tempScore < 6){
			_nowLevel = TARGET_LEVEL.LEVEL_2;
			label.text = "LEVEL 2";
		}else if(tempScore < 9){
			_nowLevel = TARGET_LEVEL.LEVEL_3;
			label.text = "LEVEL 3";
		}else if(tempScore < 12){
			_nowLevel = TARGET_LEVEL.LEVEL_4;
			label.text = "LEVEL 4";
		}else if(tempScore < 20){
			_nowLevel = TARGET_LEVEL.LEVEL_5;
			label.text = "LEVEL 5";
		}else{
			_nowLevel = TARGET_LEVEL.LEVEL_6;
			label.text = "LEVEL MAX";
		}
	}
}
