using UnityEngine;

public class floorRotation : MonoBehaviour {
	public float rotSpeed=10f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Rotates the floor rotSpeed degrees per second around z.
		transform.Rotate(new Vector3(0f, 0f,rotSpeed)*Time.deltaTime);
	}
}
