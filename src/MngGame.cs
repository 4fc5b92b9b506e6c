/*
 * Finds the analytics component if none was assigned in the inspector, then reports session state
 * when the app is paused or resumed, passing false on pause and true on resume.
 */
using UnityEngine;

public class MngGame : MonoBehaviour {

    [SerializeField]
    private CGoogleAnalytics ga;

    // Use this for initialization
    void Start () {
        if(ga == null){
            ga = FindObjectOfType<CGoogleAnalytics>();
        }
    }
    
    // Update is called once per frame
    void Update () {
    
    }

    // アプリがフォーカスを失った時の処理
    void OnApplicationPause(bool pauseStatus){
        if(pauseStatus){
            if(ga != null){
                ga.analytics.TrackSession(false);
            }
        }else{
            if(ga != null){
                ga.analytics.TrackSession(true);
                Debug.Log("ぴよ～");
            }
        }
    }
}
