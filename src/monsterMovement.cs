/*
 * Steers an enemy toward the object named antero, and spins it harder the closer it gets. Start
 * randomizes its stats, with 15% chances of stronger variants and of losing child 0 or child 1.
 * FixedUpdate acts only while the game is running, or when manager is unset. After death the enemy
 * sinks along z like the player.
 */
using UnityEngine;

public class monsterMovement : MonoBehaviour {
	public Transform player;
	public float speed = 10f;
	public float aggroRange = 10f;
	public float spinningSpeed=5f;
	public bool randomize=true;
	private Rigidbody2D r;
	public Transform manager;
	private bool vasenKatinen;
	
	private float dropSpeed=1f;
	
	// Use this for initialization
	void Start () {
		// Values 0–32 out of 0–99 mean about a third of enemies spin the opposite way.
		if(Random.Range(0,100)<33){
			vasenKatinen=true;
		}
		
		r=GetComponent<Rigidbody2D>();
		if(GameObject.Find("antero")){
			player = GameObject.Find("antero").transform;
		}
		if(randomize){
			// Speed varies by up to half its value, so the default 10 lands between 5 and 15. Spin
			// and aggro range vary by up to a third.
			speed=speed+Random.Range(-speed/2f,speed/2f);
			spinningSpeed=spinningSpeed+Random.Range(-spinningSpeed/3f,spinningSpeed/3f);
			aggroRange=aggroRange+Random.Range(-aggroRange/3f,aggroRange/3f);
			transform.localScale=transform.localScale*Random.Range(0.8f,1.2f);
			if(Random.Range(0,100)<15){
				spinningSpeed=spinningSpeed*1.75f;
				aggroRange=aggroRange*1.75f;
			}
			if(Random.Range(0,100)<15){
			 	speed=speed*2f;	
			}
			
			if(Random.Range(0,100)<15){
				transform.localScale=transform.localScale*1.8f;
				// A giant variant is 1.8 times larger and has double health.
				transform.GetComponent<healthScript>().health*=2f;	
			}
			if(Random.Range(0,100)<15){
			 	Destroy(transform.GetChild(1).gameObject);	
			}
			if(Random.Range(0,100)<15){
			 	Destroy(transform.GetChild(0).gameObject);	
			}
		}
	}
	
	void FixedUpdate () {
		if(player){
			Vector2 v=player.transform.position-transform.position;
			float m = v.magnitude;
			v=v.normalized;
			
			// Spin strength is aggroRange minus the distance, never below 0. With range 10 at
			// distance 4, torque is scaled by 6; beyond 10 the enemy is still pulled but does not
			// spin.
			float a = aggroRange-m;
			if(a<0f){
				a=0f;
			}
			if(!manager || manager.GetComponent<gameManager>().state==gameState.running){
				if(!transform.GetComponent<healthScript>().isDead){
					r.AddForce(v*speed*Time.deltaTime);
					
					if(!vasenKatinen){
						r.AddTorque(a*Time.deltaTime*spinningSpeed);
					}
					else{
						r.AddTorque(-(a*Time.deltaTime*spinningSpeed));
					}
				}
				else{
					r.transform.Translate (new Vector3(0,0,dropSpeed*Time.deltaTime));
					dropSpeed=dropSpeed+(9.8f*2f)*Time.deltaTime;
				}
			}
		}
	}
}
