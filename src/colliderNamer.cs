using UnityEngine;

/// <summary>
/// Renames this object to n; damage scripts match against collider names, which are the object's
/// name.
/// </summary>
public class colliderNamer : MonoBehaviour {

	public string n="Axe";
	
	// Use this for initialization
	void Start () {
		if(transform.GetComponent<BoxCollider2D>()){
			transform.GetComponent<BoxCollider2D>().name=n;
		
		}
		if(transform.GetComponent<CircleCollider2D>()){
			transform.GetComponent<CircleCollider2D>().name=n;
		}
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
