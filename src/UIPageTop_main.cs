/*
 * Top menu page: on init it seeds defaults on first launch, shows the saved high score, applies
 * the saved sound setting to both the icon and the audio mute, and reports a screen view. Its
 * buttons start the game screen, open the picture book or option pages, show a promotion wall,
 * sign in to show the leaderboard, and toggle sound, saving the choice under SOUND_FLG.
 */
using UnityEngine;
using System;
using GooglePlayGames;
public class UIPageTop_main : WeldaNex.SAUIPageBase
{
    private const string AndroidAppKey = "YOUR_ANDROID_APP_KEY";
    private const string iOSAppKey = "YOUR_IOS_APP_KEY";
    [SerializeField]
    private UILabel label;

    [SerializeField]
    private UISprite _uiSprite;

    private int _soundFlg;

    private static Action<bool> hp;

    public UIPageTop_main ()
    {
    }
    
    protected override void UIInit ()
    {


        // StartUpFlg is 0 only until this first runs, so sound defaults to on exactly once and
        // later launches keep the player's choice.
        if(PlayerPrefs.GetInt("StartUpFlg") == 0){
            PlayerPrefs.SetInt("SOUND_FLG",1);
            PlayerPrefs.SetInt("StartUpFlg",1);
        }

        // A missing HIGH_SCORE reads as 0, so a new player sees HIGH SCORE : 0回.
        int score = PlayerPrefs.GetInt("HIGH_SCORE");
        label.text = "HIGH SCORE : " + score.ToString( ) + "回";

        if(PlayerPrefs.GetInt("SOUND_FLG") > 0){
            _uiSprite.spriteName = "dl_icon_sound_on";
            WeldaNex.SAAudioManager.MuteOff();
        }else{
            _uiSprite.spriteName = "dl_icon_sound_off";
            WeldaNex.SAAudioManager.MuteOn();
        }

        CGoogleAnalytics ga = FindObjectOfType<CGoogleAnalytics>();
        if (ga != null)
        {
            ga.analytics.TrackScreenview("PageTitle");
        }

        _isInit = true;
    }

    protected virtual void HideUI()
    {
        _isShow= false;
    }

    void btn_gameStartClicked(){
        WeldaNex.SAUITotalManager.setScreenChange("RES_ID_UISCREENMAINGAME", string.Empty );
    }

    private void btn_BookClicked(){
        _ownerScreenManager.PageOpen("RES_ID_UIPAGEPICTUREBOOK", true, string.Empty, WeldaNex.SHOW_TYPE_INFO.DEFAULT);
    }

    private void btn_SettingClicked(){
        _ownerScreenManager.PageOpen("RES_ID_UIPAGEOPTION", true, string.Empty, WeldaNex.SHOW_TYPE_INFO.DEFAULT);
    }

    private void btn_appliPromotionClicked(){

        APUnityPluginSetting _setting = new APUnityPluginSetting();
        _setting.setParam(APUnityPluginSetting.iOSAppkey, iOSAppKey);
        _setting.setParam(APUnityPluginSetting.onStatusArea, true);
        _setting.setParam(APUnityPluginSetting.orientation, "UIInterfaceOrientationPortrait");
        _setting.setParam(APUnityPluginSetting.isClose, true);
        _setting.setParam(APUnityPluginSetting.AndroidAppKey, AndroidAppKey );
        APUnityPlugin.ShowAppliPromotionWall(_setting);
    }
    private void btn_rankingClicked(){

            // The Play Games platform is activated before authenticating, and the leaderboard is
            // shown only when sign-in succeeds.
            GooglePlayGames.PlayGamesPlatform.Activate();
        UnityEngine.Social.localUser.Authenticate((bool success) => {
            UnityEngine.Debug.Log("login: "+ success);
            if(success)
                UnityEngine.Social.ShowLeaderboardUI();
        });
    }

    private void btn_SoundClicked(){
        // Reads the saved flag rather than a field so the toggle always flips the persisted value;
        // icon, saved flag and mute state change together.
        _soundFlg = PlayerPrefs.GetInt("SOUND_FLG");
        if(_soundFlg > 0){
            _uiSprite.spriteName = "dl_icon_sound_off";
            PlayerPrefs.SetInt("SOUND_FLG", 0);
            WeldaNex.SAAudioManager.MuteOn();
        }else{
            _uiSprite.spriteName = "dl_icon_sound_on";
            PlayerPrefs.SetInt("SOUND_FLG", 1);
            WeldaNex.SAAudioManager.MuteOff();
        }
    }

    private void OnAuthCB(bool result)
    {
        UnityEngine.Debug.Log("サインイン: " + result);
    }

}
