/*
 * Option screen whose init does nothing but mark itself initialised.
 */
using UnityEngine;

public class UIScreenOption : WeldaNex.SAUIScreenBase
{
    public UIScreenOption(){
    }

    protected override void UIInit ()
    {
        _isInit = true;
    }
}
