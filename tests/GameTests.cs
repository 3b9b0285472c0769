using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One job a test, through the start's scenes; the engine stand-in is static, so the tests of this class run one at a time.
public class GameTests
{
	/// <summary>
	/// Destroyed objects leave Engine.scene at the end of their frame, so they drop out of this
	/// list.
	/// </summary>
	static IEnumerable<GameObject> Named(string name) => Engine.scene.Where(o => o.name == name);
	static ProceduralLevelGenerator Generator() => Named("Level").Single().GetComponent<ProceduralLevelGenerator>();
	/// <summary>
	/// GUI.drawn is cleared every frame, so this matches exact text from the latest OnGUI only.
	/// </summary>
	static bool Drawn(string text) => GUI.drawn.Any(d => d.text == text);

	/// <summary>
	/// After the one frame, the map's behaviours have had Start and Main called, so the hero and
	/// level objects exist.
	/// </summary>
	static GameObject Map(int length)
	{
		Program.Setup(null);
		PlayerPrefs.SetInt("length_map", length);
		Engine.Load("map");
		Engine.Frame();
		return Named("Hero").Single();
	}

	/// <summary>
	/// Instantiate of a Transform returns the copy's Transform, so the cast holds; the copy keeps
	/// the template's tag and components.
	/// </summary>
	static GameObject Put(Transform template, float x, float y) =>
		((Transform)UnityEngine.Object.Instantiate(template, new Vector3(x, y, 0), Quaternion.identity)).gameObject;

	[Fact]
	public void Menu_ShowsMapsAndOpensOnlyUnlockedOnes()
	{
		Program.Setup(null);
		PlayerPrefs.SetInt("distance0", 57);
		Program.Click("button_left"); // no map before the first
		Engine.Frame();
		// The saved 57 against the first map's 115 m shows as 50%, since 57/115 is about 0.496.
		Assert.True(Drawn("Map 1") && Drawn("115m.") && Drawn("50%"));
		// The menu scene builds one object, so scene[0] is the menu; its text turns green once the
		// map is completed (see below).
		Assert.Equal(Color.white, Engine.scene[0].GetComponent<menu>().text.normal.textColor);

		Program.Click("button_right");
		Program.Click("Play");
		Assert.True(Drawn("Map 2"));
		Assert.Equal(0, PlayerPrefs.GetInt("length_map")); // locked: Play does nothing

		PlayerPrefs.SetInt("completed0", 1);
		Program.Click("button_left");
		Engine.Frame();
		Assert.Equal(Color.green, Engine.scene[0].GetComponent<menu>().text.normal.textColor);
		Program.Click("button_right");
		Program.Click("Play");
		Assert.True(Drawn("Loading ..."));
		// Click's frame both draws the loading text and asks for the map, which loads at that
		// frame's end, so a Level exists at once.
		Assert.Equal(30, PlayerPrefs.GetInt("length_map"));
		Assert.Single(Named("Level"));

		Program.Setup(null);
		PlayerPrefs.SetInt("index_map", 9);
		// Completing the ninth map unlocks the tenth, as completed0 unlocked the second above.
		PlayerPrefs.SetInt("completed8", 1);
		Program.Click("button_right"); // no map after the tenth
		Engine.Frame();
		Assert.True(Drawn("Map 10") && Drawn("655m."));
		Assert.Equal(9, PlayerPrefs.GetInt("index_map"));
	}

