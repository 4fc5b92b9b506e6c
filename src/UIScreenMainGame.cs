/*
 * Main game screen that loads and instantiates the game object and hands its manager SwitchTopPage
 * as the way back; the screen counts as initialised only once the load callback runs.
 */
using UnityEngine;

public class UIScreenMainGame : WeldaNex.SAUIScreenBase
{
    GameObject _mng;
    public UIScreenMainGame(){
    }

    protected override void UIInit(){
        WeldaNex.SAResourceManager.GetObject("RES_ID_MAINGAMEOBJECT",typeof(GameObject),loadCallBack);
    }

    private void loadCallBack(string resid, object newObj){
        _mng = (GameObject)Instantiate(newObj as GameObject);
        MainGameManager manager = _mng.GetComponentInChildren<MainGameManager>();
        manager.changeTopPage = SwitchTopPage;

        _isInit = true;
    }

    public override void DeleteUI ()
    {
        base.DeleteUI ();
        Destroy(_mng.gameObject);
    }

    /// <summary>
    /// Shows a rate prompt first when one exists in the scene, then switches to the top screen.
    /// </summary>
    public void SwitchTopPage(){
        RatePopUp _rgObj = FindObjectOfType<RatePopUp>();
    if ( _rgObj ) {
        _rgObj.CraeteRateUsPopUp();
    }
        WeldaNex.SAUITotalManager.setScreenChange("RES_ID_UISCREENTOP", string.Empty);
    }


}
