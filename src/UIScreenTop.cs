/*
 * Top screen whose init only logs and marks itself initialised.
 */
using UnityEngine;

public class UIScreenTop : WeldaNex.SAUIScreenBase
{
    public UIScreenTop (){
    }
    protected override void UIInit ()
    {
        Debug.Log("UIInit called");
        _isInit = true;
    }
}
