/*
 * Map screen with no setup beyond logging and marking itself initialised.
 */
using UnityEngine;

public class UIScreenMap : WeldaNex.SAUIScreenBase
{
    public UIScreenMap ()
    {
    }
    
    protected override void UIInit ()
    {
        Debug.Log("UIInit called");
        _isInit = true;
    }
}
