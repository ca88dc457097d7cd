/*
 * Builds and animates one tappable wall block. Start caches the child sprites, tints the poof
 * effects by WallType and calls Init, which colours and sizes every layer and the collider from
 * Width and Height. Each frame Update either runs the shrink animation, finishes removal, or tests
 * whether a tap hit this wall. A tap on any wall that is not Good sets BeingRemoved. The shrink
 * then sets IsRemoved, and Remove tells the Game or MainMenu component found on the object named
 * "Game" before the wall is destroyed.
 */
using UnityEngine;

public class Wall : MonoBehaviour 
{
	protected Game Game;
	protected MainMenu Menu;
	protected SpriteRenderer SpriteRenderer;

	protected SpriteRenderer BorderSprite;
	protected SpriteRenderer Border2Sprite;
	protected SpriteRenderer Border3Sprite;

	public WallType Type;
	/// <summary>
	/// Size in world units; Init derives every layer's scale and the collider size from these two
	/// values.
	/// </summary>
	public float Width = 1.0f;
	public float Height = 1.0f;

	protected GameObject Background;
	protected GameObject Border;
	protected GameObject Border2;
	protected GameObject Border3;
	protected GameObject White;

	private GameObject Poof1;
	private GameObject Poof2;

	/// <summary>
	/// Removal has two phases: BeingRemoved drives the shrink in Update, and when Border3 is nearly
	/// gone it is cleared and IsRemoved set, after which Update calls Remove.
	/// </summary>
	public bool IsRemoved;
	public bool BeingRemoved;

	// Use this for initialization
	void Start () 
	{					
		Background = transform.Find("Background").gameObject;
		Border = transform.Find("Border").gameObject; 
		Border2 = transform.Find("Border2").gameObject;
		Border3 = transform.Find("Border3").gameObject;			
		White = transform.Find("White").gameObject;		
		Poof1 = transform.Find("Poof1").gameObject;
		Poof2 = transform.Find("Poof2").gameObject;

		if(Type == WallType.Bad)
		{
			Poof1.GetComponent<SpriteRenderer>().color = ApplicationData.Orange;
			Poof2.GetComponent<SpriteRenderer>().color = ApplicationData.Orange;
		}

		else if (Type == WallType.Good)
		{
			Poof1.GetComponent<SpriteRenderer>().color = ApplicationData.Green;
			Poof2.GetComponent<SpriteRenderer>().color = ApplicationData.Green;
		}

		else if (Type == WallType.Neutral)
		{				
			Poof1.GetComponent<SpriteRenderer>().color = ApplicationData.Blue;
			Poof2.GetComponent<SpriteRenderer>().color = ApplicationData.Blue;
		}

		// Integer Random.Range returns 0 to 89, so each poof starts at a random whole-degree angle
		// below 90.
		Poof1.transform.rotation = Quaternion.Euler(0,0,Random.Range(0,90));
		Poof2.transform.rotation = Quaternion.Euler(0,0,Random.Range(0,90));

		// Poofs stay hidden and frozen until late in the shrink, when Update activates them at
		// animator speed 1.6.
		Poof1.SetActive(false);	
		if (Poof1.GetComponent<Animator>() != null)
		{
			Poof1.GetComponent<Animator>().speed = 0;
		}

		Poof2.SetActive(false);
		if (Poof2.GetComponent<Animator>() != null)
		{
			Poof2.GetComponent<Animator>().speed = 0;
		}
		
		BorderSprite = transform.Find("Border").GetComponent<SpriteRenderer>();
		Border2Sprite = transform.Find("Border2").GetComponent<SpriteRenderer>();
		Border3Sprite = transform.Find("Border3").GetComponent<SpriteRenderer>();

		// Either component may be absent. Update and Remove pick game or menu behaviour by which
		// one is non-null, checking Game first.
		Game = GameObject.Find("Game").GetComponent<Game>();
		Menu = GameObject.Find("Game").GetComponent<MainMenu>();
		SpriteRenderer = transform.Find("Background").GetComponent<SpriteRenderer>();	

		Init();
	}

