/*
 * A target entering this trigger runs its end callback and is destroyed.
 */
using UnityEngine;

public class MainGameWall : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D col){
        if(col.gameObject.tag == "Target"){
            MainGameTarget target = col.GetComponent<MainGameTarget>();
            target.EndState();
        }
    }
}
