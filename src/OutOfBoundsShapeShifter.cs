/*
 * Tracks whether a shape has stayed outside every qualifying trigger area for about a second and
 * then sets Expired, and plays a wall-hit sound scaled by impact speed. Entering a trigger resets
 * Timer and clears Out. Leaving one sets Out, after which Update drains Timer each frame until
 * Expired is set. Touching is cleared each physics step and set again by wall contact, so it
 * reflects only the latest step.
 */
using UnityEngine;

public class OutOfBoundsShapeShifter : MonoBehaviour
{
	public bool Touching;
	public bool Expired;
	public bool Out;
	
	private float Timer = 1f;
	private float HitTimer = 0.5f;

	private float HITTIMER = 0.5f;

	
	
	void OnTriggerEnter2D(Collider2D other)
	{
		// Conveyor, Button and Star triggers are ignored, so passing through them neither resets
		// nor starts the countdown.
		if(other.tag != "Conveyor" && other.tag != "Button" && other.tag != "Star")
		{
			Timer = 1f;
			Out = false;
		}
	}
	
	void OnCollisionEnter2D(Collision2D coll)
	{
		if(coll.collider.tag == "Wall" && coll.collider.GetComponent<Wall>().BeingRemoved == false && coll.collider.GetComponent<Wall>().IsRemoved == false)
		{
			Vector2 hitVelocity = Vector2.zero;
			
			hitVelocity = gameObject.GetComponent<Rigidbody2D>().velocity;
			
			if(HitTimer <= 0f)
			{
				HitTimer -= Time.deltaTime;
				
				if(hitVelocity.magnitude > 1.0f)
				{
					float force = hitVelocity.magnitude;
					
					// Speed maps to force with 8 as full force. For example, speed 4 gives 0.5,
					// and anything at 8 or above gives 1.
					force /= 8f;
					
					force = Mathf.Clamp(force, 0f, 1f);
					
					gameObject.GetComponent<ShapeShifterBase>().PlayHitSound(force);
					
					HitTimer = HITTIMER;
				}			
			}
		}
	}
	
	void OnCollisionStay2D(Collision2D coll)
	{
		if(coll.collider.gameObject.tag == "Wall")
		{
			Touching = true;
		}
	}
	
	void OnTriggerExit2D(Collider2D other)
	{
		if(other.tag != "Conveyor" && other.tag != "Button" && other.tag != "Star")
		{
			Out = true;
		}
	}

	void FixedUpdate()
	{
		// Cleared before each physics step, so OnCollisionStay2D must set it again; once no wall
		// is touching, it stays false.
		Touching = false;
	}
	
	void Update()
	{
		if(Out)
		{
			Timer -= Time.deltaTime;
			if(Timer <= 0f)
			{
				Expired = true;
			}
		}
		// HitTimer counts down to space out hit sounds, and each sound resets it to HITTIMER, half
		// a second.
		if(HitTimer > 0f)
		{
			HitTimer -= Time.deltaTime;
		}
	}
}
