// The start: builds the scenes "menu" and "map" in code from the game's classes with their inspector values, plays
// the engine's part through the stand-in in stubs/, and takes typed commands (see README.md).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	// Keeps PlayerPrefs in prefsFile (in memory where it is null) and runs the menu's first frame.
	public static void Setup(string prefsFile)
	{
		Screen.width = 1080;
		Screen.height = 720;
		PlayerPrefs.Open(prefsFile);
		Engine.Register("menu", () => new GameObject("Menu").AddComponent<menu>());
		Engine.Register("map", BuildMap);
		Engine.Load("menu");
		Engine.Frame();
	}

	static void BuildMap()
	{
		ProceduralLevelGenerator generator = new GameObject("Level").AddComponent<ProceduralLevelGenerator>();
		generator.BuildingBlockWidth = 6;
		generator.PlatformPlacementMaxDeltaY = 2;
		generator.PrefabBuildingBlock_FlatPlatform = Template<BoxCollider>("Block", "Untagged", new Vector3(6, 1, 2), -0.5f).transform;
		generator.BuildingBlocks_Parent = new GameObject("Blocks").transform;
		MonsterController monster = Template<BoxCollider>("Monster", "Enemy", new Vector3(1, 2, 1), 1).AddComponent<MonsterController>();
		monster.DeathEffectShot = Effect<OneShotParticles>("DeathEffectShot");
		monster.DeathEffectTouched = Effect<StopEmittingAfterDelay>("DeathEffectTouched");
		generator.Monster = monster.transform;
		generator.Monsters_Parent = new GameObject("Monsters").transform;
		generator.HealthPickup = Template<BoxCollider>("HealthPickup", "Health", new Vector3(1, 1, 1), 0.5f).transform;
		generator.HealthPickup_Parent = new GameObject("HealthPickups").transform;

		GameObject hero = Template<CharacterController>("Hero", "Player", new Vector3(1, 2, 1), 1, true);
		hero.transform.position = new Vector3(0, 0.5f, 0);
		hero.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0)); // forward is +x
		hero.AddComponent<PlatformerController>();
		HeroController heroController = hero.AddComponent<HeroController>();
		GameObject bullet = Template<BoxCollider>("Bullet", "Untagged", new Vector3(0.3f, 0.3f, 0.3f), 0);
		bullet.AddComponent<Rigidbody>().mass = 0.1f;
		bullet.AddComponent<BulletController>();
		heroController.Bullet = bullet.transform;
		heroController.HealthPickupAftermath = Effect<StopEmittingAfterDelay>("HealthPickupAftermath");

		ProgressController progress = new GameObject("Progress").AddComponent<ProgressController>();
		progress.LevelGenerator = generator;
		progress.Hero = hero.transform;
		heroController.ProgressController = progress;
	}

	// An object with a box collider of this size whose middle is centerY above it; a template unless inScene.
	static GameObject Template<T>(string name, string tag, Vector3 size, float centerY, bool inScene = false) where T : Collider, new()
	{
		GameObject o = new GameObject(name, inScene) { tag = tag };
		T box = o.AddComponent<T>();
		box.size = size;
		box.center = new Vector3(0, centerY, 0);
		return o;
	}

	static Transform Effect<T>(string name) where T : MonoBehaviour, new()
	{
		GameObject o = new GameObject(name, false);
		o.AddComponent<ParticleEmitter>().minEnergy = 1;
		o.AddComponent<T>();
		return o.transform;
	}

	// Frames for that many seconds at the fixed step (game time, unless paused).
	public static bool Run(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / Engine.Step); i++)
			Engine.Frame();
		return true;
	}

	// Clicks the middle of the button drawn in the last frame with this text or, having none, this style, then runs a frame.
	public static bool Click(string label)
	{
		var button = GUI.drawn.FirstOrDefault(d => d.kind == "Button" && (d.text == label || d.text == "" && d.style.name == label));
		if (button.style == null)
			return false;
		GUI.click = button.rect.center;
		Engine.Frame();
		GUI.click = null;
		return true;
	}

	// Touches the middle of what was drawn with this style in every frame for that many seconds.
	public static bool Touch(string style, float seconds)
	{
		var box = GUI.drawn.FirstOrDefault(d => d.style.name == style);
		if (box.style == null)
			return false;
		Input.touches.Add(new Touch { position = new Vector2(box.rect.center.x, Screen.height - box.rect.center.y) });
		Run(seconds);
		Input.touches.Clear();
		return true;
	}

	static bool Look()
	{
		foreach (GameObject o in Engine.scene)
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2:0.##} {3:0.##}", o.name, o.tag, o.transform.position.x, o.transform.position.y));
		return true;
	}

	static void Main()
	{
		Setup("prefs.txt");
		for (string line = "look"; line != null; line = Console.ReadLine())
		{
			string[] words = line.Split(' ');
			float seconds = 0;
			bool timed = words.Length > 1 && float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
			bool done = words[0] == "look" ? Look()
				: words[0] == "click" && words.Length > 1 ? Click(line.Substring(6))
				: words[0] == "wait" && words.Length == 2 && timed ? Run(seconds)
				: words[0] == "touch" && words.Length == 3 && timed && Touch(words[1], seconds);
			if (!done)
			{
				Console.WriteLine("Nothing done: unknown command, or nothing drawn so: " + line);
				continue;
			}
			foreach (var d in GUI.drawn)
				Console.WriteLine(d.kind + " \"" + d.text + "\" [" + d.style.name + "]");
		}
	}
}
