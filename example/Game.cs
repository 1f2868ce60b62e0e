// The start: it does Unity's part and no more. It builds the MainMenu and Battle scenes from the game's classes,
// as the scenes hold them, and plays from typed commands: click NAME, wait SECONDS, show. An argument seeds Random.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game {
	public static void Main(string[] args) {
		// With no argument the seed is null and Random stays unseeded; a non-integer argument
		// makes int.Parse throw before any scene exists.
		Boot(args.Length > 0 ? int.Parse(args[0]) : null);
		for (string line; (line = Console.ReadLine()) != null;) {
			// At most two parts, so the argument keeps any later spaces; a blank line gives an
			// empty first word and is skipped, and wait without a readable number counts as
			// unknown.
			var word = line.Trim().Split(' ', 2);
			if (word[0] == "show") Console.WriteLine(Engine.Show());
			else if (word[0] == "wait" && word.Length == 2 && float.TryParse(word[1], out var seconds)) Engine.Wait(seconds);
			else if (word[0] == "click" && word.Length == 2) { if (!Engine.Click(word[1])) Console.WriteLine("nothing named " + word[1]); }
			else if (word[0] != "") Console.WriteLine("unknown command: " + line);
		}
	}

	public static void Boot(int? seed) {
		// Indexer assignment lets Boot run again, as each test does; seeding before Engine.Boot
		// makes the scene build and all later Random calls repeatable.
		SceneManager.scenes["MainMenu"] = MainMenu;
		SceneManager.scenes["Battle"] = Battle;
		if (seed != null) UnityEngine.Random.InitState(seed.Value);
		Engine.Boot("MainMenu");
	}

	/// <summary>
	/// Position is set after parenting, so x and y are world coordinates: Spawn0 at (11, 0) under
	/// EnemyGrid at (6, 1) gets localPosition (5, -1).
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged") {
		var g = new GameObject(name) { tag = tag };
		g.transform.SetParent(parent?.transform, false);
		g.transform.position = new Vector3(x, y);
		return g;
	}

	/// <summary>
	/// A prefab stays off the live list: no Awake, Start or updates, and Find can't see it until
	/// Instantiate copies it.
	/// </summary>
	static GameObject Prefab(string name, string tag, int layer, float size) {
		var g = GameObject.Prefab(name);
		g.tag = tag;
		g.layer = layer;
		g.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
		return g;
	}

	/// <summary>
	/// Engine.Tick calls the named method on target when this object is clicked while interactable;
	/// a name that matches no method does nothing.
	/// </summary>
	static void Wire(GameObject button, MonoBehaviour target, string method) {
		// When clicked, hands its value to the GM-tagged manager as resources, then destroys
		// itself.
		var b = button.AddComponent<Button>();
		b.target = target;
		b.method = method;
	}

	static Slider Bar(GameObject owner) {
		var bar = GameObject.Prefab("HealthBar");
		bar.transform.SetParent(owner.transform, false);
		return bar.AddComponent<Slider>();
	}

	static void MainMenu() {
		var music = GameObject.Prefab("Music");
		music.tag = "Sound";
		music.AddComponent<DontDestroy>();
		var start = Make("StartButton");
		Wire(start, start.AddComponent<StartButton>(), "Clicked");
		var panel = Make("InstructionsPanel");
		panel.AddComponent<Text>().text = "Place units; collect bubbles; stop the attackers.";
		var instructions = Make("InstructionsButton").AddComponent<Instructions>();
		instructions.instructions = panel;
		instructions.music = music;
		Wire(instructions.gameObject, instructions, "Clicked");
		Wire(Make("Close", panel), instructions, "Close");
		// Hidden after its Close child exists; an inactive parent hides Close too, and Find and
		// Show skip both.
		panel.SetActive(false);
	}

	static void Battle() {
		var gm = Make("GM", tag: "GM").AddComponent<GameManager>();
		Make("Canvas", tag: "Canvas");
		Make("Target1", x: -2);
		gm.resourceText = Make("Resources").AddComponent<Text>();
		gm.mobCounter = Make("Mobs").AddComponent<Text>();
		gm.grid = Make("Grid");
		gm.enemyGrid = Make("EnemyGrid", null, 6, 1, "EnemyGrid");
		gm.enemyGrid.AddComponent<RectTransform>().rect = new Rect { width = 16, height = 3 };
		gm.spawns = new GameObject[3];
		// Per lane: a spawn at world x 11, Goal, End and OOB markers at x -1, -2 and 14 with
		// unit-size colliders, and five tiles named by column then lane, so Tile42 is at (4, 2).
		for (int y = 0; y < 3; y++) {
			gm.spawns[y] = Make("Spawn" + y, gm.enemyGrid, 11, y);
			foreach (var (name, x) in new[] { ("Goal", -1), ("End", -2), ("OOB", 14) })
				Make(name, gm.enemyGrid, x, y, name).AddComponent<BoxCollider2D>();
			for (int x = 0; x < 5; x++) {
				var tile = Make($"Tile{x}{y}", gm.grid, x, y);
				Wire(tile, tile.AddComponent<Tile>(), "Clicked");
			}
		}
		var enemy = Prefab("Enemy", "Attacker", 0, .8f);
		var e = enemy.AddComponent<Enemy>();
		e.damage = 20;
		e.healthBar = Bar(enemy);
		gm.attackers = new[] { enemy };
		gm.bubble = GameObject.Prefab("Bubble");
		Wire(gm.bubble, gm.bubble.AddComponent<Bubble>(), "Clicked");
		var ray = Prefab("Ray", "Untagged", 9, .2f);
		ray.AddComponent<RayProjectile>().damage = 20;
		var sting = Prefab("Sting", "Untagged", 9, .2f);
		sting.AddComponent<StingProjectile>().damage = 20;
		// Built before the list so its bubble field is set on the prefab and copied into every
		// instance.
		var coral = Defender<Coral>("Coral", 100);
		coral.bubble = gm.bubble;
		gm.unitButtons = new[] {
			Buy(Defender<Unit>("Unit", 100, ray), 50),
			Buy(Defender<Stingray>("Stingray", 100, sting), 150),
			Buy(Defender<Urchin>("Urchin", 100), 25),
			Buy(Defender<PancakeStack>("PancakeStack", 300), 50),
			Buy(coral, 125) };
		Wire(Make("DeleteButton"), gm, "SetDelete");
		gm.gameOverPanel = Panel("GameOverPanel", "Game over", gm);
		gm.winPanel = Panel("WinPanel", "You win", gm);
	}

	static T Defender<T>(string name, int health, GameObject projectile = null) where T : Unit, new() {
		var g = Prefab(name, "Defender", 9, .8f);
		var unit = g.AddComponent<T>();
		unit.health = unit.currentHealth = health;
		unit.healthBar = Bar(g);
		unit.anim = g.AddComponent<Animator>();
		unit.projectile = projectile;
		return unit;
	}

	/// <summary>
	/// Wire adds the Button during the scene build, before UnitButton.Start reads it on a later
	/// Tick; the name is Buy plus the unit's, e.g. BuyStingray.
	/// </summary>
	static UnitButton Buy(Unit unit, int cost) {
		var g = Make("Buy" + unit.gameObject.name);
		g.AddComponent<Text>().text = cost.ToString();
		var button = g.AddComponent<UnitButton>();
		button.unit = unit.gameObject;
		button.cost = cost;
		Wire(g, button, "Clicked");
		return button;
	}

	static GameObject Panel(string name, string text, GameManager gm) {
		var panel = Make(name);
		panel.AddComponent<Text>().text = text;
		Wire(Make("Retry", panel), gm, "Retry");
		Wire(Make("Quit", panel), gm, "Quit");
		panel.SetActive(false);
		return panel;
	}
}
