/*
 * Builds a side-scrolling level once at startup from a row of equally wide slots. GenerateLevel
 * plans every slot in an array of placement records, then turns that plan into platforms, monsters
 * and health pickups. Planning runs in three passes: flat start slots at height zero, then
 * randomly sized and raised platform runs separated by single empty slots, then flat end slots at
 * height zero. Only the middle runs can carry monsters or pickups.
 */
using Random=UnityEngine.Random;
using UnityEngine;

public class ProceduralLevelGenerator : MonoBehaviour
{
	/// <summary>
	/// Start overwrites this with the "length_map" player preference. It must be at least
	/// StartPlatformLength + EndPlatformLength, or the planning passes index past the end of the
	/// array.
	/// </summary>
	public int LevelLength; // длинна уровня
	public float BuildingBlockWidth; // ширина частей уровня
	public Transform PrefabBuildingBlock_FlatPlatform; // префаб для уровня
	public Transform BuildingBlocks_Parent; // родитель для уровня
	
	public Transform Monster; // префаб монстра
	public Transform Monsters_Parent; // родитель монстров
	
	public Transform HealthPickup; // префаб подбора здоровья
	public Transform HealthPickup_Parent; // родитель префаба
	
	public Vector3 MonsterRotation; // поворот монстра
	
	public int StartPlatformLength = 5; // количество начальных платформ
	public int EndPlatformLength = 5; // количество конечных платформ
	
	public float PlatformPlacementMinY; // минимаьная высота платформ
	
	public float PlatformPlacementMaxY = 10; // максимальная высота платформ
	/// <summary>
	/// Caps only how far a run may rise above the last placed run; a drop of any size is allowed.
	/// </summary>
	public float PlatformPlacementMaxDeltaY = 5; // максимальный Y между платформами
	
	public int PlatformLengthMin = 1; // длина платформ минимальная
	/// <summary>
	/// Passed to the integer Random.Range, whose upper bound is exclusive, so with 1 and 4 a run is
	/// 1 to 3 slots long.
	/// </summary>
	public int PlatformLengthMax = 4; // длина платформ максимальная
	
	public float OddsOfMonsterExistence = 0.25f; // вероятность появления монстров
	public float OddsOfHealthPickupExistence = 0.1f; // вероятность появления подбора
	
	public float HealthPickupYMin = 1f; // минимаьная высота подбора над платфомой
	public float HealthPickupYMax = 3f; // максимальная высота подбора над платфомой

	
	enum PlatformType
	{
		None,
		Flat,
	}

	/// <summary>
	/// Plan for one slot; slots left as None become gaps in the level.
	/// </summary>
	private class PlatformPlacementInfo
	{
		public PlatformType PlatformType;
		public float PositionY;
		public bool HasMonster;
		public bool HasHealthPickup;
		
		public PlatformPlacementInfo(PlatformType pt, float posY, bool hasMonster, bool hasHealthPickup)
		{
			this.PlatformType = pt;
			this.PositionY = posY;
			this.HasMonster = hasMonster;
			this.HasHealthPickup = hasHealthPickup;
		}
	}
	

	/// <summary>
	/// Slot i sits at x = BuildingBlockWidth * i, so skipped None slots leave holes one block wide;
	/// with width 2, slot 7 lands at x = 14.
	/// </summary>
	private void CreatePlatformsFromPlacementInfo(PlatformPlacementInfo[] platformInfo)
	{
		for (int i = 0; i < platformInfo.GetLength(0); i ++)
		{
			PlatformPlacementInfo platform = platformInfo[i];
			if (platform.PlatformType == PlatformType.None)
			{
				continue;	
			}

			Vector3 platformPosition = new Vector3(BuildingBlockWidth * i, platform.PositionY, 0);
			Transform buildingBlock = (Transform) Instantiate(PrefabBuildingBlock_FlatPlatform, platformPosition, Quaternion.identity);
			buildingBlock.parent = BuildingBlocks_Parent;
			
			if (platform.HasMonster)
			{
				// The monster stands 0.1 above the platform's Y.
				platformPosition = new Vector3(BuildingBlockWidth * i, platform.PositionY + 0.1f, 0);
				Transform monster = (Transform) Instantiate(Monster, platformPosition, Quaternion.Euler(MonsterRotation));
				monster.parent = Monsters_Parent;
			}
			
			if (platform.HasHealthPickup)
			{
				// Each pickup's height above its platform is rolled separately, and it reuses
				// MonsterRotation.
				platformPosition = new Vector3(BuildingBlockWidth * i, platform.PositionY + Random.Range(HealthPickupYMin, HealthPickupYMax), 0);
				Transform healthPickup = (Transform) Instantiate(HealthPickup, platformPosition, Quaternion.Euler(MonsterRotation));
				healthPickup.parent = HealthPickup_Parent;
			}
		}
	}
	
