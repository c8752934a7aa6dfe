/*
 * Tracks health for the player and for enemies, and spawns the hit and death effects. applyDamage
 * subtracts damage outside an invulnerability window; at zero it picks a death sound and stain,
 * then calls killThis. Leaving the 16.7 radius calls killThis(true) instead. A normal death swaps
 * the object for a corpse at once, while a fall disables colliders and destroys the object 2 s
 * later. Movement scripts read isDead to switch to sinking.
 */
using UnityEngine;

public class healthScript : MonoBehaviour {
	public Transform burst;
	public Transform burst2;
	public float health = 100f;
	private float maxHealth = 100f;
	public Transform healthBar;
	public float regen;
	public Transform drop;
	public bool isDead;
	
	public AudioClip hit1;
	public AudioClip hit2;
	public AudioClip Death1;
	public AudioClip Death2;
	
	public Transform blood1;
	public Transform blood2;
	
	public Transform corpse;
	
	private AudioSource a;
	
	private Transform arena;
	
	public float invuPeriod=0.2f;
	private float tempTime;
	


	// Use this for initialization
	public void Start () {
		a=GameObject.Find("gameManager").GetComponent<AudioSource>();
		// The cap is whatever health holds when Start runs. Later changes to health do not raise
		// the cap.
		maxHealth=health;
		
		arena= GameObject.Find("arena").transform;
	
	}
	
	// Update is called once per frame
	void Update () {
		// Regeneration only runs while alive and below the cap, and any overshoot is clamped just
		// after.
		if(regen!=0f && health<maxHealth && !isDead){
			health=health+regen*Time.deltaTime;
		}
		if(health>maxHealth){
			health=maxHealth;
		}
		if(healthBar){
			// The bar's y scale is the health fraction. For example, 50 of 100 gives 0.5.
			healthBar.localScale=new Vector2(1f,health/maxHealth);
		}
		// The isDead check makes the fall death fire only once.
		if(transform.position.magnitude>16.7f && !isDead){
			killThis(true);
		}
	}
	
	public void applyHealth(float d){
		health=health+d;
		if(health>maxHealth){
			health=maxHealth;
		}
		// The result is clamped to the cap. For example, 90 health plus 20 with a cap of 100
		// leaves 100.
		healthBar.localScale=new Vector2(1f,health/maxHealth);
	}
	
	/// <summary>
	/// dropdead is false for deaths from damage and true for leaving the arena radius. Both paths
	/// count Enemy-tagged kills and spawn the drop.
	/// </summary>
	void killThis(bool dropdead=false){
		health=0f;
		if(transform.tag=="Enemy"){
			GameObject.Find("gameManager").GetComponent<gameManager>().addKill();
		}
		if(drop){
			Transform newDrop = Instantiate(drop,transform.position,Quaternion.identity) as Transform;
			newDrop.parent= GameObject.Find("arena").transform;
		}
		if(healthBar){
			healthBar.localScale=new Vector2(1f,0f);
		}
		if(!dropdead){
			isDead=true;
			Instantiate(burst2,transform.position-new Vector3(0f,0f,0.75f),Quaternion.identity);
			// Destroy takes effect at the end of the frame, so the code below can still read this
			// transform and body to give the corpse the same position, scale and velocities.
			destroyGameObject ();
			if(corpse){
				Vector3 corpsePos = transform.position;
				corpsePos.z=0.3f;
				Transform newCorpse = Instantiate(corpse,corpsePos,Quaternion.identity) as Transform;
				newCorpse.parent=arena;
				Vector3 corpseScale = transform.localScale;
				corpseScale.z=0.2f;
				newCorpse.localScale=corpseScale;
				newCorpse.GetComponent<Rigidbody2D>().velocity=transform.GetComponent<Rigidbody2D>().velocity;
				newCorpse.GetComponent<Rigidbody2D>().angularVelocity=transform.GetComponent<Rigidbody2D>().angularVelocity; 
			}
		}
		
		else{
			Instantiate(burst,transform.position,Quaternion.identity);
			isDead=true;
			removeColliders();
			// The 2 s delay lets the dead body visibly sink, since movement scripts translate it
			// along z while isDead is set. Invoke calls the method by its name string.
			Invoke("destroyGameObject",2f);
		}
	}
	
