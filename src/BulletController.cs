using UnityEngine;

public class BulletController : MonoBehaviour 
{
	// при попадании в монстра
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Enemy")
		{
			other.GetComponent<MonsterController>().ShotByHero();
			Destroy(gameObject); // удаляем пулю
		}
	}
}
