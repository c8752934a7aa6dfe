/*
 * Moves the player's body from arrow or WASD keys. Update latches key presses into four direction
 * flags, and FixedUpdate turns those flags into force and torque on the Rigidbody2D. Any movement
 * input switches the gameManager state to running, which starts monster movement and spawning.
 * Once healthScript reports death, input is ignored and the body sinks along z with growing speed.
 */
using UnityEngine;

public class anteroController : MonoBehaviour {
	private bool left;
	private bool right;
	private bool up;
	private bool down;
	public float speed = 10f;
	public float spinningSpeed=10f;
	private Rigidbody2D r;
	public Transform manager;
	
	public Transform helaCollect;
	private float dropSpeed=1f;

	// Use this for initialization
	void Start () {
		r=GetComponent<Rigidbody2D>();
	}
	
	// Update is called once per frame
	void Update () {
		// Key-down and key-up events are read in Update and held in flags, because FixedUpdate may
		// run on frames where those events are not visible.
		if(Input.GetKeyDown("left")||Input.GetKeyDown("a")){
			left=true;
		}
		if(Input.GetKeyDown("right")||Input.GetKeyDown("d")){
			right=true;
		} 
		if(Input.GetKeyDown("up")||Input.GetKeyDown("w")){
			up=true;
		}
		if(Input.GetKeyDown("down")||Input.GetKeyDown("s")){
			down=true;
		}
		
		if(Input.GetKeyUp("left")||Input.GetKeyUp("a")){
			left=false;
		}
		if(Input.GetKeyUp("right")||Input.GetKeyUp("d")){
			right=false;
		} 
		if(Input.GetKeyUp("up")||Input.GetKeyUp("w")){
			up=false;
		}
		if(Input.GetKeyUp("down")||Input.GetKeyUp("s")){
			down=false;
		}
	}
	
	/// <summary>
	/// Every trigger contact heals 20 and calls helaCollect on the other object. That object must
	/// carry a helaScript, or the call throws.
	/// </summary>
	void OnTriggerEnter2D(Collider2D c) {
		transform.GetComponent<healthScript>().applyHealth(20f);
		c.transform.GetComponent<helaScript>().helaCollect();
	}
	
	void FixedUpdate () {
		float x=0f;
		float y=0f;
		
		if(left){
			x=x-speed*Time.deltaTime;
		}
		if(right){
			x=x+speed*Time.deltaTime;
		} 
		if(up){
			y=y+speed*Time.deltaTime;
		}
		if(down){
			y=y-speed*Time.deltaTime;
		}
		
		if(x!=0f||y!=0f){
			manager.GetComponent<gameManager>().state=gameState.running;
		}
		if(!transform.GetComponent<healthScript>().isDead){
			r.AddForce(new Vector2(x,y));
			// Only vertical input adds torque, so moving up or down also spins the body.
			r.AddTorque(y*spinningSpeed*Time.deltaTime);
		}
		else{
			r.transform.Translate (new Vector3(0,0,dropSpeed*Time.deltaTime));
			// The sinking speed grows by 19.6 units per second each second.
			dropSpeed=dropSpeed+(9.8f*2f)*Time.deltaTime;
		}
	}
}
