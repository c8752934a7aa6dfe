/*
 * Holds the game state and the kill count, which is stored only as the text of killCounter's
 * TextMesh. addKill parses that text and rewrites it one higher. endGame plays the scream, marks
 * the game ended, hides the counter and passes the count to the main camera's SceneFadeInOut.
 * Pressing space while ended starts the fade that reloads the level.
 */
using UnityEngine;

public enum gameState {notStarted,running,ended}

public class gameManager : MonoBehaviour {

	public gameState state;
	
	public Transform killCounter;
	
	public AudioClip scream;
	
	public void endGame(){
		GetComponent<AudioSource>().clip=scream;
		GetComponent<AudioSource>().Play();
		
		state=gameState.ended;
		killCounter.gameObject.SetActive(false);
		// int.Parse throws unless the counter text is a plain integer, so the TextMesh must start
		// out holding a number such as 0.
		int k = int.Parse(killCounter.GetComponent<TextMesh>().text);
		Camera.main.transform.GetComponent<SceneFadeInOut>().showEndingScreen(k);
		
	}
	
	public void addKill(){
		int t = int.Parse(killCounter.GetComponent<TextMesh>().text);
		t++;
		killCounter.GetComponent<TextMesh>().text=t.ToString();
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(state==gameState.ended && Input.GetKey("space")){
			Camera.main.transform.GetComponent<SceneFadeInOut>().FadeToBlack();
		}
	}
}
