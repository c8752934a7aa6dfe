// The host's part, done in code where the engine would load scenes: builds the intro (level 0) and
// the arena (level 1) from the scripts of src/, then plays them from typed lines "<frames> [key ...]"
// and prints one status line after each. Art is a blank placeholder: a coloured sprite.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Game {
	/// <summary>
	/// Medal names in rank order. Arena makes one inactive child per name under the end screen's
	/// medals object, in this order, so child i is the i-th medal, which the medal test checks by
	/// index.
	/// </summary>
	static readonly string[] medals = { "Wooden", "Bronze", "Silver", "Gold", "Platinum", "Ruby", "Diamond",
		"Ytterbium", "Unobtanium", "Big Freaken'", "Shovel", "Golden Shovel" };

	/// <summary>
	/// Reads lines until standard input ends. The first word is a frame count, and any further
	/// words are key names held through each of those frames, so "30 right up" runs 30 frames with
	/// both keys down and then prints one status line. A count of zero or less runs no frame but
	/// still prints. A first word that is not an integer makes int.Parse throw.
	/// </summary>
	public static void Main() {
		Register();
		// LoadLevel only records the index. The Frame below builds the intro at its end, so the
		// scene exists before the first line is read. Its scripts get Awake and Start on the first
		// frame run from input.
		Application.LoadLevel(0);
		Engine.Frame();
		string line;
		while ((line = Console.ReadLine()) != null) {
			var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) continue;
			for (int i = int.Parse(parts[0]); i > 0; i--) Engine.Frame(parts.Skip(1).ToArray());
			Console.WriteLine(Status());
		}
	}

	public static void Register() {
		Engine.AddLevel(0, Intro);
		Engine.AddLevel(1, Arena);
	}

	/// <summary>
	/// The position is set before the parent, and the parent setter keeps world position. So x and
	/// y are world coordinates, not offsets from the parent. Weapon's offsets act as local ones
	/// only because each body is still at the origin when it is armed.
	/// </summary>
	static GameObject Make(string name, float x, float y, Transform parent = null) {
		var g = new GameObject(name);
		g.transform.position = new Vector3(x, y, 0f);
		g.transform.parent = parent;
		return g;
	}

	static GameObject Art(GameObject g, float r, float gr, float b, float a = 1f) {
		g.AddComponent<SpriteRenderer>().color = new Color(r, gr, b, a);
		return g;
	}

	static Transform Text(string name, string text, Transform parent) {
		var g = Make(name, 0f, 0f, parent);
		g.AddComponent<TextMesh>().text = text;
		return g.transform;
	}

	/// <summary>
	/// Only the name matters: AudioSource.Play prints it, and the tests compare the playing clip's
	/// name.
	/// </summary>
	static AudioClip Clip(string name) => new AudioClip { name = name };

	static GameObject MainCamera() {
		var cam = Make("Main Camera", 0f, 0f);
		cam.transform.position = new Vector3(0f, 0f, -10f);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		return cam;
	}

	static void Intro() {
		MainCamera();
		Make("intro", 0f, 0f).AddComponent<introControls>();
	}

	static void Arena() {
		// Prefabs sit under an inactive holder: they run nothing and are not found.
		var prefabs = Make("prefabs", 0f, 0f);
		prefabs.SetActive(false);
		// Copies made by Instantiate get no parent and take the prefab's own active flag, which is
		// true. So they come alive although the prefab under the holder does not.
		GameObject Prefab(string name) => Make(name, 0f, 0f, prefabs.transform);
		Transform Effect(string name) {
			var g = Art(Prefab(name), 1f, 0.8f, 0.3f);
			g.AddComponent<delayedDestruct>();
			return g.transform;
		}
		Transform burst = Effect("burst"), burst2 = Effect("burst2"), sparks = Effect("sparks"), smoke = Effect("smoke");
		Transform blood1 = Art(Prefab("blood1"), 0.6f, 0f, 0f).transform, blood2 = Art(Prefab("blood2"), 0.5f, 0f, 0f).transform;
		AudioClip clang = Clip("clang"), soft = Clip("softHit");

		var gm = Make("gameManager", 0f, 0f);
		gm.AddComponent<AudioSource>();
		var manager = gm.AddComponent<gameManager>();
		manager.scream = Clip("scream");

		var cam = MainCamera();
		var fader = cam.AddComponent<SceneFadeInOut>();
		fader.fadeDelay = 0.5f;
		fader.manager = manager;
		// A black sprite at full alpha, so the arena opens covered and the fader clears it, as the
		// fade test shows.
		fader.fade = Art(Make("fade", 0f, 0f, cam.transform), 0f, 0f, 0f).transform;
		var end = Make("endScreen", 0f, 0f, cam.transform);
		end.SetActive(false);
		fader.endScreen = end.transform;
		fader.endCounter = Text("endCounter", "", end.transform);
		fader.medals = Make("medals", 0f, 0f, end.transform).transform;
		foreach (var m in medals) Make(m, 0f, 0f, fader.medals).SetActive(false);
		fader.medalText = Text("medalText", "", end.transform);
		manager.killCounter = Text("killCounter", "0", cam.transform);
		var bar = Art(Make("healthBar", 0f, 0f, cam.transform), 0f, 1f, 0f);

		Art(Make("arena", 0f, 0f), 0.4f, 0.4f, 0.4f).AddComponent<floorRotation>();

		var hela = Art(Prefab("hela"), 0f, 1f, 0f);
		hela.AddComponent<CircleCollider2D>().isTrigger = true;
		hela.AddComponent<helaScript>();
		var corpse = Art(Prefab("corpse"), 0.3f, 0f, 0f);
		var slide = corpse.AddComponent<Rigidbody2D>();
		slide.drag = 1f;
		slide.angularDrag = 1f;
		corpse.AddComponent<corpseDropper>();
		var spitter = corpse.AddComponent<bloodSpitter>();
		spitter.blood1 = blood1;
		spitter.dropBloodEvery = 0.5f;

		// Adds an "Axe" child offset x along the body. It has no Rigidbody2D of its own, so
		// physics counts it as part of the parent's body: it never touches that body, and its
		// contact messages also reach the body's scripts.
		void Weapon(GameObject body, float x) {
			var w = Art(Make("Axe", x, 0f, body.transform), 0.7f, 0.7f, 0.7f);
			w.AddComponent<CircleCollider2D>().radius = 0.4f;
			var d = w.AddComponent<applyDamageMonster>();
			d.sparks = sparks;
			d.clang1 = clang;
			d.softHit = soft;
			w.AddComponent<colliderNamer>();
		}
		void Body(GameObject g, float drag, float angularDrag) {
			Art(g, 1f, 1f, 1f);
			var r = g.AddComponent<Rigidbody2D>();
			r.drag = drag;
			r.angularDrag = angularDrag;
			g.AddComponent<CircleCollider2D>();
		}
		healthScript Health(GameObject g) {
			var h = g.AddComponent<healthScript>();
			h.burst = burst;
			h.burst2 = burst2;
			h.blood1 = blood1;
			h.blood2 = blood2;
			h.hit2 = Clip("hit");
			h.Death1 = Clip("death1");
			h.Death2 = Clip("death2");
			return h;
		}

		var antero = Make("antero", 0f, 0f);
		antero.tag = "Antero";
		Body(antero, 2f, 0.5f);
		var hp = Health(antero);
		hp.healthBar = bar.transform;
		hp.health = 300f;
		hp.regen = 5f;
		var control = antero.AddComponent<anteroController>();
		control.manager = gm.transform;
		control.speed = 150f;
		control.spinningSpeed = 5000f;
		antero.AddComponent<smoothFollow>();
		// The axe is antero's first child, which the tests reach with GetChild(0).
		Weapon(antero, 1.2f);

		var morso = Prefab("morso");
		morso.tag = "Enemy";
		Body(morso, 1f, 1f);
		morso.AddComponent<colliderNamer>().n = "Enemy";
		var move = morso.AddComponent<monsterMovement>();
		move.speed = 150f;
		move.spinningSpeed = 200f;
		var mh = Health(morso);
		mh.drop = hela.transform;
		mh.corpse = corpse.transform;
		Weapon(morso, 1f);
		Weapon(morso, -1f);

		var spawner = Make("morsoSpawner", 0f, 8f).AddComponent<morsoSpawnerBehaviour>();
		spawner.morso = morso.transform;
		spawner.smoke = smoke;
		spawner.manager = gm.transform;
		var trap = Art(Make("trap", 4f, 0f), 0.8f, 0.8f, 0f);
		trap.AddComponent<CircleCollider2D>();
		trap.AddComponent<trapApplyDamage>();
		var crate = Art(Make("crate", -4f, 0f), 0.6f, 0.4f, 0.2f);
		crate.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
		crate.AddComponent<takeDamage>();
	}

	/// <summary>
	/// Uses invariant culture and at most two decimals, with no trailing zeros: 2 prints "2", 0.5
	/// prints "0.5", 3.14159 prints "3.14".
	/// </summary>
	static string F(float v) => v.ToString("0.##", CultureInfo.InvariantCulture);

	/// <summary>
	/// Looks everything up by name or type among live objects, so prefabs under the inactive holder
	/// and destroyed objects are not counted. A missing manager, player, arena or fader gives "-"
	/// or "gone" for its fields instead of reading them.
	/// </summary>
	public static string Status() {
		var gm = GameObject.Find("gameManager")?.GetComponent<gameManager>();
		var player = GameObject.Find("antero");
		var fader = Camera.main.GetComponent<SceneFadeInOut>();
		var crate = Object.FindObjectsOfType<takeDamage>().FirstOrDefault();
		var arena = GameObject.Find("arena");
		var monsters = Object.FindObjectsOfType<monsterMovement>();
		Vector3 at = player ? player.transform.position : new Vector3();
		Vector3 cam = Camera.main.transform.position;
		// near is the full 3D distance to the closest monster, so a sinking body's z adds to it.
		// decals counts live sprites whose name starts with "blood", which includes copies named
		// "blood1(Clone)".
		string s = $"t={F(Time.time)} level={Application.loadedLevel} state={(gm ? gm.state.ToString() : "-")}"
			+ $" kills={(gm ? gm.killCounter.GetComponent<TextMesh>().text : "-")}"
			+ $" hp={(player ? F(player.GetComponent<healthScript>().health) : "gone")}"
			+ $" pos={(player ? F(at.x) + "," + F(at.y) : "-")}"
			+ $" spin={(player ? F(player.GetComponent<Rigidbody2D>().angularVelocity) : "-")}"
			+ $" monsters={monsters.Length}"
			+ $" near={(player && monsters.Length > 0 ? F(monsters.Min(m => (m.transform.position - at).magnitude)) : "-")}"
			+ $" pickups={Object.FindObjectsOfType<helaScript>().Length}"
			+ $" corpses={Object.FindObjectsOfType<corpseDropper>().Length}"
			+ $" decals={Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.name.StartsWith("blood"))}"
			+ $" effects={Object.FindObjectsOfType<delayedDestruct>().Length}"
			+ $" crate={(crate ? F(crate.health) : "gone")}"
			+ $" camera={F(cam.x)},{F(cam.y)}"
			+ $" floor={(arena ? F(arena.transform.eulerAngles.z) : "-")}"
			+ $" fade={(fader ? F(fader.fade.GetComponent<SpriteRenderer>().color.a) : "-")}";
		if (fader && fader.endScreen.gameObject.activeSelf)
			s += $" end={fader.endCounter.GetComponent<TextMesh>().text} medal={fader.medalText.GetComponent<TextMesh>().text}";
		return s;
	}
}
