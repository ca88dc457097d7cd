using UnityEngine;

// Define the machine class
public class Machine : MonoBehaviour
{
	GameObject ButtonTop, ButtonBottom;
	Conveyor Conveyor;
	Transform Dispenser;

	float CurrentPosition;

	bool ButtonTopPressed, ButtonBottomPressed;
	
	float MoveSpeed = 3.0f;
	float MaxHeight = 2.2f;
	float MinHeight = -7.0f;	

	// Use this for initialization
	void Start()
	{
		// Get controllers.
		ButtonTop = transform.Find( "ButtonTop" ).gameObject;
		ButtonBottom = transform.Find( "ButtonBottom" ).gameObject;
		Conveyor = transform.Find( "Conveyor" ).GetComponent< Conveyor >();
		Conveyor.Speed = 1.0f;
		Dispenser = transform.Find( "TouchDispenser" );
		CurrentPosition = Dispenser.localPosition.y;
	}
	
	// Update is called once per frame
	void Update()
	{
		// NewPosition is clamped, then kept and given to the dispenser, which rides up and down.
		float NewPosition = CurrentPosition;
		if( ButtonTopPressed )
		{
			NewPosition += MoveSpeed * Time.deltaTime;
			// At the limit the conveyor keeps its last multiplier, because it is not reset until
			// the button is released.
			if( NewPosition < MaxHeight )
			{
				Conveyor.SetMultiplier( 1.0f );
			}
			else
			{
				NewPosition = MaxHeight;
			}
		}
		else if( ButtonBottomPressed )
		{
			NewPosition -= MoveSpeed * Time.deltaTime;
			if( NewPosition > MinHeight )
			{
				Conveyor.SetMultiplier( -1.0f );
			}
			else
			{
				NewPosition = MinHeight;
			}
		}
		else
		{
			Conveyor.SetMultiplier( 0.0f );
		}
		CurrentPosition = NewPosition;
		// Only y is driven, as the MachineAI drives its own dispenser.
		Dispenser.localPosition = new Vector3( Dispenser.localPosition.x, CurrentPosition );

		// Handle input.
		if( Input.GetMouseButtonDown( 0 ) )
		{
			Vector2 ClickPos = Camera.main.ScreenToWorldPoint( Input.mousePosition );
			RaycastHit2D[] Hits = Physics2D.RaycastAll( ClickPos, new Vector2( 0.0f, 0.0f ), 0.01f );
			for( int i = 0; i < Hits.Length; i ++ )
			{
				// Hit top Button
				if( Hits[ i ].collider.gameObject == ButtonTop )
				{
					ButtonTopPressed = true;
					break;
				}
				// Hit Bottom Button
				if( Hits[ i ].collider.gameObject == ButtonBottom )
				{
					ButtonBottomPressed = true;
					break;
				}
			}
		}
		// Any release clears both buttons, even when it happens away from the machine.
		if( Input.GetMouseButtonUp( 0 ) )
		{
			ButtonBottomPressed = false;
			ButtonTopPressed = false;
		}
	}	
}
