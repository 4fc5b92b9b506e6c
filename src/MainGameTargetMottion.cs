/*
 * Toggles the target's move permission, which decides whether Update moves it or holds it still.
 */
using UnityEngine;

public class MainGameTargetMottion : MonoBehaviour {

    [SerializeField]
    private MainGameTarget target;

    public void MovePermit(){
        target.MovePermitFlg = true;
    }

     public void MoveRejection(){
        target.MovePermitFlg = false;
    }

}