	[Fact]
	public void Level_FollowsThePlacementRules()
	{
		Program.Setup(null);
		PlayerPrefs.SetInt("length_map", 30);
		for (int level = 0; level < 20; level++)
		{
			Engine.Load("map");
			ProceduralLevelGenerator generator = Generator();
			// Set before the first frame starts the generator, so every allowed place gets a
			// monster and a pickup.
			generator.OddsOfMonsterExistence = 1;
			generator.OddsOfHealthPickupExistence = 1;
			Engine.Frame();

			// Height of each 6-wide block by index x / 6; null marks a gap.
			float?[] y = new float?[30];
			foreach (Vector3 p in Named("Block").Select(o => o.transform.position))
			{
				y[(int)p.x / 6] = p.y;
				Assert.Equal((int)p.x / 6 * 6f, p.x);
			}
			Assert.All(new[] { 0, 1, 2, 3, 4, 25, 26, 27, 28, 29 }, i => Assert.Equal(0, y[i]));
			float previous = 0;
			// run counts blocks since the last gap. For example, block 4 at height 0 is followed
			// by a gap at 5, so block 6 may stand at most at 2, matching
			// PlatformPlacementMaxDeltaY.
			for (int i = 5, run = 0; i < 25; i++)
			{
				Assert.True(y[i] != null || y[i - 1] != null, "gaps are one block");
				run = y[i] == null ? 0 : run + 1;
				Assert.InRange(run, 0, 3);
				if (run > 1)
					Assert.Equal(y[i - 1], y[i]);
				if (run == 1)
					Assert.True(y[i - 1] == null && y[i] <= previous + 2, "a run follows a gap and rises at most 2");
				previous = y[i] ?? previous;
			}
			Assert.Null(y[5]);
			Assert.All(Named("Monster").Concat(Named("HealthPickup")), o => Assert.NotNull(y[(int)o.transform.position.x / 6]));
			// 36 to 144 is blocks 6 to 24, past the flat start and before the flat end.
			Assert.All(Named("Monster").Concat(Named("HealthPickup")), o => Assert.InRange(o.transform.position.x, 36, 144));
			Assert.All(Named("HealthPickup"), o => Assert.InRange(o.transform.position.y - y[(int)o.transform.position.x / 6].Value, 1, 3));
		}
	}

	[Fact]
	public void Hero_RunsJumpsAndSpeedsUpWithTheMultiplier()
	{
		GameObject hero = Map(40);
		Program.Run(0.5f);
		// 25 frames at RunSpeed 8 and 0.02 s make 4. The hero drops from 0.5 onto the block tops
		// at 0, since a block's box is 1 high and centred 0.5 below it.
		Assert.InRange(hero.transform.position.x, 3.5f, 4.5f);
		Assert.Equal(0, hero.transform.position.y, 3);
		// Touch for one step is one frame; 11 frames at JumpSpeed 12 and Gravity 20 lift the hero
		// to about 2.
		Program.Touch("jump_button", Engine.Step);
		Program.Run(0.2f);
		Assert.True(hero.transform.position.y > 1);

		// Above the level, at 150 with 100 per step and 1 a step, the multiplier is 2.
		Named("Progress").Single().GetComponent<ProgressController>().SpeedIncrementAmount = 1;
		float[] advance = new float[2];
		foreach (int i in new[] { 0, 1 })
		{
			// Height 20 keeps the hero clear of the blocks. One frame then advances RunSpeed ×
			// multiplier × 0.02, that is 0.16 at 50 and 0.32 at 150.
			hero.transform.position = new Vector3(50 + 100 * i, 20, 0);
			Program.Run(0.04f);
			float x = hero.transform.position.x;
			Engine.Frame();
			advance[i] = hero.transform.position.x - x;
		}
		Assert.Equal(2 * advance[0], advance[1], 3);
	}

	[Fact]
	public void Hero_LosesHealthOnMonstersAndGainsItOnPickups()
	{
		GameObject hero = Map(20);
		ProceduralLevelGenerator generator = Generator();
		// Three ahead is within the 4 that the hero runs in 0.5 s.
		GameObject monster = Put(generator.Monster, hero.transform.position.x + 3, 0.1f);
		Program.Run(0.5f);
		Assert.True(monster == null && Drawn("Health: 2"));
		Assert.Single(Named("DeathEffectTouched"));

		// Height 1 puts the pickup inside the hero's box, which spans y 0 to 2.
		GameObject pickup = Put(generator.HealthPickup, hero.transform.position.x + 3, 1);
		Program.Run(0.5f);
		Assert.True(pickup == null && Drawn("Health: 3"));
		Assert.Single(Named("HealthPickupAftermath"));
	}

	[Fact]
	public void Hero_FiresBulletsThatKillMonsters()
	{
		GameObject hero = Map(20);
		Program.Touch("fire_button", Engine.Step);
		Program.Touch("fire_button", Engine.Step); // within the 0.5 s cooldown
		GameObject bullet = Named("Bullet").Single();
		// Parented to the hero, the bullet moves along with it.
		Assert.Same(hero.transform, bullet.transform.parent);

		Transform template = Generator().Monster;
		// Eight ahead is beyond the hero's 4 in 0.5 s, so only the bullet reaches the monster and
		// health stays 3.
		GameObject monster = Put(template, hero.transform.position.x + 8, 0.1f);
		Program.Run(0.5f);
		Assert.True(monster == null && bullet == null && Drawn("Health: 3"));
		Assert.Single(Named("DeathEffectShot"));
	}

