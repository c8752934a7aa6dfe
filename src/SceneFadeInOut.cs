/*
 * Controls a full-screen fade sprite and the end-of-round results screen. Awake turns fadeSpeed
 * into a per-second alpha rate and starts fading to clear. Update then moves the sprite's alpha
 * toward 0 or 1, depending on which of two flags is set. gameManager calls showEndingScreen with
 * the kill count, and calls FadeToBlack when the player restarts. FadeToBlack waits fadeDelay
 * seconds before startFadeToBlack sets the flags, and reaching full black reloads the current
 * level.
 */
using UnityEngine;

public class SceneFadeInOut : MonoBehaviour
{
	public float fadeSpeed = 0.8f;
	public float fadeDelay;

	private bool fadingToClear = false;
	private bool fadingToBlack = false;
	
	public Transform fade;
	
	public Transform endScreen;
	public Transform endCounter;
	public Transform medals;
	public Transform medalText;
	
	public gameManager manager;
	
	
	void Awake( )
	{
		foreach (Transform child in medals){
			Debug.Log(child.name);
			
		}
		
		// Inverting makes the inspector value act like a duration: the default 0.8 becomes a rate
		// of 1.25 alpha per second, so a fade takes a little under 0.8 s because of the 0.05/0.95
		// snap.
		fadeSpeed = 1f/fadeSpeed;
		FadeToClear( );
	}
	
	/// <summary>
	/// k is the kill count. The ranges are contiguous, so exactly one medal is shown for any k,
	/// negatives included. For example, k=7 turns on child 2 with "Silver Medal". medals needs at
	/// least 12 children, or GetChild throws for the higher ranges.
	/// </summary>
	public void showEndingScreen(int k){
		endScreen.gameObject.SetActive(true);
		endCounter.GetComponent<TextMesh>().text=k.ToString();
		
		if(k<3){
			medals.GetChild(0).gameObject.SetActive(true);
			medalText.GetComponent<TextMesh>().text="Wooden Medal";
		}
		if(k>2 && k <6){
			medals.GetChild(1).gameObject.SetActive(true);
			medalText.GetComponent<TextMesh>().text="Bronze Medal";
		}
		if(k>5 && k <10){
			medals.GetChild(2).gameObject.SetActive(true);
			medalText.GetComponent<TextMesh>().text="Silver Medal";
		}
		
		if(k>9 && k <15){
			medals.GetChild(3).gameObject.SetActive(true);
			medalText.GetComponent<TextMesh>().text="Gold Medal";
		}
		
		if(k>14 && k <20){
			medals.GetChild(4).gameObject.SetActive(true);
			medalText.GetComponent<TextMesh>().text="Platinum Medal";
		}
		
		if(k>19 && k <30){
			medals.GetChild(5).gameObject.SetActive(true);
			medalText.GetComponent<TextMesh>().text="Ruby Medal";
		}
		
		if(k>29 && k <40){
			medals.GetChild(6).gameObject.SetActive(true);
			medalText.GetComponent<TextMesh>().text="Diamond Medal";
		}
		if(k>39 && k <50){
			medals.GetChild(7).gameObject.SetActive(true);
			medalText.GetComponent<TextMesh>().text="Ytterbium Medal";
		}
		if(k>49 && k <60){
			medals.GetChild(8).gameObject.SetActive(true);
			medalText.GetComponent<TextMesh>().text="Unobtanium Medal";
		}
		if(k>59 && k <75){
			medals.GetChild(9).gameObject.SetActive(true);
			medalText.GetComponent<TextMesh>().text="Big Freaken' Medal";
		}
		if(k>74 && k <100){
			medals.GetChild(10).gameObject.SetActive(true);
			medalText.GetComponent<TextMesh>().text="Shovel!";
		}
		if(k>99){
			medals.GetChild(11).gameObject.SetActive(true);
			medalText.GetComponent<TextMesh>().text="Golden Shovel!! \nYou're Winner!";
		}
	}
	
	void Update( )
	{
		if(fadingToBlack || fadingToClear){
			Color t = fade.GetComponent<SpriteRenderer>().color;
			
			if(fadingToBlack){
				t.a=t.a+Time.deltaTime*fadeSpeed;
				// Snapping at 0.95 lands the final frame on exactly 1. Clearing the flag first
				// ensures the reload is requested only once.
				if(t.a>0.95f){
					t.a=1f;
					fadingToBlack=false;
					Application.LoadLevel(Application.loadedLevel);
				}
			}
			if(fadingToClear){
				t.a=t.a-Time.deltaTime*fadeSpeed;
				if(t.a<0.05f){
					t.a=0f;
					fadingToClear=false;
				}
			}
			fade.GetComponent<SpriteRenderer>().color=t;
		}
	}
	
	public void FadeToClear( )
	{
		fadingToClear=true;
		fadingToBlack=false;
	}
	
	public void FadeToBlack( )
	{
		// Invoke looks the method up by its name string, so renaming startFadeToBlack stops the
		// fade without any compile error.
		Invoke("startFadeToBlack",fadeDelay);
	}
	
	public void startFadeToBlack( )
	{
		fadingToBlack=true;
		fadingToClear=false;
	}
}
