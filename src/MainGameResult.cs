/*
 * Result screen: shows the score and the stored high score, swaps the game music for the result
 * music on start, and forwards its three button clicks to delegates that the manager assigns.
 */
using UnityEngine;
using WeldaNex;

public class MainGameResult : MonoBehaviour {

	public delegate void buttonCallback();

	[SerializeField]
	private UILabel _score;

	[SerializeField]
	private UILabel _highScore;
	[SerializeField]
	private UIButton _btnBack;
	[SerializeField]
	private UIButton _btnContinue;
	[SerializeField]
	private UIButton _btnAppliPromotion;
	
	public buttonCallback	BtnBack,BtnContinue,BtnAppliPromotion;

	public int Score {
		set{ _score.text = value.ToString() + "回";

			//ハイスコア記録
			if(value > PlayerPrefs.GetInt("HIGH_SCORE")){

				//スコア送信
				Social.ReportScore(value, "YOUR_LEADERBOARD_ID", (bool success) => {
					if(success){
						Debug.Log("GameServiceへスコア" + value + "を送信");
					}else{
						//GameServiceに失敗
					}
				});


				PlayerPrefs.SetInt("HIGH_SCORE",value);
			}
		}
	}

	// Use this for initialization
	void Start () {
		// The delegates must be assigned before any click, because each handler invokes its
		// delegate directly.
		EventDelegate.Add(_btnBack.onClick, btnBackClicked);
		EventDelegate.Add(_btnContinue.onClick, btnContinueClicked);
		EventDelegate.Add(_btnAppliPromotion.onClick, btnAppliPromotionClicked);
		SAAudioManager.Stop("RES_ID_BGM_GAME",false,SAAudioManager.DefaultFadeTime);
		SAAudioManager.Play("RES_ID_BGM_RESULT",false,SAAudioManager.DefaultFadeTime);
		_highScore.text = "HIGH SCORE : " + PlayerPrefs.GetInt("HIGH_SCORE").ToString() + "回";
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void btnBackClicked(){
		BtnBack();
	}
	public void btnContinueClicked(){
		BtnContinue();
	}
	public void btnAppliPromotionClicked(){
		BtnAppliPromotion();
	}
}
