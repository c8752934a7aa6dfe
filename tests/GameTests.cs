// One test a job of the game, run through the example's levels and the stand-in's frame loop, then
// the rules those jobs rest on. One class, so that the tests share the one scene in turn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests {
	static void Load(int level) {
		Game.Register();
		Random.InitState(1);
		Application.LoadLevel(level);
		Engine.Frame();
	}

	static void Run(int frames, params string[] keys) {
		for (int i = 0; i < frames; i++) Engine.Frame(keys);
	}

	static T One<T>() where T : Component => Object.FindObjectsOfType<T>().FirstOrDefault();
	static GameObject Player => GameObject.Find("antero");
	static gameManager Manager => One<gameManager>();
	static string Kills => Manager.killCounter.GetComponent<TextMesh>().text;
	static float Fade => One<SceneFadeInOut>().fade.GetComponent<SpriteRenderer>().color.a;
	static AudioClip Sound => GameObject.Find("gameManager").GetComponent<AudioSource>().clip;
	static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

	// A still monster from the spawner's prefab; unarmed unless asked.
	static Transform Monster(float x, float y, bool armed = false) {
		var m = (Transform)Object.Instantiate(One<morsoSpawnerBehaviour>().morso, new Vector3(x, y, 0f), Quaternion.identity);
		var move = m.GetComponent<monsterMovement>();
		move.randomize = false;
		move.speed = 0f;
		move.spinningSpeed = 0f;
		// Destroy only queues removal until the end of the next Frame, so destroying children
		// while enumerating them is fine. Run(1) then removes the axes and gives the new monster
		// its Awake and Start.
		if (!armed) foreach (Transform axe in m) Object.Destroy(axe.gameObject);
		Run(1);
		return m;
	}

	// Puts the target onto the player's weapon for one frame while he spins at spin, after a wait away.
	static void Hit(Transform target, float spin) {
		var body = Player.GetComponent<Rigidbody2D>();
		body.angularVelocity = 0f;
		target.position = new Vector3(0f, -10f, 0f);
		// Fifteen frames away end the old overlap, so the next touch is a new contact. They also
		// outlast the damage pause, which the health test shows is over within 12 frames.
		Run(15);
		body.angularVelocity = spin;
		// Centres the target on the axe, 1.2 from the player's centre. That is past the 0.5 + 0.5
		// reach of the two bodies, so only the axe touches.
		target.position = Player.transform.GetChild(0).position;
		Run(1);
	}

	[Fact]
	public void IntroSpaceLoadsTheArena() {
		Load(0);
		Run(10);
		Assert.Equal(0, Application.loadedLevel);
		Run(1, "space");
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(Player);
	}

	[Fact]
	public void ArenaFadesInFromBlack() {
		Load(1);
		Run(1);
		// At 0.02 s a frame, the fade goes from opaque to about half in 20 frames and is gone by
		// 40.
		Assert.InRange(Fade, 0.95f, 1f);
		Run(19);
		Assert.InRange(Fade, 0.45f, 0.55f);
		Run(20);
		Assert.Equal(0f, Fade);
	}

	[Fact]
	public void KeysPushAndSpinThePlayerAndTheFirstMoveStartsTheGame() {
		Load(1);
		var body = Player.GetComponent<Rigidbody2D>();
		Run(20);
		Assert.Equal(gameState.notStarted, Manager.state);
		Run(50, "right");
		Assert.True(Player.transform.position.x > 0.5f);
		Assert.Equal(0f, body.angularVelocity);
		Assert.Equal(gameState.running, Manager.state);
		Run(50, "up");
		Assert.True(body.angularVelocity > 100f);
		Run(50, "down");
		Assert.True(body.angularVelocity < 0f);
		Run(200);
		// With no keys, drag 2 divides the speed by 1.04 each frame. 1.04^200 is about 2500, so a
		// speed under about 25 ends below 0.01.
		Assert.True(body.velocity.magnitude < 0.01f);
	}

	[Fact]
	public void MonstersAndSmokeSpawnOnlyWhileRunningAtShrinkingIntervals() {
		Load(1);
		Run(400);
		Assert.Empty(Object.FindObjectsOfType<monsterMovement>());
		Run(1, "right");
		float start = Time.time;
		Object.Destroy(Player);
		var times = new List<float>();
		for (int i = 0; i < 8; i++) {
			int n = Object.FindObjectsOfType<monsterMovement>().Length;
			// Waits for the monster count to change, at most 400 frames or 8 seconds, and records
			// when it did.
			for (int f = 0; f < 400 && Object.FindObjectsOfType<monsterMovement>().Length == n; f++) Run(1);
			times.Add(Time.time);
			if (i == 0) {
				Assert.Equal(1, Count("smoke(Clone)"));
				Run(155);
				Assert.Equal(0, Count("smoke(Clone)"));
			}
		}
		// Spawns come 6 seconds after the start and 6 apart up to the seventh. The eighth comes
		// after 5.5, where the interval first shrinks.
		Assert.InRange(times[0] - start, 5.9f, 6.1f);
		Assert.InRange(times[6] - times[5], 5.9f, 6.1f);
		Assert.InRange(times[7] - times[6], 5.4f, 5.6f);
	}

	[Fact]
	public void MonstersSteerAtThePlayerAndSpin() {
		Load(1);
		Run(1, "right");
		Run(320);
		var m = One<monsterMovement>();
		float far = (m.transform.position - Player.transform.position).magnitude;
		Run(50);
		Assert.True((m.transform.position - Player.transform.position).magnitude < far - 1f);
		Assert.NotEqual(0f, m.GetComponent<Rigidbody2D>().angularVelocity);
	}

	[Fact]
	public void WeaponsHurtBySpinCappedSlowHitsOnlySoundAndWeaponsClang() {
		Load(1);
		// The monster's left axe, at 2.2 − 1, sits on the player's axe at 1.2, while each body is
		// at least 1.0 from the other's axe, past the 0.9 reach. Only the weapons touch, so there
		// is a clang and a spark per axe but no damage.
		var armed = Monster(2.2f, 0f, true);
		Assert.Equal("clang", Sound.name);
		Assert.Equal(2, Count("sparks(Clone)"));
		Assert.Equal(100f, armed.GetComponent<healthScript>().health);
		Assert.Equal(300f, Player.GetComponent<healthScript>().health);
		armed.position = new Vector3(-10f, -5f, 0f);

		var m = Monster(0f, -10f);
		var health = m.GetComponent<healthScript>();
		Hit(m, 200f);
		// Spin 200 takes 40 of 100. The range allows for angular drag 0.5, which trims the spin to
		// about 198 before contact in that frame. Spin −400 then takes only the remaining 60, not
		// 80, so sign does not matter and damage is capped.
		Assert.InRange(health.health, 59.5f, 60.5f);
		Hit(m, -400f);
		Assert.InRange(health.health, -0.5f, 0.5f);
		float left = health.health;
		Hit(m, 50f);
		Assert.Equal(left, health.health);
		Assert.Equal("softHit", Sound.name);
		Assert.False(health.isDead);
	}

	[Fact]
	public void HealthHasAnInvulnerabilityWindowRegeneratesToItsCapAndShowsInTheBar() {
		Load(1);
		var health = Player.GetComponent<healthScript>();
		var bar = health.healthBar;
		Run(1);
		health.applyDamage(30f);
		// A second hit in the same frame is ignored: 300 − 30 = 270, not 240.
		health.applyDamage(30f);
		Assert.Equal(270f, health.health);
		Run(11);
		health.applyDamage(30f);
		// Eleven frames later hits land again: 270 plus 0.22 s of regen at 5 per second is 271.1,
		// minus 30 gives 241.1.
		Assert.InRange(health.health, 241f, 242f);
		Run(100);
		// Two more seconds regenerate 10, to about 251, and 251 / 300 ≈ 0.837 is the bar's height.
		Assert.InRange(bar.localScale.y, 0.83f, 0.84f);
		Run(600);
		Assert.Equal(300f, health.health);
		Assert.Equal(1f, bar.localScale.y);
	}

	[Fact]
	public void AKilledMonsterLeavesASlidingBleedingCorpseAndAPickupAndCounts() {
		Load(1);
		var m = Monster(0f, -10f);
		Hit(m, 400f);
		// Spin 400 takes the 60 cap per hit, so the second hit kills from 40. The corpse is then
		// checked for the push given here.
		m.GetComponent<Rigidbody2D>().velocity = new Vector2(3f, 0f);
		Hit(m, 400f);
		Assert.False(m);
		Assert.Equal("1", Kills);
		Assert.Single(Object.FindObjectsOfType<helaScript>());
		var corpse = One<corpseDropper>().transform;
		Assert.True(corpse.GetComponent<Rigidbody2D>().velocity.magnitude > 1f);
		Vector3 was = corpse.position;
		int decals = Count("blood1(Clone)");
		Run(60);
		Assert.True((corpse.position - was).magnitude > 1f);
		// 60 frames are 1.2 seconds, room for two drops at one per 0.5 seconds.
		Assert.True(Count("blood1(Clone)") >= decals + 2);
		corpse.position = new Vector3(17f, 0f, 0.3f);
		Run(5);
		// x = 17 is past the arena's edge, where the falling test kills the player. A corpse there
		// sinks, its z growing.
		Assert.True(corpse.position.z > 0.35f);

		// Two weapons hit in one frame, the player's and a spinning monster's: the first kills, once.
		var next = Monster(0f, -10f);
		var armed = Monster(-10f, 5f, true);
		next.GetComponent<healthScript>().health = 10f;
		Player.GetComponent<Rigidbody2D>().angularVelocity = 400f;
		armed.GetComponent<Rigidbody2D>().angularVelocity = 400f;
		next.position = Player.transform.GetChild(0).position;
		armed.position = next.position + new Vector3(1f, 0f, 0f);
		Run(1);
		Assert.False(next);
		Assert.Equal("2", Kills);
		Assert.Equal(2, Object.FindObjectsOfType<corpseDropper>().Length);
	}

	[Fact]
	public void FallingOffTheEdgeKillsAndThePlayersDeathEndsTheGame() {
		Load(1);
		var m = Monster(0f, 20f);
		Run(1);
		Assert.True(m.GetComponent<healthScript>().isDead);
		Assert.Empty(Object.FindObjectsOfType<corpseDropper>());
		// The fallen monster plus these two calls make the 3 on the end screen.
		Manager.addKill();
		Manager.addKill();
		Player.transform.position = new Vector3(17f, 0f, 0f);
		Run(1);
		var health = Player.GetComponent<healthScript>();
		Assert.True(health.isDead);
		Assert.False(Player.GetComponent<CircleCollider2D>().enabled);
		Run(98);
		Assert.True(Player);
		Assert.True(Player.transform.position.z > 1f);
		Run(5);
		Assert.False(Player);
		Assert.Null(GameObject.Find("morsoSpawner"));
		Assert.Equal(gameState.ended, Manager.state);
		Assert.Equal("scream", Sound.name);
		var end = One<SceneFadeInOut>();
		Assert.True(end.endScreen.gameObject.activeSelf);
		Assert.False(Manager.killCounter.gameObject.activeSelf);
		Assert.Equal("3", end.endCounter.GetComponent<TextMesh>().text);
	}

	[Fact]
	public void EachKillCountGetsTheOneMedalOfItsRange() {
		Load(1);
		var end = One<SceneFadeInOut>();
		var cases = new (int k, int medal, string text)[] {
			(-1, 0, "Wooden Medal"), (2, 0, "Wooden Medal"), (3, 1, "Bronze Medal"), (5, 1, "Bronze Medal"),
			(6, 2, "Silver Medal"), (9, 2, "Silver Medal"), (10, 3, "Gold Medal"), (14, 3, "Gold Medal"),
			(15, 4, "Platinum Medal"), (19, 4, "Platinum Medal"), (20, 5, "Ruby Medal"), (29, 5, "Ruby Medal"),
			(30, 6, "Diamond Medal"), (39, 6, "Diamond Medal"), (40, 7, "Ytterbium Medal"), (49, 7, "Ytterbium Medal"),
			(50, 8, "Unobtanium Medal"), (59, 8, "Unobtanium Medal"), (60, 9, "Big Freaken' Medal"),
			(74, 9, "Big Freaken' Medal"), (75, 10, "Shovel!"), (99, 10, "Shovel!"),
			(100, 11, "Golden Shovel!! \nYou're Winner!") };
		foreach (var (k, medal, text) in cases) {
			// Every medal is switched off first, since each call turns one on and the check needs
			// exactly one active.
			foreach (Transform t in end.medals) t.gameObject.SetActive(false);
			end.showEndingScreen(k);
			Assert.Equal(new[] { medal }, Enumerable.Range(0, 12).Where(i => end.medals.GetChild(i).gameObject.activeSelf));
			Assert.Equal(text, end.medalText.GetComponent<TextMesh>().text);
			Assert.Equal(k.ToString(), end.endCounter.GetComponent<TextMesh>().text);
		}
	}

	[Fact]
	public void APickupHealsTwentyOnceAndFliesIntoThePlayer() {
		Load(1);
		Run(1);
		var health = Player.GetComponent<healthScript>();
		health.regen = 0f;
		health.health = 250f;
		var drop = One<morsoSpawnerBehaviour>().morso.GetComponent<healthScript>().drop;
		// At 0.6 from the player, the pickup's 0.5 circle already overlaps his: 0.6 < 0.5 + 0.5.
		Object.Instantiate(drop, new Vector3(0.6f, 0f, 0f), Quaternion.identity);
		Run(2);
		Assert.Equal(270f, health.health);
		Assert.Single(Object.FindObjectsOfType<helaScript>());
		Run(10);
		Assert.Empty(Object.FindObjectsOfType<helaScript>());
		// Regen is off, so 270 shows a single heal of 20 that stays after the pickup is gone.
		Assert.Equal(270f, health.health);
	}

	[Fact]
	public void TheTrapHurtsThePlayerAndMonstersOnly() {
		Load(1);
		var trap = GameObject.Find("trap").transform.position;
		var health = Player.GetComponent<healthScript>();
		health.regen = 0f;
		Player.transform.position = trap - new Vector3(1.2f, 0f, 0f);
		Run(1);
		Assert.Equal(300f, health.health);
		Player.transform.position = trap;
		Run(1);
		Assert.Equal(285f, health.health);
		var m = Monster(trap.x, trap.y + 0.5f);
		Assert.Equal(85f, m.GetComponent<healthScript>().health);
	}

	[Fact]
	public void TheCrateBreaksOnlyUnderAFastSpinningPlayerOnceBelowZero() {
		Load(1);
		var crate = One<takeDamage>();
		var body = Player.GetComponent<Rigidbody2D>();
		body.angularDrag = 0f;
		// A frame at the origin ends the last contact, so the next placement is a new one. 1.4
		// above the crate is inside the 1.56 reach of the crate's circle plus the player's.
		void Touch(float spin) {
			Player.transform.position = new Vector3(0f, 0f, 0f);
			body.angularVelocity = 0f;
			Run(1);
			body.angularVelocity = spin;
			Player.transform.position = crate.transform.position + new Vector3(0f, 1.4f, 0f);
			Run(1);
		}
		// A spin of 40 is too slow to harm, while −150 takes 60 and 100 takes 40: 0.4 per unit of
		// spin whatever its sign. At exactly 0 the crate stands, and the next hit breaks it.
		Touch(40f);
		Assert.Equal(100f, crate.health);
		var m = Monster(0f, -10f);
		m.GetComponent<Rigidbody2D>().angularVelocity = 500f;
		m.position = crate.transform.position;
		Run(1);
		Assert.Equal(100f, crate.health);
		Touch(-150f);
		Assert.Equal(40f, crate.health);
		Touch(100f);
		Assert.Equal(0f, crate.health);
		Assert.True(crate);
		Touch(60f);
		Assert.False(crate);
	}

	[Fact]
	public void SpaceAfterTheEndFadesToBlackAndReloadsAFreshArena() {
		Load(1);
		Run(60);
		var first = Player;
		Run(60, "space");
		Assert.Equal(0f, Fade);
		Assert.Same(first, Player);
		Manager.addKill();
		Manager.endGame();
		Run(1, "space");
		// fadeDelay 0.5 is 25 frames at 0.02 s, so the screen stays clear that long before
		// darkening.
		Run(25);
		Assert.Equal(0f, Fade);
		Run(20);
		Assert.InRange(Fade, 0.4f, 0.7f);
		Run(20);
		Assert.NotSame(first, Player);
		Assert.Equal("0", Kills);
		Assert.Equal(gameState.notStarted, Manager.state);
		Assert.True(Fade > 0.5f);
	}

	[Fact]
	public void TheCameraFollowsThePlayerAndTheFloorTurns() {
		Load(1);
		var floor = GameObject.Find("arena").transform;
		float angle = floor.eulerAngles.z;
		Player.transform.position = new Vector3(5f, 3f, 0f);
		Run(50);
		Vector3 cam = Camera.main.transform.position;
		Assert.InRange(cam.x, 4.9f, 5.1f);
		Assert.InRange(cam.y, 2.9f, 3.1f);
		Assert.Equal(-10f, cam.z);
		// 50 frames are one second, in which the floor turns about 10 degrees.
		Assert.InRange(floor.eulerAngles.z - angle, 9.9f, 10.1f);
	}
}
