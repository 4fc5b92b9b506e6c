/*
 * Main game page whose initialisation only reports a screen view to analytics, when an analytics
 * object exists.
 */
using UnityEngine;

public class UIPageMainGame : WeldaNex.SAUIPageBase
{

    public UIPageMainGame(){
    }

    protected override void UIInit ()
    {
        CGoogleAnalytics ga = FindObjectOfType<CGoogleAnalytics>();
        if (ga != null)
        {
            ga.analytics.TrackScreenview("PageMainGame");
        }

        _isInit = true;
    }
}
