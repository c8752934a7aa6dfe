/*
 * Turns collisions of a spinning weapon into damage, or into sounds. Damage comes from the parent
 * body's angular velocity, scaled by the parent's x scale and made positive. Hits on an Axe
 * collider play a clang and spawn sparks at the contact point.
 */
using UnityEngine;

public class applyDamageMonster : MonoBehaviour {
	public Transform sparks;
	public AudioClip clang1;
	public AudioClip softHit;
	private AudioSource a;
	private float t;
	private float delay=0.3f;
	
	public float damageMultiplier=0.2f;
	public float damageTreshold=20f;
	public float maxDamage=60f;
	
	void Start(){
		// Every script here shares the AudioSource on the gameManager object, so setting a new
		// clip cuts off whatever it was playing.
		a=GameObject.Find("gameManager").GetComponent<AudioSource>();
	}

	void OnCollisionEnter2D(Collision2D coll) {
		if(coll.collider.name=="Enemy" || coll.collider.name=="antero"){
			float v = transform.parent.transform.GetComponent<Rigidbody2D>().angularVelocity;
			v=v*transform.parent.transform.localScale.x;
			
			if(v<0f){
				v=-v;
			}
			// Example: 400 × 0.2 = 80, which the cap reduces to 60. By contrast, 50 × 0.2 = 10 is
			// below the threshold of 20, so it deals no damage and plays the soft-hit sound at
			// most once every 0.3 s.
			v=v*damageMultiplier;
			if(v>maxDamage){
				v=maxDamage;
			}
			if(v<damageTreshold){ 
				v=0f;
				if(softHit && (Time.time >t+delay)){
					t=Time.time;
					a.clip=softHit;
					a.Play();
				}
			}
			else{
				coll.gameObject.GetComponent<healthScript>().applyDamage(v);
			}
		}
		if(coll.collider.name=="Axe"){
			Vector3 pos = coll.contacts[0].point;
			pos.z=-0.5f;
			
			if(clang1){
				a.clip=clang1;
				a.Play();
			}
			Instantiate(sparks,pos,Quaternion.identity);
		}
	}
}
