/*
 * Map page that on its first start opens the tutorial page over itself, and whose start button
 * switches the app to the title screen.
 */
using UnityEngine;

public class UIPageMap_Main : WeldaNex.SAUIPageBase
{
    bool _isFirstTime =  false;

    public UIPageMap_Main ()
    {
    }

    protected override void UIInit ()
    {
        Debug.Log("UIInit called");
        _isInit = true;
    }

    /// <summary>
    /// Returns true only on the first call per instance, right after opening the tutorial; every
    /// later call returns false.
    /// </summary>
    protected override bool isPopPageOnStartPage ()
    {
        if(_isFirstTime == false){
            _ownerScreenManager.PageOpen("RES_ID_UIPAGEMAP_TUTORIAL", true, string.Empty, WeldaNex.SHOW_TYPE_INFO.DEFAULT);
            _isFirstTime = true;
            return true;
        }
        return false;
    }

    void btStartClicked(){
        WeldaNex.SAUITotalManager.setScreenChange("RES_ID_UISCREENTITLE", string.Empty);
    }
}
