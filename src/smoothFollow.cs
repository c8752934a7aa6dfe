/*
 * Each physics step moves the main camera a deltaTime × cameraSpeed fraction of the xy gap toward
 * this object, keeping its z. For example, 0.02 × 10 closes 20% per step. Steps under 0.001 are
 * skipped.
 */
using UnityEngine;

public class smoothFollow : MonoBehaviour {
	public float cameraSpeed = 10f;

	void FixedUpdate () {
		Vector3 heading= new Vector3(transform.position.x,transform.position.y,-10f)-Camera.main.transform.position;
		heading.z=0f;
		
		Vector3 velocity = heading *Time.deltaTime*cameraSpeed;
		if(velocity.magnitude>0.001f){
			Camera.main.transform.position+=velocity;
		}
	}
}
