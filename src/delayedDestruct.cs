using UnityEngine;

/// <summary>
/// Removes its whole object three seconds after it starts.
/// </summary>
public class delayedDestruct : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Invoke("destroy",3f);
	}
	
	void destroy () {
		Destroy(gameObject);
	}
}
