/*
 * Tracks one run of a level: the hero's health, horizontal distance from the level origin, winning
 * and death. It also draws the HUD, pause menu and end screens. HeroController calls TakeDamage
 * and Heal on collisions. Update measures distance each frame, raises the hero's speed in steps
 * and detects winning or falling. Winning and dying both set a one-shot finish flag, which the
 * next Update consumes to store a best distance. Map progress and records persist through
 * PlayerPrefs keys suffixed with the map index.
 */
using UnityEngine;

public class ProgressController : MonoBehaviour 
{
	public ProceduralLevelGenerator LevelGenerator;
	public Transform Hero; 

	/// <summary>
	/// A hero below this Y dies at once, whatever health is left.
	/// </summary>
	public float KillPositionY = -7; // максимальная смерть по y
	public int StartingHealth = 3; // количество жизней

	/// <summary>
	/// Every full multiple of this distance adds SpeedIncrementAmount to the hero's speed
	/// multiplier.
	/// </summary>
	public float DistanceBeforeSpeedIncrement = 100;
	public float SpeedIncrementAmount = 0.1f;
	
	private float currentOverallSpeedMultiplier = 1;
	
	private PlatformerController heroPlatformerController;
	
	
	private int currentHealth; // текущее здоровье
	/// <summary>
	/// Read once in Start, so a win during this run does not change it.
	/// </summary>
	private int completed; // завершён или нет
	private int length_level; // длина уровня
	private int index_map; // какая карта используется
	
	private int distanceFromStart;
	
	private bool pause; // пауза
	/// <summary>
	/// One-shot signal set by KillHero and LevelWin; Update clears it after checking the record.
	/// </summary>
	private bool finish; // финиширован или нет
	private bool isDead; // умер или нет
	private bool hasWon; // выиграл или нет
	
	private float timeStarted;
	
	// стили
	public GUIStyle blackout;
	public GUIStyle paused;
	public GUIStyle button;
	public GUIStyle box_fin;
	public GUIStyle box_top;
	public GUIStyle text;
	
	void Start () 
	{
		// Реклама
		AdmobAd.Instance().LoadBannerAd(AdmobAd.BannerAdType.SmartBanner, AdmobAd.AdLayout.Bottom);
		AdmobAd.Instance().ShowBannerAd();
		
		// подгон текста
		box_top.fontSize = Screen.width/45;
		box_fin.fontSize = Screen.width/35;
		button.fontSize = Screen.width/40;
		
		index_map = PlayerPrefs.GetInt("index_map"); // берём карту
		// A missing key reads as 0, so a map never completed starts with completed 0.
		completed = PlayerPrefs.GetInt("completed" + index_map);
		
		length_level = Mathf.RoundToInt((LevelGenerator.LevelLength - 1)*LevelGenerator.BuildingBlockWidth+1);
		heroPlatformerController = (PlatformerController)Hero.gameObject.GetComponent("PlatformerController"); // берём контроллер героя платформера
	
		currentHealth = StartingHealth; 
		distanceFromStart = 0;
		
		timeStarted = Time.time;
		
		isDead = false;
		hasWon = false;
		finish = false;
		pause = false;
	}
	
	private void KillHero()
	{
		finish = true;
		isDead = true;
		Destroy(Hero.gameObject);
	}
	
	private void LevelWin()
	{
		// Only a map not yet completed at level start writes its flag.
		if(completed==0) // открываем следующую карту
		{
			PlayerPrefs.SetInt("completed" + index_map, 1);
		}
		
		finish = true;
		hasWon = true;
		Destroy(Hero.gameObject);
	}
	
	/// <summary>
	/// Each hit removes one life, and the hero is destroyed at zero or below; from 3 lives, the
	/// third hit kills.
	/// </summary>
	public void TakeDamage()
	{
		currentHealth--;
		if (currentHealth <= 0)
		{
			KillHero();
		}
	}
	
	public void Heal()
	{
		// Health has no upper cap.
		currentHealth++;
	}
	
	void Update () 
	{
		if(finish)
		{
			// Cleared first so the record check runs once per finish.
			finish = !finish; // меняем на противоположное
			
			// This runs before the early return below, so the record is still stored after the
			// hero is destroyed. A new best is saved only while the map was uncompleted at level
			// start.
			if(distanceFromStart > PlayerPrefs.GetInt("distance" + index_map) && completed != 1) // проверяем расстояние, если оно больше сохраняем
			{
				PlayerPrefs.SetInt("distance" + index_map, distanceFromStart);
			}
		}
		
		if (isDead || Hero == null)
		{
			return; // если герой пал или уже не существует, выходим.
		}
		
		Vector3 levelPosition = new Vector3(LevelGenerator.transform.position.x, 0, 0);
		Vector3 heroPosition = new Vector3(Hero.transform.position.x, 0, 0);
		// Only x positions are compared; a hero at x 37.6 with the level at x 0 gives 38.
		distanceFromStart = Mathf.RoundToInt(Mathf.Abs((heroPosition - levelPosition).magnitude));
		
		// (LevelLength - 1) * BuildingBlockWidth is the x of the last slot; with 50 slots of width
		// 2, the run is won past 98. No win can fire in the first three seconds after Start.
		if (distanceFromStart > (LevelGenerator.LevelLength - 1)*LevelGenerator.BuildingBlockWidth 
				&& Time.time > timeStarted + 3)
		{
			LevelWin();
		}

		// Example: distance 250 gives floor(2.5) = 2 steps, so the multiplier is 1 + 2 * 0.1 =
		// 1.2.
		currentOverallSpeedMultiplier = 1 + Mathf.FloorToInt(distanceFromStart/DistanceBeforeSpeedIncrement)*SpeedIncrementAmount;
		heroPlatformerController.setOverallSpeedMultiplier(currentOverallSpeedMultiplier);

		if (Hero.position.y < KillPositionY) 
		{
			KillHero();
			return;
		}
	}

