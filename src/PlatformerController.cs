using UnityEngine;

public class PlatformerController : MonoBehaviour 
{
	public float RunSpeed = 8; // скорость бега
	public float JumpSpeed = 12; // скорость прыжка
	public float Gravity = 20; // гравитация
	
	private float overallSpeedMultiplier = 1; // множитель от ProgressController
	private float verticalSpeed;
	private CharacterController controller;
	
	void Start () 
	{
		controller = GetComponent<CharacterController>();
	}
	
	public void setOverallSpeedMultiplier(float multiplier)
	{
		overallSpeedMultiplier = multiplier;
	}
	
	void Update () 
	{
		// A jump starts only from the ground.
		if (controller.isGrounded)
		{
			verticalSpeed = JumpButtonTouched() ? JumpSpeed : 0;
		}
		verticalSpeed -= Gravity * Time.deltaTime;
		
		// Runs right on its own; the move sends OnControllerColliderHit to HeroController.
		controller.Move(new Vector3(RunSpeed * overallSpeedMultiplier * Time.deltaTime, verticalSpeed * Time.deltaTime, 0));
	}
	
	// The jump button that HeroController.OnGUI draws; touches count from the bottom left, GUI from the top left.
	private bool JumpButtonTouched()
	{
		Rect jump_button = new Rect(Screen.width/1.2f, Screen.height/1.35f, Screen.width/7, Screen.height/4.5f);
		for (int i = 0; i < Input.touchCount; i++)
		{
			Vector2 position = Input.GetTouch(i).position;
			if (jump_button.Contains(new Vector2(position.x, Screen.height - position.y)))
			{
				return true;
			}
		}
		return false;
	}
}
