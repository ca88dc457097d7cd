/*
 * Wraps one instance of the Resources prefab named Box: Initialize creates it inactive and typed
 * by the dispenser, and Set launches it.
 */
using UnityEngine;

public class Bullet
{
	public GameObject	GO;
	public Vector2		Velocity;
	public float		TimeToLive = 3;
	Rigidbody2D			RigidBody;

	public void Initialize(DispenserType type)
	{
		GO =				Object.Instantiate(Resources.Load("Box")) as GameObject;
		GO.GetComponent<Box>().Width = 1;
		GO.GetComponent<Box>().Height = 1;
		
		if (type == DispenserType.Bad) {
			GO.GetComponent<Box>().Type = BoxType.Bad;
		} else if (type == DispenserType.Good) {
			GO.GetComponent<Box>().Type = BoxType.Good;
		} else if (type == DispenserType.Neutral) {
			GO.GetComponent<Box>().Type = BoxType.Neutral;
		} else if (type == DispenserType.Solid) {
			GO.GetComponent<Box>().Type = BoxType.Solid;
		}

		// Set moves this cached Body rigidbody, so it must follow Initialize.
		RigidBody =			GO.transform.Find("Body").transform.GetComponent<Rigidbody2D>();

		GO.SetActive(false);
	}

	public void Set(Vector2 position, Vector2 velocity, float torque)
	{
		GO.transform.position =		position;
		GO.SetActive(true);

		RigidBody.velocity =		velocity;
		RigidBody.AddTorque(torque);
		// Each launch restarts the lifetime at 2, replacing the field's starting 3.
		TimeToLive = 2;
	}

	public void Return()
	{
	}
}
