/*
 * Drives one moving target: Start builds its level's weighted action table, may lock in one
 * special move and picks a speed multiplier; then each frame it either re-rolls a normal action on
 * a short timer and moves the rigidbody, or falls once past x 5.5. SwitchTargetAction alone sets
 * animator flags, speed and collider shape, and saves each action it plays as seen. Callers set
 * NowTargetLevel before Start, then use StartFlg, MovePermitFlg and FailureFlg to steer it;
 * EndState runs endCallback and destroys the object.
 */
using UnityEngine;

public class MainGameTarget : MonoBehaviour {

    [SerializeField]
    private Animator _anim;

    [SerializeField]
    private BoxCollider2D box;

    private Vector2 _targetSpeed;

    //終了処理にコールバックで渡すメソッドタイプを定義
    public delegate void EndMethod();

    //終了処理に渡すメソッド
    public EndMethod endCallback;
    private TARGET_ACTION _targetStatus;
    private TARGET_ACTION[] _actionType = { 
        TARGET_ACTION.DASH, TARGET_ACTION.WALK, TARGET_ACTION.STOP, TARGET_ACTION.BACK 
    };
    private int _nowActionType;
    private float timer = 0;

    private bool _startFlg = false;
    private TARGET_LEVEL _nowTargetLevel;
    private bool _specialMottionFlg;
    private bool _movePermitFlg;
    private bool _tagetDrop;
    private bool _failureFlg;

    private TargetLevelData _targetLevelData;
    private TargetIconData _data;

    private float levelSpeedScale = 1.0f;

    /// <summary>
    /// Starting play also sets the animator speed back to 1, undoing the freeze that
    /// SpecialActionLottery applies at Start.
    /// </summary>
    public bool StartFlg{
        set{
            _startFlg = value;
            _anim.speed = 1;
            Debug.Log ("speed");
        }
    }

    public TARGET_LEVEL NowTargetLevel{
        set{
            _nowTargetLevel = value;
        }
    }

    public bool MovePermitFlg{
        set{
            _movePermitFlg = value;
        }
    }

    /// <summary>
    /// Setting true switches to DASH unless the target is already falling or locked into a special
    /// move; Update then keeps applying that speed even when play has not started.
    /// </summary>
    public bool FailureFlg{
        set{
            _failureFlg = value;
            if(_failureFlg && !_tagetDrop && !_specialMottionFlg){
                SwitchTargetAction(TARGET_ACTION.DASH);
            }
        }
    }

    // Use this for initialization
    void Start () {
        _targetStatus = TARGET_ACTION.STOP;
        _data = new TargetIconData();
        // Reads _nowTargetLevel here, so the level must be assigned before Start runs; levels 1
        // and 2 build empty special tables and skip the special roll.
        _targetLevelData = new TargetLevelData(_nowTargetLevel);

        if(_targetLevelData.getSpecialFlg()) {
            // lottery is 0..99, so values 0..6 (a 7% chance) give this target one special action for
            // its whole run.
            int lottery = Random.Range(0,100);
            if(lottery < 7){
                SpecialActionLottery();
            }
        }
        // Only levels 5 and 6 speed up: a DASH speed of 5 becomes 6 at level 5 and 7.5 at level 6,
        // while other levels keep 1.0.
        switch(_nowTargetLevel){
        case TARGET_LEVEL.LEVEL_5:
            levelSpeedScale = 1.2f;
            break;
        case TARGET_LEVEL.LEVEL_6:
            levelSpeedScale = 1.5f;
            break;
        }
    }
    
    // Update is called once per frame
    void Update () {
        // Past x 5.5 the target falls: DROP is chosen once, guarded by _tagetDrop, and vertical
        // speed is forced to -5; a rocket keeps its own motion and only raises dropFlg.
        if(transform.localPosition.x > 5.5){
            if(_targetStatus != TARGET_ACTION.ROCKET){
                if(_specialMottionFlg){
                    _anim.speed = 0;
                }
                if(!_tagetDrop){
                    SwitchTargetAction(TARGET_ACTION.DROP);
                    _tagetDrop = true;
                }
                rigidbody2D.velocity = new Vector2 (0,-5);
            }
            _anim.SetBool("dropFlg", true);
        }else{
            if(_startFlg && !_failureFlg){
                // A special move keeps its action for the whole run, so only normal targets roll;
                // timer starts at 0, so the first roll happens on the first frame, and later rolls
                // wait 0.2 to 0.4 seconds.
                if(!_specialMottionFlg){
                    timer -= Time.deltaTime;
                    if(timer <= 0){
                        timer = UnityEngine.Random.Range(0.2f,0.4f);
                        ActionLottery();
                    }
                }
                if(_movePermitFlg){
                    // A rocket accelerates by adding force every frame, while other actions set a
                    // fixed velocity.
                    if(_targetStatus == TARGET_ACTION.ROCKET){
                        rigidbody2D.AddForce(_targetSpeed * levelSpeedScale);
                    }else{
                        rigidbody2D.velocity = _targetSpeed * levelSpeedScale;
                    }
                }else{
                    rigidbody2D.velocity = new Vector2(0.0f,0.0f);
                }
            }
            if(_failureFlg){
                rigidbody2D.velocity = _targetSpeed * levelSpeedScale;
            }
        }

    }

