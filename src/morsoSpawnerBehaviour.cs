/*
 * Spawns a morso plus smoke at the spawner every spawnTime seconds while the game is running.
 * After more than monstersBetweenTimeDecrease spawns (7 with the default 6), the interval drops by
 * decreaseStep if still above the minimum. With defaults it goes 6, 5.5, … down to 2.5 and stops
 * there.
 */
using UnityEngine;

public class morsoSpawnerBehaviour : MonoBehaviour {
	public Transform morso;
	public Transform manager;
	public Transform smoke;
	
	public int monstersBetweenTimeDecrease=6;
	public float decreaseStep=0.5f;
	
	private float t;
	private float n;
	
	public float spawnTime=6f;
	public float minSpawnTime=2.5f;
	// Update is called once per frame
	void Update () {
		if(manager.GetComponent<gameManager>().state==gameState.running){
			// A zero t marks that timing has not started, so the first spawn comes spawnTime after
			// the game starts running. Advancing t by spawnTime keeps the schedule from drifting.
			if(t==0f){ t=Time.time;}
			if(Time.time>t+spawnTime){
				n=n+1;
				Instantiate(morso,transform.position,Quaternion.identity);
				t=t+spawnTime;
				Instantiate(smoke,transform.position,Quaternion.identity);
				if(n>monstersBetweenTimeDecrease && spawnTime>minSpawnTime){
					spawnTime=spawnTime-decreaseStep;
					n=0f;
				}
			}
		}
	}
}
