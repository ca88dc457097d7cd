/*
 * A wall that slides horizontally. FixedUpdate sets its Rigidbody2D velocity to Speed along x on
 * every physics step, and touching another "Wall"-tagged object flips the sign of Speed. Start
 * caches the child parts, plus the Game or MainMenu component on the object named "Game", before
 * calling Init. In Update, a click on the platform removes and destroys it unless its Type is
 * Good. In a game this works only before LevelWin and also counts the touch; in the menu it works
 * at any time.
 */
using UnityEngine;

public class MovingPlatform : Wall
{
    public float Speed = 2.0f;

    public float Distance = 3.0f;
    public float CurrentDistance = 1.5f;

	// Use this for initialization
	void Start ()
    {
        Background = transform.Find("Background").gameObject;
        Border = transform.Find("Border").gameObject;
        Border2 = transform.Find("Border2").gameObject;
        Border3 = transform.Find("Border3").gameObject;
        White = transform.Find("White").gameObject;

        BorderSprite = transform.Find("Border").GetComponent<SpriteRenderer>();
        Border2Sprite = transform.Find("Border2").GetComponent<SpriteRenderer>();
        Border3Sprite = transform.Find("Border3").GetComponent<SpriteRenderer>();

        // Both components are looked up on the same object; the missing one is null, and Update
        // checks Game first.
        Game = GameObject.Find("Game").GetComponent<Game>();
        Menu = GameObject.Find("Game").GetComponent<MainMenu>();

        SpriteRenderer = transform.Find("Background").GetComponent<SpriteRenderer>();

        Init();
    }
	
    void FixedUpdate()
    {
        // Set on every physics step, overriding any velocity from collisions, so the platform
        // keeps a constant speed and only its direction changes.
        GetComponent<Rigidbody2D>().velocity
            = new Vector2(Speed, 0.0f);
    }

	// Update is called once per frame
	void Update ()
    {
	    if(Game != null)
        {
            if (!Game.LevelWin &&
                Type != WallType.Good)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Vector2 MousePos2D = Input.mousePosition;
                    // The screen position is converted to world space; storing it in a Vector2
                    // drops z.
                    MousePos2D = Camera.main.ScreenToWorldPoint(MousePos2D);

                    // A zero-direction cast of length 0.01 works as a point test, returning every
                    // collider under the cursor.
                    RaycastHit2D[] Results = Physics2D.RaycastAll(MousePos2D,
                        new Vector2(0.0f, 0.0f), 0.01f);

                    for (int i = 0; i < Results.Length; i++)
                    {
                        if (Results[i].collider.gameObject == gameObject)
                        {
                            // The touch is counted before the wall leaves Game's list; the break
                            // makes one click count once.
                            Game.TouchCount++;
                            Game.RemoveWall(gameObject);
                            Destroy(gameObject);
                            break;
                        }
                    }
                }
            }
        }
        else if(Menu != null)
        {
            if (Type != WallType.Good)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Vector2 MousePos2D = Input.mousePosition;
                    MousePos2D = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                    RaycastHit2D[] Results = Physics2D.RaycastAll(MousePos2D,
                        new Vector2(0.0f, 0.0f), 0.01f);

                    for (int i = 0; i < Results.Length; i++)
                    {
                        if (Results[i].collider.gameObject == gameObject)
                        {
                            Menu.RemoveWall(gameObject);
                            Destroy(gameObject);
                            break;
                        }
                    }
                }
            }
        }
	}

    void OnCollisionEnter2D(Collision2D coll)
    {
        if(coll.gameObject.tag == "Wall")
        {
            // With Speed 2, the next FixedUpdate sets the velocity to -2.
            Speed *= -1.0f;
        }
    }
}
