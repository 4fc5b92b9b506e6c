/*
 * Option page that reports a screen view to analytics when available and whose back button returns
 * to the previous page.
 */
using UnityEngine;

public class UIPageOption : WeldaNex.SAUIPageBase
{
    public UIPageOption(){
    }

    protected override void UIInit ()
    {
        CGoogleAnalytics ga = FindObjectOfType<CGoogleAnalytics>();
        if (ga != null)
        {
            ga.analytics.TrackScreenview("PageOption");
        }
        _isInit = true;
    }

    private void btn_backClicked(){
        _ownerScreenManager.BackPage(false, WeldaNex.SHOW_TYPE_INFO.DEFAULT);
    }
}
