using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives up- or down-facing boxes it touches along its own right axis at Velocity.
/// </summary>
public class Conveyor : MonoBehaviour {

	private float					PreviousVelocity;
	
	public float					Speed =				1.039663f;
	public float					Velocity =			1.55f;
	
	private List<GameObject>		Touching =			new List<GameObject>();
	private Animator[]				Segments;
	
	void Start()
	{
		Segments = GetComponentsInChildren<Animator>();
	}
	
	public void SetMultiplier(float multiplier)
	{
		for (int count = 0; count < Segments.Length; count++)
		{
			Segments[count].SetFloat("Multiplier", multiplier);
		}
	}
	
	void FixedUpdate()
	{
		for (int count = 0; count < Segments.Length; count++)
		{
			Segments[count].speed = Speed;
		}
		
		if (PreviousVelocity != Velocity)
		{
			for (int count = 0; count < Segments.Length; count++)
			{
				if (Velocity < 0) {
					// A negative Velocity mirrors the belt, and a positive one after it flips it
					// back.
					transform.localScale = new Vector2(-1, 1);
				}
				else if (PreviousVelocity < 0) {
					transform.localScale = new Vector2(1, 1);
				}
			}
			PreviousVelocity = Velocity;
		}

		for (int count = 0; count < Touching.Count; count++)
		{
			Vector2 direction;
			
			// Touching holds the box body collider, so the Box tag and BoxBase are looked up on
			// its parent. A root object, such as a wall, has none and is left alone.
			if (Touching[count].transform.parent != null && Touching[count].transform.parent.tag == "Box")
			{
				Vector2 boxDirection = Touching[count].transform.parent.GetComponent<BoxBase>().Direction;
				
				direction = transform.right;
				// Boxes pushed up move opposite to the belt direction.
				if (boxDirection.y == 1) {
					direction *= -1;
				}
				
				// Boxes with any sideways push are left alone by the belt.
				if (boxDirection.x != 0) {
					continue;
				}

				Vector2 velocity = direction * Velocity;
				
				// Moves 40% of the way to the belt speed each physics step rather than snapping to
				// it.
				Touching[count].GetComponent<Rigidbody2D>().velocity = Vector2.Lerp(Touching[count].GetComponent<Rigidbody2D>().velocity, velocity, .4f);
			}
		}
	}
	
	void OnTriggerEnter2D(Collider2D collider)
	{
		if (!Touching.Contains(collider.gameObject))
		{
			Touching.Add(collider.gameObject);
		}
	}

	void OnTriggerExit2D(Collider2D collider)
	{
		if (Touching.Contains(collider.gameObject))
		{
			Touching.Remove(collider.gameObject);
		}
	}
}