	void OnGUI()
	{
		// отображаем жизни и пройдённую дистанцию
		GUI.Box(new Rect(Screen.width*0.01f, 0, Screen.width/6, Screen.height/16), "Health: " + currentHealth, box_top);
		GUI.Box(new Rect(Screen.width/5, 0, Screen.width/6, Screen.height/16), "Distance: " + distanceFromStart, box_top);
		
		// ставим на паузу
		if(GUI.Button(new Rect(Screen.width/2.12f, 0, Screen.width/18, Screen.height/12),string.Empty, paused))
		{
			// Unity's OnGUI keeps running at time scale 0, so the pause menu stays usable while
			// play is frozen.
			Time.timeScale = 0; // время = 0
			pause = true;
		}
		
		// если на паузе
		if(pause)
		{
			GUI.Box(new Rect(0,0, Screen.width, Screen.height), string.Empty, blackout); // рисуем
			
			// кнопки
			if(GUI.Button(new Rect(Screen.width/2.55f, Screen.height/3, Screen.width/4.65f, Screen.height/13),"Continue", button))
			{
				// Time.timeScale persists across scene loads, so each exit from the pause resets
				// it to 1.
				Time.timeScale = 1;
				pause = false;
			}
			if(GUI.Button(new Rect(Screen.width/2.55f, Screen.height/2.2f, Screen.width/4.65f, Screen.height/13),"Restart", button))
			{
				// Requests an interstitial ad before reloading the map scene.
				AdmobAd.Instance().LoadInterstitialAd(false);
				Time.timeScale = 1;
				pause = false;
				Application.LoadLevel("map");
			}
			if(GUI.Button(new Rect(Screen.width/2.55f, Screen.height/1.75f, Screen.width/4.65f, Screen.height/13),"Menu", button))
			{
				Time.timeScale = 1;
				pause = false;
				Application.LoadLevel("menu");
			}
		}
		
		// если выиграл на уровне
		if(hasWon)
		{
			// рисуем
			GUI.Box(new Rect(Screen.width/4, Screen.height/4.5f, Screen.width/2, Screen.height/2), "Completed!", box_fin);
			
			// текст
			text.fontSize = Screen.width/35;
			text.normal.textColor = Color.green;
			text.alignment = TextAnchor.UpperCenter;
			GUI.Box(new Rect(Screen.width/4, Screen.height/2.9f, Screen.width/2, Screen.height/2), "The new level is opened!", text);
			
			// кнопки
			if(GUI.Button(new Rect(Screen.width/2.55f, Screen.height/1.9f, Screen.width/4.65f, Screen.height/13),"Next map", button))
			{
				PlayerPrefs.SetInt("index_map", index_map+1); // даём переменной проигранной карты увеличиться на один и загружаем уровень выбора карты
				Time.timeScale = 1; // a pause on this screen must not carry over
				Application.LoadLevel("menu");
			}
			if(GUI.Button(new Rect(Screen.width/2.55f, Screen.height/1.608f, Screen.width/4.65f, Screen.height/13),"Menu", button))
			{
				Time.timeScale = 1;
				Application.LoadLevel("menu");
			}

		}
		// если погиб
		else if(isDead)
		{
			// рисуем
			GUI.Box(new Rect(Screen.width/4, Screen.height/4.5f, Screen.width/2, Screen.height/2), "Distance: ", box_fin);
			
			// текст
			text.fontSize = Screen.width/35;
			text.normal.textColor = Color.white;
			text.alignment = TextAnchor.UpperCenter;
			GUI.Box(new Rect(Screen.width/4, Screen.height/3.5f, Screen.width/2, Screen.height/2), distanceFromStart + " m.", text);
			text.normal.textColor = Color.yellow;
			GUI.Box(new Rect(Screen.width/4, Screen.height/2.9f, Screen.width/2, Screen.height/2), "The best result :", text);
			// The best result is read from PlayerPrefs every frame. Update has already raised it
			// on the finish frame if this run beat it.
			GUI.Box(new Rect(Screen.width/4, Screen.height/2.51f, Screen.width/2, Screen.height/2), PlayerPrefs.GetInt("distance" + index_map) + " m.", text);
			
			// кнопки
			if(GUI.Button(new Rect(Screen.width/2.55f, Screen.height/1.9f, Screen.width/4.65f, Screen.height/13),"Restart", button))
			{
				// As with the pause menu's restart, an interstitial is requested and normal time
				// restored before the scene reloads.
				AdmobAd.Instance().LoadInterstitialAd(false);
				Time.timeScale = 1;
				Application.LoadLevel("map");
			}
			if(GUI.Button(new Rect(Screen.width/2.55f, Screen.height/1.608f, Screen.width/4.65f, Screen.height/13),"Menu", button))
			{
				Time.timeScale = 1;
				Application.LoadLevel("menu");
			}
		}
	}
}
