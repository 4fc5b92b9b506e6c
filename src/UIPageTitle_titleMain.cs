/*
 * Title page whose start button switches the app to the opening screen; init only logs.
 */
using UnityEngine;

public class UIPageTitle_titleMain : WeldaNex.SAUIPageBase
{
    public UIPageTitle_titleMain ()
    {
    }
    
    protected override void UIInit ()
    {
        Debug.Log("UIInit called");
        _isInit = true;
    }

    void btStartClicked(){
        WeldaNex.SAUITotalManager.setScreenChange("RES_ID_UISCREENOPENING", string.Empty);
    }
}