	/// <summary>
	/// Walks back from startIndex, inclusive, to the nearest filled slot and returns its height, or
	/// 0 when no earlier slot is filled.
	/// </summary>
	private float FindPreviousYPosition(PlatformPlacementInfo[] platformInfo, int startIndex)
	{
		for ( ; startIndex >= 0; startIndex --)
		{
			if (platformInfo[startIndex].PlatformType != PlatformType.None)
			{
				return platformInfo[startIndex].PositionY;
			}
		}
		return 0;
	}
	
	private void FillOutPlacementInfo(ref PlatformPlacementInfo[] platformInfo)
	{
		int index = 0;
		for (int i = 0; i < StartPlatformLength; i ++)
		{
			platformInfo[index].PlatformType = PlatformType.Flat;
			platformInfo[index].PositionY = 0;
			index ++;
		}
		
		// The loop stops at the first end slot, so the end pass always starts exactly at
		// LevelLength - EndPlatformLength.
		for (; index < LevelLength - EndPlatformLength; )
		{
			// A filled slot just before index means a run has just ended; stepping past index
			// leaves it None, so every run, the first one included, is preceded by a one-slot gap.
			if (platformInfo[index - 1].PlatformType != PlatformType.None)
			{
				index ++;
				continue;
			}

			float platformYPosition = Random.Range(PlatformPlacementMinY, PlatformPlacementMaxY);
			float previousYPosition = FindPreviousYPosition(platformInfo, index);
			// Example: previous run at 2, roll 8.5, max delta 5, so the height is clamped to 7.
			if (platformYPosition > previousYPosition + PlatformPlacementMaxDeltaY)
				platformYPosition = previousYPosition + PlatformPlacementMaxDeltaY;
			
			int platformLength = Random.Range( PlatformLengthMin , PlatformLengthMax );
			for (int j = 0; j < platformLength; j ++)
			{
				// Both are rolled per slot, so one run can hold several monsters and pickups.
				bool hasMonster = Random.Range(0f, 1f) < OddsOfMonsterExistence;
				bool hasHealth = Random.Range(0f, 1f) < OddsOfHealthPickupExistence;
				platformInfo[index].PlatformType = PlatformType.Flat;
				platformInfo[index].PositionY = platformYPosition;
				platformInfo[index].HasMonster = hasMonster;
				platformInfo[index].HasHealthPickup = hasHealth;
				index ++;
				
				// Truncates a run that would spill into the end platforms and pins index to the
				// boundary.
				if (index >= LevelLength - EndPlatformLength)
				{
					index = LevelLength - EndPlatformLength;
					break;
				}
			}
		}
		
		for (int i = 0; i < EndPlatformLength; i ++)
		{
			platformInfo[index].PlatformType = PlatformType.Flat;
			platformInfo[index].PositionY = 0;
			index ++;
		}
	}
	
	private void GenerateLevel()
	{
		PlatformPlacementInfo[] platformInfo = new PlatformPlacementInfo[LevelLength];
		for (int i = 0; i < LevelLength; i ++)
		{
			// The -1 height is never read for None slots, because both creation and
			// FindPreviousYPosition skip them.
			platformInfo[i] = new PlatformPlacementInfo(PlatformType.None, -1, false, false);
		}
		
		FillOutPlacementInfo(ref platformInfo);
		CreatePlatformsFromPlacementInfo(platformInfo);
	}
	
		
	void Start ()
	{
		LevelLength = PlayerPrefs.GetInt("length_map");
		GenerateLevel();
	}
	
	void Update () 
	{
	}
}