	public void destroyGameObject (){
		if(transform.tag=="Antero"){
			// When the player's object is destroyed, the spawner stops and the ending screen is
			// shown.
			Destroy(GameObject.Find("morsoSpawner"));
			GameObject.Find("gameManager").GetComponent<gameManager>().endGame();
		}
		Destroy(gameObject);
	}
	
	void removeColliders(){
		if(transform.GetComponent<BoxCollider2D>()){
			transform.GetComponent<BoxCollider2D>().enabled=false;
		}
		if(transform.GetComponent<CircleCollider2D>()){
			transform.GetComponent<CircleCollider2D>().enabled=false;
		}
		foreach (Transform child in transform) {
			if(child.GetComponent<BoxCollider2D>()){
				child.GetComponent<BoxCollider2D>().enabled=false;
			}
			if(child.GetComponent<CircleCollider2D>()){
				child.GetComponent<CircleCollider2D>().enabled=false;
			}
		}
	}
	
	public void applyDamage(float d){
		// Hits inside the window leave health unchanged, but the burst and sound below still play.
		// With invuPeriod 0.2, hits at 1.0 s and 1.1 s apply only the first.
		if(Time.time>tempTime+invuPeriod || invuPeriod==0f){
			health=health-d;
			tempTime=Time.time;
		}
		
		Instantiate(burst,transform.position-new Vector3(0f,0f,0.5f),Quaternion.identity);
		if(health<0f){
			health=0f;
		}
		if(healthBar){
			healthBar.localScale=new Vector2(1f,health/maxHealth);
		}
		// isDead guards against a second death in the same frame or while a falling body is still around.
		if(health<=0f && !isDead){
			Debug.Log("killl");
			// The integer Random.Range excludes its maximum, giving 0–99, so each death sound is
			// chosen half the time.
			if(Random.Range(0,100)<50){
				a.clip=Death1;
				a.Play();
			}
			else{
				a.clip=Death2;
				a.Play();
			}
			if(blood2){
				Vector3 bp = transform.position;
				bp.z=0.3f;
				Transform blood = Instantiate(blood2,bp,Quaternion.identity) as Transform;
				Color clr = blood.GetComponent<SpriteRenderer>().color;
				clr.a=0.7f;
				blood.Rotate(new Vector3(0f, 0f,Random.Range(0, 360)));
				blood.GetComponent<SpriteRenderer>().color=clr;
				blood.localScale=transform.localScale;
				blood.GetComponent<SpriteRenderer>().sortingOrder = Random.Range(-1000,0);
				blood.parent = arena;
				// The player's death stain is drawn twice as large.
				if(transform.tag=="Antero"){
					blood.localScale*=2f;
				}
			}
			killThis();
		}
		else{
			// This branch also runs when invulnerability skipped the subtraction, as long as
			// health is still above zero.
			a.clip=hit2;
			a.Play();
			if(blood1){
				Vector3 b1p = transform.position;
				b1p.z=0.3f;
				Transform blood1s = Instantiate(blood1,b1p,Quaternion.identity) as Transform;
				Color clr1 = blood1s.GetComponent<SpriteRenderer>().color;
				clr1.a=0.5f;
				blood1s.Rotate(new Vector3(0f, 0f,Random.Range(0, 360)));
				blood1s.GetComponent<SpriteRenderer>().color=clr1;
				blood1s.localScale=transform.localScale;
				blood1s.GetComponent<SpriteRenderer>().sortingOrder = Random.Range(-1000,0);
				blood1s.parent = arena;
			}
		}
	}
}