    private void ActionLottery(){
        int lottery = Random.Range(0,100);
        TARGET_ACTION loteryAction = _targetLevelData.getNormalActionLottery(lottery);
        SwitchTargetAction(loteryAction);
    }

    private void SpecialActionLottery(){
        _specialMottionFlg = true;
        _anim.speed = 0;
        int lottery = Random.Range(0,100);
        TARGET_ACTION loteryAction = _targetLevelData.getSpecialActionLottery(lottery);
        SwitchTargetAction(loteryAction);
    }


    /// <summary>
    /// Clears the normal-action animator flags first so only the new one is raised; STOP, BACK and
    /// STUMBLE override the timer Update just set, e.g. STOP holds for 0.45 s instead of 0.2 to 0.4
    /// s.
    /// </summary>
    private void SwitchTargetAction(TARGET_ACTION _action){
        SetDeactivateFlg();
        switch(_action){
        case TARGET_ACTION.DASH:
            _anim.SetBool("runFlg", true);
            _targetSpeed = new Vector2(5.0f,0.0f);
            break;
        case TARGET_ACTION.WALK:
            _anim.SetBool("walkFlg", true);
            _targetSpeed = new Vector2(1.5f,0.0f);
            break;
        case TARGET_ACTION.STOP:
            timer = 0.45f;
            _anim.SetBool("stopFlg", true);
            _targetSpeed = new Vector2(0.0f,0.0f);
            break;
        case TARGET_ACTION.DROP:
            WeldaNex.SAAudioManager.Play("RES_ID_VOICE_SCREAM", false, WeldaNex.SAAudioManager.DefaultFadeTime);
            break;
        case TARGET_ACTION.BACK:
            timer = 0.38f;
            _anim.SetBool("backFlg", true);
            _targetSpeed = new Vector2(-1.0f,0.0f);
            break;
        case TARGET_ACTION.TUMBLE:
            break;
        case TARGET_ACTION.STUMBLE:
            timer = 0.7f;
            _anim.SetBool("stumbleFlg", true);
            _targetSpeed = new Vector2(0.0f,0.0f);
            break;
        case TARGET_ACTION.ROCKET:
            // Special moves reshape the collider: size stays 0.5 by 2.3 and only the horizontal
            // center offset differs per move.
            SetBoxCollider2D(0.5f,2.3f,1.5f,0.0f);
            _anim.SetBool("rocketFlg", true);
            _targetSpeed = new Vector2(10.0f,0.0f);
            break;
        case TARGET_ACTION.BRIDGE:
            SetBoxCollider2D(0.5f,2.3f,0.8f,0.0f);
            _anim.SetBool("bridgeFlg", true);
            _targetSpeed = new Vector2(5.0f,0.0f);
            break;
        case TARGET_ACTION.HANDSPRING:
            SetBoxCollider2D(0.5f,2.3f,0.2f,0.0f);
            _anim.SetBool("handspringFlg", true);
            _targetSpeed = new Vector2(5.0f,0.0f);
            break;
        case TARGET_ACTION.CARVING_ALONG:
            if(PlayerPrefs.GetInt( "tumbleMotionFlg") <= 0){
                PlayerPrefs.SetInt( "tumbleMotionFlg",1);
            }
            SetBoxCollider2D(0.5f,2.3f,1.7f,0.0f);
            _anim.SetBool("crawlingFlg", true);
            _targetSpeed = new Vector2(3.0f,0.0f);
            break;
        }

        // Every switch, DROP included, marks the action as seen in the saved flags the picture
        // book reads.
        _targetStatus = _action;
        _data.SetTargetIconMotionFlg(_action);
    }

    private void SetDeactivateFlg(){
        _anim.SetBool("runFlg", false);
        _anim.SetBool("walkFlg", false);
        _anim.SetBool("stopFlg", false);
        _anim.SetBool("stumbleFlg", false);
        _anim.SetBool("backFlg", false);
    }

    private void SetBoxCollider2D(float w,float h,float x,float y){
        box.size = new Vector2(w,h);
        box.center = new Vector2(x,y);
    }

    public void DeleteTarget(){
        Destroy(gameObject);
    }

    /// <summary>
    /// endCallback must be assigned before this runs, since invoking a null delegate throws and the
    /// object would then not be destroyed.
    /// </summary>
    public void EndState(){
        //終了処理にコールバック
        endCallback();
        DeleteTarget();
    }

}
