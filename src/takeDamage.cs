/*
 * Gives an object health that only Antero-tagged bodies can hurt. Their absolute angular velocity
 * times damageMultiplier is subtracted when it reaches the threshold: 100 deals 40, while 40 gives
 * 16 and is ignored. The object is destroyed once health falls below zero.
 */
using UnityEngine;

public class takeDamage : MonoBehaviour {
	
	public float health=100f;
	
	public float damageMultiplier=0.4f;
	public float damageTreshold=20f;
	
	void OnCollisionEnter2D(Collision2D coll) {
		Debug.Log(coll.collider.name);
		if(coll.gameObject.tag=="Antero"){
			float v = coll.rigidbody.angularVelocity;
			if(v<0f){
				v=-v;
			}
			v=v*damageMultiplier;
			if(v<damageTreshold){ v=0f;}
			else{
				health=health-v;
			}
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(health<0f){
			Destroy(gameObject);
		}
	}
}
