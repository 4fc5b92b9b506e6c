/*
 * Tutorial page whose end button returns to the previous page through its screen manager.
 */
using UnityEngine;

public class UIPageMap_Tutorial : WeldaNex.SAUIPageBase
{
    public UIPageMap_Tutorial ()
    {
    }
    
    protected override void UIInit ()
    {
        Debug.Log("UIInit called");
        _isInit = true;
    }

    void btEndClicked(){
        _ownerScreenManager.BackPage(false, WeldaNex.SHOW_TYPE_INFO.DEFAULT);
    }
}