	[Fact]
	public void Monsters_MoveOnlyWithOnePlayerInRange()
	{
		GameObject hero = Map(20);
		Transform template = Generator().Monster;
		GameObject near = Put(template, 12, 0.1f), far = Put(template, 60, 0.1f);
		Program.Run(0.2f);
		Assert.NotEqual(12, near.transform.position.x);
		Assert.Equal(60, far.transform.position.x);

		float x = near.transform.position.x;
		// An object with the Player tag at the origin, also in range, halts the near monster.
		new GameObject("Another").tag = "Player";
		Program.Run(0.2f);
		Assert.Equal(x, near.transform.position.x);
	}

	[Fact]
	public void Progress_DeathSavesTheBestAndTheWinOpensTheNextMap()
	{
		Map(20);
		Program.Run(6); // no jump: the hero falls into the first gap
		int distance = PlayerPrefs.GetInt("distance0");
		Assert.InRange(distance, 27, 40);
		Assert.True(Drawn("Distance: ") && Drawn(distance + " m.") && Drawn("The best result :"));

		Program.Click("Restart");
		Program.Run(2.6f);
		// 113 is on the last of the 20 blocks, which is centred at 114.
		Named("Hero").Single().transform.position = new Vector3(19 * 6 - 1, 0.5f, 0);
		Program.Run(0.3f);
		Assert.False(Drawn("Completed!")); // past the last block, but not 3 s yet
		Program.Run(0.4f);
		Assert.True(Drawn("Completed!"));
		Assert.Equal(1, PlayerPrefs.GetInt("completed0"));
		Assert.InRange(PlayerPrefs.GetInt("distance0"), 115, 125);
		Program.Click("paused"); // a pause on the win screen ends with the screen's own button
		Program.Click("Next map");
		Assert.Equal(1, PlayerPrefs.GetInt("index_map"));
		Assert.Equal(1, Time.timeScale);
		Assert.Single(Named("Menu"));

		// On a completed map a death keeps the best distance as it is.
		PlayerPrefs.SetInt("index_map", 0);
		PlayerPrefs.SetInt("distance0", 0);
		Engine.Load("map");
		Program.Run(6);
		Assert.True(Drawn("The best result :") && Drawn("0 m."));
	}

	[Fact]
	public void Pause_StopsTimeAndEachButtonSetsItGoing()
	{
		// Setup does not reset Time.timeScale, so each exit must restore it or the next round
		// would start paused.
		foreach (string exit in new[] { "Continue", "Restart", "Menu" })
		{
			GameObject hero = Map(20);
			Program.Click("paused");
			float x = hero.transform.position.x;
			Program.Run(0.2f);
			// timeScale 0 makes deltaTime 0, so the hero stays put while frames still draw the
			// pause screen.
			Assert.True(Time.timeScale == 0 && x == hero.transform.position.x && Drawn("Continue"));
			Program.Click(exit);
			Assert.Equal(1, Time.timeScale);
		}
	}

	[Fact]
	public void Particles_StopEmittingAfterTheirTime()
	{
		Map(20);
		MonsterController monster = Generator().Monster.GetComponent<MonsterController>();
		ParticleEmitter shot = Put(monster.DeathEffectShot, 0, 0).GetComponent<ParticleEmitter>();
		ParticleEmitter touched = Put(monster.DeathEffectTouched, 0, 0).GetComponent<ParticleEmitter>();
		Program.Run(0.06f);
		Assert.True(shot.emit && touched.emit);
		Program.Run(0.1f); // StopEmittingAfterDelay: 0.1 s
		Assert.True(shot.emit && !touched.emit);
		// That is 0.5 s after creation, so shot still emits at 0.16 s and stops by 0.56 s.
		Program.Run(0.4f); // OneShotParticles: minEnergy 1 / 2
		Assert.False(shot.emit);
	}

	[Fact]
	public void Ads_AreAskedOnTheMenuTheMapAndRestart()
	{
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		Program.Setup(null);
		Program.Click("Play");
		Engine.Frame();
		Program.Click("paused");
		Program.Click("Restart");
		// Restores the console so later output is not gathered into this writer.
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		string[] lines = output.ToString().Split('\n');
		Assert.Equal(2, lines.Count(l => l.Contains("banner SmartBanner at Bottom asked for")));
		Assert.Single(lines, l => l.Contains("interstitial asked for"));
	}
}
