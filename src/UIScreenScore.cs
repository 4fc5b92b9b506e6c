/*
 * Score screen whose init only marks itself initialised, with no setup.
 */
using UnityEngine;

public class UIScreenScore : WeldaNex.SAUIScreenBase
{
    public UIScreenScore (){    
    }

    protected override void UIInit ()
    {
        _isInit = true;
    }
}
