/*
 * Animates a loading indicator of four dots that light one at a time and then all clear, one step
 * every 0.2 seconds.
 */
using UnityEngine;

public class Checking : MonoBehaviour {
	
	public float			Width;
	public float			Height;

	GameObject Dot1;
	GameObject Dot2;
	GameObject Dot3;
	GameObject Dot4;

	/// <summary>
	/// Current is the next state to show: 1 to 4 light that many dots and 0 hides them all, so a
	/// full cycle takes five steps, about one second.
	/// </summary>
	private int Current = 1;
	private float Speed = .2f;
	/// <summary>
	/// Speed counts down to the next step and is refilled from SPEED.
	/// </summary>
	private float SPEED = .2f;
	
	void Awake () {
		Dot1 =						transform.Find("Dot1").gameObject;
		Dot2 =						transform.Find("Dot2").gameObject;
		Dot3 =						transform.Find("Dot3").gameObject;
		Dot4 =						transform.Find("Dot4").gameObject;
		
		// Dot1 stays on, so the first step, state 1, shows no visible change.
		Dot2.SetActive(false);
		Dot3.SetActive(false);
		Dot4.SetActive(false);
		
		// These replace any inspector values.
		Width =						.6f;
		Height =					.15f;
	}

	void Update () {
		Speed -= Time.deltaTime;

		if (Speed <= 0)
		{
			if (Current == 0) {
				Dot1.SetActive(false);
				Dot2.SetActive(false);
				Dot3.SetActive(false);
				Dot4.SetActive(false);
				Current++;
			}
			else if (Current == 1) {
				Dot1.SetActive(true);
				Dot2.SetActive(false);
				Dot3.SetActive(false);
				Dot4.SetActive(false);
				Current++;
			}
			else if (Current == 2) {
				Dot1.SetActive(true);
				Dot2.SetActive(true);
				Dot3.SetActive(false);
				Dot4.SetActive(false);
				Current++;
			}
			else if (Current == 3) {
				Dot1.SetActive(true);
				Dot2.SetActive(true);
				Dot3.SetActive(true);
				Dot4.SetActive(false);
				Current++;
			}
			else if (Current == 4) {
				Dot1.SetActive(true);
				Dot2.SetActive(true);
				Dot3.SetActive(true);
				Dot4.SetActive(true);
				Current = 0;
			}
			Speed = SPEED;
		}
	}
	
	public void SetPosition(Vector2 position)
	{
		transform.position =		position;
	}
}
