/*
 * Builds the picture book when the page initialises: a fresh TargetIconData reads the saved motion
 * flags, one icon cell is cloned from the prefab per motion and filled in, then the grid and
 * scroll view are laid out and a screen view is reported.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPagePictureBook : WeldaNex.SAUIPageBase
{
    [SerializeField]
    private UIGrid grid;

    [SerializeField]
    private GameObject Object;

    [SerializeField]
    private UIScrollView _scrollView;

    public UIPagePictureBook(){

    }

    protected override void UIInit ()
    {
        TargetIconData _data = new TargetIconData();
        List<TargetIconParam> _paramList = _data.getPlayerParamList();

        for(int i=0; i<_paramList.Count; i++){
            GameObject newObj = (GameObject)Instantiate(Object);
            // Parenting first makes the following scale and position relative to the grid;
            // Reposition afterwards moves each cell into its slot.
            newObj.transform.parent = grid.transform;
            newObj.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
            newObj.transform.localPosition = Vector3.zero;
            TargetIconObj iconObj = newObj.GetComponent<TargetIconObj>();
            iconObj.Action = _paramList[i]._action;
            iconObj.CompleteFlg = _paramList[i]._getFlg;
            iconObj.MotionName = _paramList[i]._name;
            iconObj.SpriteName = _paramList[i]._imagePass;
        }
        grid.Reposition();
        grid.repositionNow = true;
        _scrollView.ResetPosition();
        CGoogleAnalytics ga = FindObjectOfType<CGoogleAnalytics>();
        if (ga != null)
        {
            ga.analytics.TrackScreenview("PagePictureBook");
        }

        _isInit = true;
    }

    private void btn_backClicked(){
        _ownerScreenManager.BackPage(false, WeldaNex.SHOW_TYPE_INFO.DEFAULT);
    }
}
