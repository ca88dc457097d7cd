/*
 * Acts as a pressure plate: the first object entering its trigger sinks with it at a rate set by
 * that object's mass, and after 0.4 units of travel the plate turns from red to green and stays
 * triggered.
 */
using UnityEngine;

public class Button : MonoBehaviour {

	public bool Triggered = false;
	bool Pressed = false;
	
	GameObject PressingGameObject;
	private float TotalDistance = 0;
	private float DistanceToTrigger = .4f;

	void Start ()
	{
		GetComponent<SpriteRenderer>().color = ApplicationData.Red;
	}
	
	void Update ()
	{
		if (!Triggered && Pressed)
		{
			// The step is negative, so TotalDistance grows by mass times frame time.
			float distanceToMove = -PressingGameObject.GetComponent<Rigidbody2D>().mass * Time.deltaTime;
			
			TotalDistance -= distanceToMove;

			// The last step is clipped so travel ends at exactly 0.4: from 0.35 with a step of
			// -0.1 the total reaches 0.45 and the step shrinks to -0.05.
			if (TotalDistance >= DistanceToTrigger)
			{
				distanceToMove += TotalDistance - DistanceToTrigger;
				Trigger();
			}
			
			
			transform.position += new Vector3(0, distanceToMove, 0);
			PressingGameObject.transform.position += new Vector3(0, distanceToMove, 0);
		}
	}

	void Trigger()
	{
		if (!Triggered)
		{
			Triggered = true;
			GetComponent<SpriteRenderer>().color = ApplicationData.Green;
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (PressingGameObject != null && PressingGameObject == other.gameObject)
		{
			Pressed = false;
			PressingGameObject = null;
		}
	}
	void OnTriggerEnter2D(Collider2D other)
	{
		if (PressingGameObject == null)
		{
			Pressed = true;
			PressingGameObject = other.gameObject;
		}
	}
}
