/*
 * Leaves a trail of blood stains. Each time the object has moved more than dropBloodEvery since
 * the last stain, it spawns a half-transparent, randomly rotated copy of blood1 under the arena.
 */
using UnityEngine;

public class bloodSpitter : MonoBehaviour {
	public Transform blood1;
	private Vector3 lastPos;
	public float dropBloodEvery = 1.5f;
	
	private Transform arena;

	// Use this for initialization
	void Start () {
		lastPos=transform.position;
		arena = GameObject.Find("arena").transform;
	}
	
	// Update is called once per frame
	void Update () {
		if((transform.position-lastPos).magnitude>dropBloodEvery){
			lastPos=transform.position;
			if(blood1){
				Vector3 t = transform.position;
				t.z=0.3f;
				Transform newBlood1=Instantiate(blood1,t,Quaternion.identity) as Transform;
				Color clr = newBlood1.GetComponent<SpriteRenderer>().color;

				clr.a=0.5f;
				newBlood1.Rotate(new Vector3(0f, 0f,Random.Range(0, 360)));
				newBlood1.GetComponent<SpriteRenderer>().color=clr;
				newBlood1.localScale=transform.localScale;
				// A random negative sorting order keeps stains behind other sprites and layers
				// overlapping stains in varied order.
				newBlood1.GetComponent<SpriteRenderer>().sortingOrder = Random.Range(-1000,0);
				newBlood1.parent=arena;
			}
		}
		
		if(transform.GetComponent<Rigidbody2D>().velocity==Vector2.zero){
			// Destroy(this) removes only this component, which stops the trail once the body halts
			// or passes the 16.7 radius.
			Destroy(this);
		}
		if(transform.position.magnitude>16.7f){
			Destroy(this);
		}
	}
}
