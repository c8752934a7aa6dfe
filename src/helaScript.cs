using UnityEngine;

public class helaScript : MonoBehaviour {
	private bool suckingToPlayer;
	private Transform player;
	public float speed = 10f;
	
	public void helaCollect() {
		GetComponent<CircleCollider2D>().enabled = false;	// Make it so that 2 collisions can't collide at once - just in case
		suckingToPlayer = true;
	}
	
	void Start () {
		GameObject antero = GameObject.Find("antero");
		if (antero) {
			player = antero.transform;	// If the player exists, find his position
		}
	}
	
	// Move towards the player once collected
	void FixedUpdate () {
		if (suckingToPlayer && player) {	// Make sure everything is good to go
			// Points from the player to this object, so subtracting it below pulls the pickup
			// toward the player.
			Vector3 direction = transform.position - player.position; // Calculate a vector between the player and this object

			if (direction.magnitude < 0.3f) {
				Destroy(gameObject);	// If very close, destroy the object
			}
			// In FixedUpdate deltaTime is the fixed step; speed 10 at 0.02 s moves 0.2 units per
			// step.
			direction = direction.normalized * Time.deltaTime * speed; // Normalize and calculate the pos relative to another pos

			Vector3 movePos = transform.position;	// Make a vector for the position
			movePos -= direction;	// Move by the calculated amount
			transform.position = movePos;			// Reset the position
		}
	}
}
