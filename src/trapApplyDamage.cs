/*
 * Every collision with a collider named Enemy or antero deals the fixed damage through that
 * object's healthScript.
 */
using UnityEngine;

public class trapApplyDamage : MonoBehaviour {
	public float damage=15f;
	void OnCollisionEnter2D(Collision2D coll) {
		if(coll.collider.name=="Enemy" || coll.collider.name=="antero"){
			coll.gameObject.GetComponent<healthScript>().applyDamage(damage);
		}
	}
}
