using UnityEngine;

public class HeroController : MonoBehaviour 
{
	public ProgressController ProgressController;
	public Transform HealthPickupAftermath;
	
	public Transform Bullet; //префаб пули

	private bool fire = false; //выстрел
	private float timer_fire; //таймер выстрела

	private Vector2 touchPosition; // Позиция тача
	
	// стили кнопок
	public GUIStyle fire_button;
	public GUIStyle jump_button;
	
	void Start () 
	{
	}
	
	void Update () 
	{
		// таймер выстрела
		if(timer_fire > 0)
		timer_fire-=Time.deltaTime;
		
		if(Input.touchCount > 0) //если  косание больше 0
		{
			for (var i = 0; i < Input.touchCount; i++) //выполняем до тех пор, пока i меньше количества тачей
			{
				touchPosition = Input.GetTouch(i).position; // координаты тача по кординатам экрана по горизонтали и вертикали
				
				// Only touches left of one seventh of the width and below Screen.height/1.6 fire;
				// at 1080 px wide that is x < 154 (integer division).
				if(touchPosition.x < Screen.width/7 && touchPosition.y < Screen.height/1.6f) //если тач в левой нижней части экрана
				{
					// The 0.5 s cooldown also stops several touches in one frame from firing more
					// than once.
					if(timer_fire <= 0)
					{
						timer_fire = 0.5f;
						fire = true;
					}
				}
			}
		}
		
		if(fire)
		{
			// инициализируем пулю в нужном месте
			Vector3 SpawnPoint = transform.position;
			// The bullet starts 1.5 up and 1 ahead in world x, whatever way the hero faces.
			SpawnPoint.y+=1.5f;
			SpawnPoint.x++;
			Transform InsBullet = (Transform)Instantiate(Bullet, SpawnPoint, Quaternion.identity);
			InsBullet.rigidbody.AddForce(transform.forward*100); // добавляем скорость

			// Parenting to the hero makes the bullet move with it and be destroyed with it when
			// the hero is destroyed.
			InsBullet.parent = transform; // делаем родителей
			fire = false;
		}
	}
	
	void OnGUI()
	{
		// Only drawn; a touch here is not read by this class.
		GUI.Box(new Rect(Screen.width/1.2f, Screen.height/1.35f, Screen.width/7, Screen.height/4.5f), string.Empty, jump_button);
		GUI.Box(new Rect(Screen.width*0.021f, Screen.height/1.35f, Screen.width/7, Screen.height/4.5f), string.Empty, fire_button);
	}
	
	// при столкновени с монстром
	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// Damage is taken before the monster is destroyed, so the touch always costs one health.
		if (hit.gameObject.tag == "Enemy")
		{
			ProgressController.TakeDamage();
			 
			MonsterController contr_monster = hit.gameObject.GetComponent<MonsterController>();
			 
			if (contr_monster != null)
			{
				contr_monster.TouchedByHero();
			}
		}
		else if (hit.gameObject.tag == "Health")
		{
			ProgressController.Heal();
			Instantiate(HealthPickupAftermath, hit.gameObject.transform.position, Quaternion.identity);
			Destroy(hit.gameObject);
		}
	}
}
