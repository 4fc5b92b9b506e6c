/*
 * One picture-book cell: the page sets Action, CompleteFlg, MotionName and SpriteName right after
 * instantiating it, and Start, which runs later, uses them to show either the motion's name in
 * full colour or a black silhouette labelled ?????.
 */
using UnityEngine;

public class TargetIconObj : MonoBehaviour {

    [SerializeField]
    private UILabel _nameLabel;

    [SerializeField]
    private UISprite _sprite;

    private TARGET_ACTION _action;
    public TARGET_ACTION Action{
        set{
            _action = value;
            // Nudges the sprite inside the cell for some actions; WALK, STUMBLE, CARVING_ALONG and
            // BRIDGE keep the prefab's position.
            switch(_action){
            case TARGET_ACTION.DASH:
                _sprite.transform.localPosition = new Vector2(0,10);
                break;
            case TARGET_ACTION.DROP:
                _sprite.transform.localPosition = new Vector2(10,-10);
                break;
            case TARGET_ACTION.STOP:
                _sprite.transform.localPosition = new Vector2(-20,5);
                break;
            case TARGET_ACTION.BACK:
                _sprite.transform.localPosition = new Vector2(-10,-12);
                break;
            case TARGET_ACTION.TUMBLE:
                _sprite.transform.localPosition = new Vector2(0,30);
                break;
            case TARGET_ACTION.HANDSPRING:
                _sprite.transform.localPosition = new Vector2(0,30);
                break;
            case TARGET_ACTION.ROCKET:
                _sprite.transform.localPosition = new Vector2(-20,0);
                break;
            }
        }
    }
    private int  _completeFlg;
    public int CompleteFlg{
        set{
            _completeFlg = value;
        }
    }

    private string _motionName;
    public string MotionName{
        set{
            _motionName = value;
        }
    }
    
    public string SpriteName{
        set{
            _sprite.spriteName = value;
        }
    }

    // Use this for initialization
    void Start () {
        // Any positive flag counts as unlocked; 0, the PlayerPrefs default for a missing key,
        // shows the hidden state.
        if(_completeFlg > 0){
            _nameLabel.text = _motionName;
            _sprite.color = new Color(1,1,1);
        }else{
            _nameLabel.text = "?????";
            _sprite.color = new Color(0,0,0);
        }
        // Resizes the sprite to its native pixel size after SpriteName may have swapped its image.
        _sprite.MakePixelPerfect();
    }
    
    // Update is called once per frame
    void Update () {
    
    }
}
