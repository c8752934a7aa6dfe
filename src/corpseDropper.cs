/*
 * Once the object is more than 16.7 units from the origin, dropping stays on and the object sinks
 * along z ever faster.
 */
using UnityEngine;

public class corpseDropper : MonoBehaviour {
	private bool dropping;
	private float dropSpeed=1f;

	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate () {
		if(transform.position.magnitude>16.7f){
			dropping=true;
		}
		if(dropping){
			transform.Translate (new Vector3(0,0,dropSpeed*Time.deltaTime));
			dropSpeed=dropSpeed+(9.8f*2f)*Time.deltaTime;
		}
	}
}
