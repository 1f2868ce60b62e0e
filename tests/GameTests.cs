/*
 * xUnit tests that play the game through the engine's loop and check what the screen and
 * components show. Each test reboots the shared world with seed 1, so Random-driven runs repeat,
 * clicks objects by name, each click being one Tick, and moves time on with Tick and Wait. Battle
 * loads the battle scene and ticks once more so its scripts run Start, with mobsTotal set before
 * that tick. NextEnemy and Place give an attacker to aim at and a unit in its lane.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One class, as the engine's world is one: the tests run one after another.
public class GameTests {
	static GameObject Find(string name) => GameObject.Find(name);
	static GameManager gm => Find("GM").GetComponent<GameManager>();
	static string Text(string name) => Find(name).GetComponent<Text>().text;
	static bool Clickable(string name) => Find(name).GetComponent<Button>().interactable;
	static Tile Tile(string name) => Find(name).GetComponent<Tile>();

	// Where the screen shows the live objects of that name.
	static float[][] At(string name) => Engine.Show().Split('\n').Where(l => l.StartsWith(name + " (")).Select(l => l.Split('(', ')')[^2].Split(", ").Select(float.Parse).ToArray()).ToArray();

	static void Battle(int mobs = 50) {
		Game.Boot(1);
		Engine.Click("StartButton");
		gm.mobsTotal = mobs;
		Engine.Tick();
	}

	static Enemy NextEnemy() {
		// Up to 999 steps, about 20 seconds, wait for a spawn; it appears during a Tick, so one
		// more Tick runs its Start before the test uses it.
		for (int i = 0; i < 999 && Find("Enemy(Clone)") == null; i++) Engine.Tick();
		Engine.Tick();
		return Find("Enemy(Clone)").GetComponent<Enemy>();
	}

	/// <summary>
	/// Column 4 is the tile nearest the spawns; a lane y of 1 makes Tile41.
	/// </summary>
	static string Place(string unit, Enemy inLane) => Place(unit, "Tile4" + inLane.transform.position.y);
	static string Place(string unit, string tile) {
		Engine.Click("Buy" + unit);
		Engine.Click(tile);
		return tile;
	}

	static void Gain(int amount) {
		gm.resourcesToGain = amount;
		gm.GainResources();
	}

	[Fact]
	public void StartButtonLoadsTheBattle() {
		Game.Boot(1);
		Engine.Click("StartButton");
		Assert.NotNull(Find("GM"));
		Assert.Null(Find("StartButton"));
	}

	[Fact]
	public void InstructionsShowAndClose() {
		Game.Boot(1);
		Engine.Click("InstructionsButton");
		// Find skips inactive objects, so null after Close means the panel is hidden.
		Assert.NotNull(Find("InstructionsPanel"));
		Engine.Click("Close");
		Assert.Null(Find("InstructionsPanel"));
	}

	[Fact]
	public void MusicLivesOnAndIsMadeOnce() {
		Battle();
		Assert.Single(At("Music(Clone)"));
		gm.Quit();
		Engine.Wait(1);
		Assert.Single(At("Music(Clone)"));
	}

	[Fact]
	public void BattleStartsWith100ResourcesAndAllMobs() {
		Battle();
		Assert.Equal("100", Text("Resources"));
		Assert.Equal("50", Text("Mobs"));
	}

	[Fact]
	public void AttackersComeInRandomLanesUntilMobsTotal() {
		Battle(3);
		Engine.Wait(13);
		var enemies = At("Enemy(Clone)");
		Assert.All(enemies, p => Assert.True(p[0] < 11));
		Assert.True(enemies.Select(p => p[1]).Distinct().Count() > 1);
		Engine.Wait(30);
		Assert.Equal(3, gm.mobsSpawned);
	}

	[Fact]
	public void BubblesComeEvery4To7SecondsOnTheEnemyGrid() {
		Battle();
		Engine.Wait(22);
		var bubbles = At("Bubble(Clone)");
		// The y range is the three lanes, 0 to 2, widened by half a tile.
		Assert.InRange(bubbles.Length, 4, 6);
		Assert.All(bubbles, p => Assert.InRange(p[1], -.5f, 2.5f));
	}

	[Fact]
	public void ClickingABubbleCollectsItAlone() {
		Battle();
		Engine.Wait(9);
		int bubbles = At("Bubble(Clone)").Length;
		Engine.Click("Bubble(Clone)");
		// 100 plus the bubble's 25 makes 125, exactly Coral's cost, so BuyCoral turns clickable.
		Assert.Equal("125", Text("Resources"));
		Assert.True(Clickable("BuyCoral"));
		Assert.Equal(bubbles - 1, At("Bubble(Clone)").Length);
	}

	[Fact]
	public void BuyingPlacesAUnitOnAFreeTileAndPays() {
		Battle();
		// Stingray's 150 is over the starting 100.
		Assert.False(Clickable("BuyStingray"));
		Place("Unit", "Tile00");
		Assert.Equal("50", Text("Resources"));
		Assert.Equal(new[] { 0f, 0f }, At("Unit(Clone)").Single());
		// Tile00 is taken, so this click places nothing and the Urchin's 25 is not charged.
		Place("Urchin", "Tile00");
		Assert.Equal(50, gm.resources);
		Assert.Empty(At("Urchin(Clone)"));
	}

	[Fact]
	public void DeletingRemovesTheUnitAndFreesTheTile() {
		Battle();
		Place("Unit", "Tile00");
		Engine.Click("DeleteButton");
		Engine.Click("Tile00");
		Assert.Empty(At("Unit(Clone)"));
		Assert.False(Tile("Tile00").isOccupied);
	}

	[Fact]
	public void AShooterKillsAnAttackerInItsLane() {
		Battle();
		Place("Unit", NextEnemy());
		Engine.Wait(2);
		Assert.NotNull(Find("Ray(Clone)"));
		Engine.Wait(10);
		// 100 minus the Unit's 50, plus 20 for the kill.
		Assert.Equal("70", Text("Resources"));
		Assert.Equal("49", Text("Mobs"));
	}

	[Fact]
	public void AStingrayShootsFartherAndQuicker() {
		Battle();
		Gain(50);
		Place("Stingray", NextEnemy());
		Engine.Wait(1);
		Assert.NotNull(Find("Sting(Clone)"));
		Engine.Wait(7);
		Assert.Equal("49", Text("Mobs"));
	}

	[Fact]
	public void AnUrchinBlowsUpWithTheAttacker() {
		Battle();
		var tile = Place("Urchin", NextEnemy());
		Engine.Wait(10);
		Assert.Equal("49", Text("Mobs"));
		Assert.Null(Find("Urchin(Clone)"));
		Assert.False(Tile(tile).isOccupied);
		var e = NextEnemy();
		Place("Urchin", e);
		while (!e.inCombat) Engine.Tick();
		e.Damaged(100);
		Engine.Wait(1);
		Assert.Null(Find("Urchin(Clone)"));
	}

	[Fact]
	public void APancakeStackHoldsAttackersBack() {
		Battle();
		var e = NextEnemy();
		Place("PancakeStack", e);
		Engine.Wait(15);
		Assert.InRange(e.transform.position.x, 5.3f, 5.5f);
	}

	[Fact]
	public void ACoralSpawnsABubbleBesideItEvery10Seconds() {
		Battle();
		Gain(25);
		Place("Coral", "Tile00");
		Engine.Wait(10.1f);
		// Tile00 is at (0, 0); after 10.1 seconds two of the coral's bubbles sit at (0.5, 0).
		Assert.Equal(2, At("Bubble(Clone)").Count(p => p[0] == .5f && p[1] == 0));
	}

	[Fact]
	public void AnAttackerFightsADefenderToItsEnd() {
		Battle();
		Gain(25);
		var e = NextEnemy();
		var tile = Place("Coral", e);
		Engine.Wait(10);
		Assert.InRange(Find("Coral(Clone)").GetComponent<Coral>().healthBar.value, .1f, .9f);
		Engine.Wait(8);
		Assert.False(Tile(tile).isOccupied);
		Assert.True(e.transform.position.x < 5);
	}

	[Fact]
	public void AnAttackerBehindAnotherWalksOnWhenTheWayIsClear() {
		Battle();
		var first = NextEnemy();
		var tile = Place("PancakeStack", first);
		first.gameObject.name = "First";
		var second = NextEnemy();
		second.transform.position = new Vector3(11, first.transform.position.y);
		Engine.Wait(10);
		Assert.True(second.blocked);
		Engine.Click("DeleteButton");
		Engine.Click(tile);
		Engine.Wait(2);
		Assert.True(second.transform.position.x < 6);
	}

	[Fact]
	public void KillsPayAndCountDownAndResourcesRecheckTheButtons() {
		Battle();
		var e = NextEnemy();
		e.Damaged(40);
		// 40 off 100 health leaves 0.6 on the bar.
		Assert.Equal(.6f, e.healthBar.value);
		e.Damaged(60);
		// This hit lands after 100 damage in all; 120 resources below show the kill paid only
		// once.
		e.Damaged(20);
		Engine.Tick();
		Assert.Empty(At("Enemy(Clone)"));
		Assert.Equal("120", Text("Resources"));
		Assert.Equal("49", Text("Mobs"));
		gm.resourcesToLose = 100;
		gm.LoseResources();
		// 120 - 100 = 20, below BuyUnit's 50, so the button turns off.
		Assert.Equal("20", Text("Resources"));
		Assert.False(Clickable("BuyUnit"));
	}

	[Fact]
	public void GoalAndOOBEndAttackers() {
		Battle();
		NextEnemy();
		Engine.Wait(16);
		// Of the three lane Goals, the test expects one gone after 16 seconds.
		Assert.Equal(2, At("Goal").Length);
		Assert.DoesNotContain(At("Enemy(Clone)"), p => p[0] < 2);
		// Past the OOB marker at x 14.
		NextEnemy().transform.position = new Vector3(15, 0);
		Engine.Tick();
		Assert.DoesNotContain(At("Enemy(Clone)"), p => p[0] > 14);
	}

	[Fact]
	public void AnAttackerAtTheEndEndsTheGame() {
		Battle();
		// At most 9000 steps, 180 seconds of game time.
		for (int i = 0; i < 9000 && Find("GameOverPanel") == null; i++) Engine.Tick();
		Assert.Null(Find("EnemyGrid"));
		Assert.Null(Find("Grid"));
		int spawned = gm.mobsSpawned;
		Engine.Wait(20);
		Assert.Equal(spawned, gm.mobsSpawned);
	}

	[Fact]
	public void NoMobsLeftWins() {
		Battle(2);
		for (int i = 0; i < 2; i++) {
			NextEnemy().Damaged(100);
			Engine.Tick();
		}
		Assert.NotNull(Find("WinPanel"));
		Assert.Null(Find("EnemyGrid"));
	}

	[Fact]
	public void RetryStartsAfreshAndQuitGoesToTheMenu() {
		Battle();
		Place("Unit", "Tile00");
		gm.GameOver();
		Engine.Click("Retry");
		// One more step so the fresh scene's scripts have run Start before they are read.
		Engine.Tick();
		Assert.Equal("100", Text("Resources"));
		Assert.False(Tile("Tile00").isOccupied);
		gm.Win();
		// Both panels have a Quit child; Find sees only the shown win panel's.
		Engine.Click("Quit");
		Assert.NotNull(Find("StartButton"));
	}
}
