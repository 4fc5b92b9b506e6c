/*
 * Builds a fixed table of eleven collectible motions, each pairing an action with a PlayerPrefs
 * key, a display name and a sprite name, and reads each key's saved value once at construction,
 * which is 0 when unset. SetTargetIconMotionFlg writes 1 to the key of a performed action if the
 * value read was not yet positive; the picture book builds a new instance to learn which motions
 * are unlocked.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetIconData {

    private List<TargetIconParam> _targetIconList = new  List<TargetIconParam>();

    public TargetIconData(){
        _targetIconList.Add(new TargetIconParam(TARGET_ACTION.DASH,"dashMotionFlg","走る","run"));
        _targetIconList.Add(new TargetIconParam(TARGET_ACTION.WALK,"walkMotionFlg","歩く","walk"));
        _targetIconList.Add(new TargetIconParam(TARGET_ACTION.DROP,"dropMotionFlg","落ちる","drop"));
        _targetIconList.Add(new TargetIconParam(TARGET_ACTION.STOP,"stopMotionFlg","止まる","stop"));
        _targetIconList.Add(new TargetIconParam(TARGET_ACTION.BACK,"backMotionFlg","バックステップ","back"));
        _targetIconList.Add(new TargetIconParam(TARGET_ACTION.STUMBLE,"stumbleMotionFlg","つまずく","stumble"));
        _targetIconList.Add(new TargetIconParam(TARGET_ACTION.TUMBLE,"tumbleMotionFlg","こける","tumble"));
        _targetIconList.Add(new TargetIconParam(TARGET_ACTION.CARVING_ALONG,"carvingAlongMotionFlg","ほふく前進","crawlingAlong"));
        _targetIconList.Add(new TargetIconParam(TARGET_ACTION.BRIDGE,"bridgeMotionFlg","ブリッジ","bridge"));
        _targetIconList.Add(new TargetIconParam(TARGET_ACTION.HANDSPRING,"handSpringMotionFlg","バク転","backHandspring"));
        _targetIconList.Add(new TargetIconParam(TARGET_ACTION.ROCKET,"rocketMotionFlg","ロケット","rocket"));
    }

    public List<TargetIconParam> getPlayerParamList(){
        return _targetIconList;
    }

    /// <summary>
    /// Scans every entry rather than stopping at the first match; the check uses the value read at
    /// construction, which is not updated after the write.
    /// </summary>
    public void SetTargetIconMotionFlg(TARGET_ACTION action){

        for(int i=0; i<_targetIconList.Count; i++){
            if(_targetIconList[i]._action == action){
                if(_targetIconList[i]._getFlg <= 0){
                    PlayerPrefs.SetInt(_targetIconList[i]._flgName,1);
                }
            }
        }
    }
}

public class TargetIconParam{
    public TARGET_ACTION _action;
    public string _flgName;
    public int _getFlg;
    public string _name;
    public string _imagePass;

    /// <summary>
    /// The second parameter is the PlayerPrefs key, kept as _flgName, while _getFlg holds the value
    /// saved under it when this object was built.
    /// </summary>
    public TargetIconParam(TARGET_ACTION action,string getFlg, string name, string imagePass){
        _action = action;
        _flgName = getFlg;
        _getFlg = PlayerPrefs.GetInt(getFlg);
        _name = name;
        _imagePass = imagePass;
    }
}
