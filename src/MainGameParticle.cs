using UnityEngine;

public class MainGameParticle : MonoBehaviour {

	/// <summary>
	/// Each effect object destroys itself 1.25 s after it starts updating.
	/// </summary>
	private float deleteTime = 1.25f;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		deleteTime -= Time.deltaTime;
		if(deleteTime <= 0.0f){
			Destroy(this.gameObject);
		}
	}
}