	/// <summary>
	/// Returns true only when the background colour actually changed; scales and the collider are
	/// reapplied on every call.
	/// </summary>
	public bool Init()
	{
		bool changed = false;
        // A null Background means Start has not run yet, so the lookups are repeated for callers
        // that use Init before the first frame. Poofs, Game and Menu are not looked up on this
        // path.
        if (Background == null)
        {
            Background = transform.Find("Background").gameObject;
            Border = transform.Find("Border").gameObject;
            Border2 = transform.Find("Border2").gameObject;
            Border3 = transform.Find("Border3").gameObject;
            White = transform.Find("White").gameObject;

			SpriteRenderer = Background.GetComponent<SpriteRenderer>();
			
			BorderSprite = transform.Find("Border").GetComponent<SpriteRenderer>();
			Border2Sprite = transform.Find("Border2").GetComponent<SpriteRenderer>();
			Border3Sprite = transform.Find("Border3").GetComponent<SpriteRenderer>();

		}

		var color = SpriteRenderer.color;
		if(Type == WallType.Bad)
		{
			color = ApplicationData.Orange;
			BorderSprite.GetComponent<SpriteRenderer>().color = new Color(0.78431374f,0.48235294f,0.30588236f);
			Border2Sprite.GetComponent<SpriteRenderer>().color = new Color(0.54509807f, 0.31764707f, 0.20392157f);
		}

		else if (Type == WallType.Neutral)
		{
			color = ApplicationData.Blue;
			BorderSprite.GetComponent<SpriteRenderer>().color = new Color(0.28235295f, 0.6f, 0.69803923f);
			Border2Sprite.GetComponent<SpriteRenderer>().color = new Color(0.19215687f, 0.40392157f, 0.4862745f);
		}

		else if (Type == WallType.Good)
		{
			color = ApplicationData.Green;
			Border2Sprite.GetComponent<SpriteRenderer>().color = new Color(0.10196079f, 0.45490196f, 0.2f);
			BorderSprite.GetComponent<SpriteRenderer>().color = new Color(0.1254902f, 0.5568628f, 0.24313726f);
		}

        // The highlight layer is the type colour taken 70% of the way to white.
        White.GetComponent<SpriteRenderer>().color = Color.Lerp(color, Color.white, 0.7f);

		Border3Sprite.color = Color.black;

        if (color != SpriteRenderer.color)
        {
            SpriteRenderer.color = color;
            changed = true;
        }

		// Layers nest by size. For Width 2: Border3 2.1, Border 2.0, Border2 1.875, Background and
		// White 1.75, collider 2.05.
		var collider = transform.GetComponent<BoxCollider2D>();
        if (collider != null)
        {
            collider.size = new Vector2(Width + 0.05f, Height + 0.05f);
        }

        Background.transform.localScale = new Vector3(Width - 0.25f, Height - 0.25f, 1.0f);
        White.transform.localScale = new Vector3(Width - 0.25f, Height - 0.25f, 1.0f);
		Border2.transform.localScale = new Vector3(Width - 0.125f, Height - 0.125f, 1.0f);
		Border.transform.localScale = new Vector3(Width - 0.0f, Height - 0.0f, 1.0f);
		Border3.transform.localScale = new Vector3(Width + 0.1f,Height + 0.1f, 1.0f);



        return changed;
	}

	void Update () 
	{	
		// Each frame every layer keeps 77% of its scale. For Width 1, Border3 starts at 1.1,
		// reaches 0.25 or below on the sixth frame (poofs start) and 0.01 or below on the
		// eighteenth, which ends the shrink.
		if (BeingRemoved)
		{
			// Disabling the collider first means the raycast tests below can no longer hit this
			// wall.
			GetComponent<Collider2D>().enabled = false;
			Destroy(GetComponent<Rigidbody2D>());
			Background.transform.localScale = Vector3.Lerp(Background.transform.localScale, new Vector3(0,0,1.0f), 0.23f);
			White.transform.localScale = Vector3.Lerp(White.transform.localScale, new Vector3(0,0,1.0f), 0.23f);
			Border.transform.localScale = Vector3.Lerp(Border.transform.localScale, new Vector3(0,0,1.0f), 0.23f);
			Border2.transform.localScale = Vector3.Lerp(Border2.transform.localScale, new Vector3(0,0,1.0f), 0.23f);
			Border3.transform.localScale = Vector3.Lerp(Border3.transform.localScale, new Vector3(0,0,1.0f), 0.23f);

			if (Border3.transform.localScale.x <= 0.01f)
			{
				IsRemoved = true;
				BeingRemoved = false;						
			}

			// Only Poof1's Animator is checked, and this block runs on every frame from here until
			// the shrink ends.
			if (Border3.transform.localScale.x <= 0.25f && Poof1.GetComponent<Animator>() != null)
			{
				Poof1.SetActive(true);
				Poof2.SetActive(true);
				Poof1.GetComponent<Animator>().speed = 1.6f;
				Poof2.GetComponent<Animator>().speed = 1.6f;			
			}
		}

        else if (IsRemoved) 
        {
            // The 0.4 second delay keeps the object and its poof children alive briefly after the
            // owner is told.
            Remove(0.4f);
        }      
		
		// Tap handling in the game scene
		else if (Game != null)
		{
			if (!Game.LevelWin && !Game.LevelFail)
			{
				// A zero-direction RaycastAll of length 0.01 acts as a point query for every
				// collider under the tap. Each wall runs its own test, so every non-Good wall
				// under the point reacts.
				if (Type != WallType.Good && Input.GetMouseButtonDown(0))
				{
					var point = (Vector2)Input.mousePosition;			
					point = Camera.main.ScreenToWorldPoint(point);
					RaycastHit2D[] hits = Physics2D.RaycastAll(point, new Vector2(0, 0), 0.01f);

                    for (int i = 0; i < hits.Length; i++)
                    {
						if (hits[i].collider.gameObject == this.gameObject)
						{
							Game.TouchCount++;				

							BeingRemoved = true;
							Game.PlayPopSound();
							break;
						}
					}
				}
			}
		}
		
		// Tap handling in the menu scene
		else if (Menu != null)
		{
			// Same hit test as the game branch, but without the win/fail check, touch count or
			// sound.
			if (Type != WallType.Good && Input.GetMouseButtonDown(0))
			{		
				var worldPoint = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
				var hits = Physics2D.RaycastAll(worldPoint, new Vector2(0, 0), 0.01f);

                for (int i = 0; i < hits.Length; i++)
                {
                    if (hits[i].collider.gameObject == this.gameObject)
                    {
                        BeingRemoved = true;						
                        break;
                    }
                }
			}
		}	
	}
    			
	void Remove(float delay)
	{
        if (Game != null)
        {
            Game.RemoveWall(gameObject);
        }
		else if (Menu != null)
		{
			Menu.RemoveWall(gameObject);
		}

		Destroy(gameObject, delay);       
	}
}
