/*
 * Opening screen whose init only logs and marks itself initialised.
 */
using UnityEngine;

public class UIScreenOpening : WeldaNex.SAUIScreenBase
{
    public UIScreenOpening ()
    {
    }

    protected override void UIInit ()
    {
        Debug.Log("UIInit called");
        _isInit = true;
    }
}
