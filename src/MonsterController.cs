using UnityEngine;

public class MonsterController : MonoBehaviour 
{
	public Transform DeathEffectShot; // взрыв при выстреле в монстра
	public Transform DeathEffectTouched; // взрыв при столкновении с героем
	public float DistanceFromHeroToStartMove = 20; // дистанция от героя
	public float MovementSpeedMin = 1; // скорости монстра
	public float MovementSpeedMax = 2; // скорости монстра
	
	private bool moveRight; // направление движения монстра
	private float movementSpeed; // скорость движения монстра
	
	/// <summary>
	/// Direction is fixed once per monster; it never turns around.
	/// </summary>
	void Start () 
	{
		// поределяем направление
		if (Random.Range(0, 1f) <= 0.5f)
		{
			this.moveRight = true;
		}
		else
		{
			this.moveRight = false;
		}
		
		// The float overload of Random.Range is used, so speed lies from MovementSpeedMin to
		// MovementSpeedMax inclusive.
		movementSpeed = Random.Range(MovementSpeedMin, MovementSpeedMax); // устанавливаем скорость монстра
	}
	
	void Update () 
	{
		// получаем объекты в сцене с тегом "Player"
		GameObject[] heroes = GameObject.FindGameObjectsWithTag("Player");
		// Monsters stay still while there are zero or several objects tagged "Player", such as
		// after the hero is destroyed.
		if (heroes.GetLength(0) == 1)
		{
			Vector3 dirFromHeroToMonster = heroes[0].transform.position - transform.position;
			// Full 3D distance, so height difference counts as well as x.
			float distanceFromHeroToMonster = dirFromHeroToMonster.magnitude; // получаем дистанцию от героя
			
			// если дистанция меньше дистанции начала движения
			if (distanceFromHeroToMonster < DistanceFromHeroToStartMove)
			{
				// передвигаем
				if (this.moveRight)
				{
					transform.position = new Vector3(transform.position.x + Time.deltaTime * movementSpeed, transform.position.y, transform.position.z);
				}
				else
				{
					transform.position = new Vector3(transform.position.x - Time.deltaTime * movementSpeed, transform.position.y, transform.position.z);
				}
			}
		}
	}
	
	public void ShotByHero()
	{
		Instantiate(DeathEffectShot, this.transform.position, Quaternion.identity); // взрываем эффект
		Destroy(gameObject); // удаляем объект
	}
	
	public void TouchedByHero()
	{
		Instantiate(DeathEffectTouched, this.transform.position, Quaternion.identity); // взрываем эффект
		Destroy(gameObject); // удаляем объект
	}
}
