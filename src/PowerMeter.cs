/*
 * Drives a meter whose Value sweeps back and forth between 0 and 4.1 at 10 units per second until
 * Stop freezes it, scaling two child bars to show the level.
 */
using UnityEngine;

public class PowerMeter : MonoBehaviour
{
	public float Value;
	
	private GameObject Border3;
	private GameObject Border4;
	private float Border3Width;
	private float Border4Width;
	
	bool Incrementing = true;
	
	float Speed = 10f;
	float MaxValue = 4.1f;
	
	private bool Stopped;

	// Use this for initialization
	void Start()
	{
		Border3 = transform.Find("Border3").gameObject;
		Border4 = transform.Find("Border4").gameObject;
		Border3Width = Border3.transform.localScale.x;
		Border4Width = Border4.transform.localScale.x;	
	}

	public void Stop()
	{
		Stopped = true;
	}
	
	// Update is called once per frame
	void Update()
	{
		if(!Stopped)
		{
			if(Incrementing)
			{
				Value += Speed * Time.deltaTime;
			}
			else
			{
				Value -= Speed * Time.deltaTime;
			}
			
			// Overshoot is clamped and the direction flips: at 4.0 with a 0.02 s frame, Value
			// would reach 4.2, is set to 4.1, and the following frames count down.
			if(Value > MaxValue)
			{
				Value = MaxValue;
				Incrementing = false;
			}
			
			if(Value < 0f)
			{
				Value = 0f;
				Incrementing = true;
			}
			
			// Border3 stays 0.04 taller than Border4 so it shows as a rim around the fill, and
			// both keep the widths read in Start.
			Border3.transform.localScale = new Vector2(Border3Width, Value + 0.04f);
			Border4.transform.localScale = new Vector2(Border4Width, Value);
			
			Border4.GetComponent<SpriteRenderer>().color = ApplicationData.Green;
		}
	}
}
