/*
 * Opening page whose start button switches the app to the map screen; init only logs.
 */
using UnityEngine;

public class UIPageOpening_Main : WeldaNex.SAUIPageBase
{
    public UIPageOpening_Main ()
    {
    }
    
    protected override void UIInit ()
    {
        Debug.Log("UIInit called");
        _isInit = true;
    }

    void btStartClicked(){
        WeldaNex.SAUITotalManager.setScreenChange("RES_ID_UISCREENMAP", string.Empty);
    }
}
