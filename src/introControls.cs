using UnityEngine;

public class introControls : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKey("space")){
			// Any held space press loads scene index 1.
			Application.LoadLevel(1);
		}
	}
}
