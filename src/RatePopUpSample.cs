/*
 * Debug GUI with two buttons: one calls the sibling RatePopUp's popup check and the other clears
 * its saved data; each logs a message when no RatePopUp is attached.
 */
using UnityEngine;

public class RatePopUpSample : MonoBehaviour {

	void OnGUI()
	{
		if(GUI.Button(new Rect(20, 10, 200, 100), "ポップアップ出す")) {
			RatePopUp rp = gameObject.GetComponent<RatePopUp>();
			if(rp)	rp.CraeteRateUsPopUp();
			else	Debug.Log("オブジェクトが見つからないよ");
		}
		
		if(GUI.Button(new Rect(20, 110, 200, 100), "ポップアップ初期化")) {
			RatePopUp rp = gameObject.GetComponent<RatePopUp>();
			if(rp)	rp.RemoveData();
			else	Debug.Log("オブジェクトが見つからないよ");
		}
	}

}
