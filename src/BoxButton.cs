/*
 * Drives a tappable box in a 2D puzzle. Each physics step pushes its body along Direction, and a
 * press and release on the same body, tracked through the menu's Touched and Selection, starts a
 * shrink that ends in two poof animations. Awake resolves the child objects, colors and hides the
 * poofs, and calls Init, which colors the background by Type and turns the box to face Direction.
 * While one box is selected the others stop reacting, and a box whose OutOfBounds expires is
 * handed to the menu's RemoveBox and destroyed.
 */
using UnityEngine;

public class BoxButton : MonoBehaviour
{
	public Color TextColor;
	public Color TextHighlightColor;

	public bool			BadRemoved			= false;
	public bool			GoodRemoved			= false;
    public float        GoodRemovedTimer    = 0;
    public float        BadRemovedTimer     = 0;

    protected float         FallTimer           = 0;

    OutOfBounds         OutOfBounds;
	protected SpriteRenderer   											SpriteRenderer;
	protected GameObject				BackgroundGO;
	protected GameObject				BodyGO;
	protected Rigidbody2D				RigidBody2D;

	MenuBase            Menu;

	public bool         			    Resting		    = false;
	
	public Vector2	    Direction	    = Vector2.zero;
	public float	    Force		    = 5;
	public float	    Width		    = 1;
	public float	    Height		    = 1;
	public BoxType      Type            = BoxType.Bad;
	bool                                Pressed         = false;

	GameObject          Poof1, Poof2;

	bool				IsRemoved		= false;
	bool				BeingRemoved	= false;
	AudioSource[]		AudioSources;

	public float        Mass            = 0;

	public void Awake()
	{
		// Overrides any inspector value, so every box pushes with the same acceleration.
		Force = 19;
		BodyGO = 			transform.Find("Body").gameObject;

		Poof1 =             transform.Find("Poof1").gameObject;
		Poof2 =             transform.Find("Poof2").gameObject;
		// Type is read as it stands when Awake runs; Solid or any other type leaves the poofs' own
		// color.
		if (Type == BoxType.Bad)
		{
			Poof1.GetComponent<SpriteRenderer>().color = ApplicationData.Orange;
			Poof2.GetComponent<SpriteRenderer>().color = ApplicationData.Orange;
		}
		else if (Type == BoxType.Good)
		{
			Poof1.GetComponent<SpriteRenderer>().color = ApplicationData.Green;
			Poof2.GetComponent<SpriteRenderer>().color = ApplicationData.Green;
		}
		else if (Type == BoxType.Neutral)
		{
			Poof1.GetComponent<SpriteRenderer>().color = ApplicationData.Blue;
			Poof2.GetComponent<SpriteRenderer>().color = ApplicationData.Blue;
		}
		// Random.Range with integer bounds excludes the maximum, so each poof gets a whole-degree
		// tilt from 0 to 89.
		Poof1.transform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 90));
		Poof2.transform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 90));

		// The poofs stay hidden and their animators frozen until Update starts the removal effect.
		Poof1.SetActive(false);
		Poof1.GetComponent<Animator>().speed = 0;
		Poof2.SetActive(false);
		Poof2.GetComponent<Animator>().speed = 0;

		BackgroundGO = 		BodyGO.transform.Find("Background").gameObject;
		OutOfBounds = BodyGO.GetComponent<OutOfBounds>();
		
		// GameObject.Find returns null when no object named Game exists, and GetComponent would
		// then throw, so the scene must contain it.
		Menu = GameObject.Find("Game").GetComponent<MenuBase>();
		if (Menu != null)
		{
			GameObject textGO =		BodyGO.transform.Find("Text").gameObject;
			GameObject borderGO1 =	BodyGO.transform.Find("BorderText1").gameObject;
			GameObject borderGO2 =	BodyGO.transform.Find("BorderText2").gameObject;
			GameObject borderGO3 =	BodyGO.transform.Find("BorderText3").gameObject;
			GameObject borderGO4 =	BodyGO.transform.Find("BorderText4").gameObject;
			GameObject textShadow = BodyGO.transform.Find("TextShadow").gameObject;
			
			// Text draws at 101, above its shadow and four border copies at 99.
			textShadow.GetComponent<MeshRenderer>().sortingOrder = 99;
			textGO.GetComponent<MeshRenderer>().sortingOrder = 101;
			borderGO1.GetComponent<MeshRenderer>().sortingOrder = 99;
			borderGO2.GetComponent<MeshRenderer>().sortingOrder = 99;
			borderGO3.GetComponent<MeshRenderer>().sortingOrder = 99;
			borderGO4.GetComponent<MeshRenderer>().sortingOrder = 99;
		}
		
		SpriteRenderer = BackgroundGO.GetComponent<SpriteRenderer>();
		RigidBody2D =	BodyGO.GetComponent<Rigidbody2D>();

		ApplicationData.LoadSounds();
		InitializeAudioSources();
		// Init runs last because it needs SpriteRenderer and BackgroundGO set above.
		Init();
	}

	/// <summary>
	/// Puts the box back into its untouched state after a removal: collider on, full scale, poofs
	/// hidden and frozen, text in its normal color. OutOfBounds is left as it is.
	/// </summary>
	public void Reset()
	{
		BodyGO.GetComponent<Collider2D>().enabled = true;
		BodyGO.transform.localScale = new Vector3(1, 1, 1);
		IsRemoved = false;
		BeingRemoved = false;
		Poof1.SetActive(false);
		Poof2.SetActive(false);
		Pressed = false;
		SetPressed();
		Poof1.GetComponent<Animator>().speed = 0;
		Poof2.GetComponent<Animator>().speed = 0;
	}

	/// <summary>
	/// Fills slots 0 to 9 with one source each, taking clips 1 to 10 from
	/// ApplicationData.AudioClips, so LoadSounds must run first.
	/// </summary>
	protected void InitializeAudioSources()
	{
		AudioSources =	new AudioSource[11];
		AudioSource source = null;

		for (int count = 0; count < 10; count++)
		{
			source = gameObject.AddComponent<AudioSource>();
			source.clip = ApplicationData.AudioClips[count + 1];
			source.playOnAwake = false;
			source.volume = .5f;

			AudioSources[count] = source;
		}
	}

	/// <summary>
	/// Returns true when the color or rotation actually changed, so a caller can tell whether an
	/// edit had effect. When SpriteRenderer is still null, as before Awake has run, it resolves the
	/// child objects itself.
	/// </summary>
	public virtual bool Init()
	{
		bool changed = false;
		if (SpriteRenderer == null)
		{
					BodyGO = 			transform.Find("Body").gameObject;
						BackgroundGO = 		BodyGO.transform.Find("Background").gameObject;
						SpriteRenderer = BackgroundGO.GetComponent<SpriteRenderer>();
						RigidBody2D =	BodyGO.GetComponent<Rigidbody2D>();
	
						GameObject textGO =		BodyGO.transform.Find("Text").gameObject;
						GameObject borderGO1 =	BodyGO.transform.Find("BorderText1").gameObject;
						GameObject borderGO2 =	BodyGO.transform.Find("BorderText2").gameObject;
						GameObject borderGO3 =	BodyGO.transform.Find("BorderText3").gameObject;
						GameObject borderGO4 =	BodyGO.transform.Find("BorderText4").gameObject;
						GameObject textShadow = BodyGO.transform.Find("TextShadow").gameObject;
						
						textShadow.GetComponent<MeshRenderer>().sortingOrder = 99;
						textGO.GetComponent<MeshRenderer>().sortingOrder = 101;
						borderGO1.GetComponent<MeshRenderer>().sortingOrder = 99;
						borderGO2.GetComponent<MeshRenderer>().sortingOrder = 99;
						borderGO3.GetComponent<MeshRenderer>().sortingOrder = 99;
						borderGO4.GetComponent<MeshRenderer>().sortingOrder = 99;
					
		}

		// A type outside these four keeps the current color.
		Color color = SpriteRenderer.color;
		if (Type == BoxType.Bad) {
			color = ApplicationData.Orange;
		}
		else if (Type == BoxType.Neutral) {
			color = ApplicationData.Blue;
		}
		else if (Type == BoxType.Good) {
			color = ApplicationData.Green;
		}
		else if (Type == BoxType.Solid) {
			color = ApplicationData.Red;
		}

		if (color != SpriteRenderer.color) {
			changed = true;
		}
		SpriteRenderer.color = color;

		// A Direction other than the eight integer vectors tested below, such as a normalized
		// diagonal (0.707, -0.707), matches no case and keeps the current angle.
		float rotation =	0;
		rotation = transform.rotation.eulerAngles.z;

		// The angle turns the box toward Direction: down is 0, right 90, up 180, left 270, with
		// diagonals between, so (1, -1) gives 45.
		if (Direction == new Vector2(-1, 0)) {
			rotation = 270;
		} else if (Direction == new Vector2(1, 0)) {
			rotation = 90;
		} else if (Direction == new Vector2(0, 1)) {
			rotation = 180;
		} else if (Direction == new Vector2(0, -1)) {
			rotation = 0;
		} else if (Direction == new Vector2(-1, -1)) {
			rotation = 315;
		} else if (Direction == new Vector2(-1, 1)) {
			rotation = 225;
		} else if (Direction == new Vector2(1, -1)) {
			rotation = 45;
		} else if (Direction == new Vector2(1, 1)) {
			rotation = 135;
		}

		if (rotation != transform.rotation.eulerAngles.z)
		{
			transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotation));
			changed = true;
		}
		
		// The background is 0.1 smaller than the box on each axis, so a 1 by 1 box gets a 0.9 by
		// 0.9 background.
		BackgroundGO.transform.localScale = new Vector3(Width - .1f, Height - .1f, 1);

		return changed;
	}
	
	/// <summary>
	/// Force scaled by mass gives each box the same acceleration: Direction (0, -1) with Force 19
	/// accelerates at 19 units per second squared downward. The push stops once removal starts.
	/// </summary>
	public void FixedUpdate()
	{
		if (!BeingRemoved && !IsRemoved)
		{
			RigidBody2D.AddForce(Direction * Force * RigidBody2D.mass, ForceMode2D.Force);
		}

		// Resting is refreshed every step, even after removal.
		Resting = RigidBody2D.velocity.magnitude <= .05f;
	}
	
	public virtual void Update()
	{
		// While another box is selected this one stops reacting, so only one pop plays at a time.
		// Without a menu there is no selection, and the box still runs.
		if (Menu == null || Menu.Selection == null || (Menu.Selection != null && Menu.Selection == gameObject))
		{
			// Text color follows Pressed every frame, including during removal.
			SetPressed();

			if (BeingRemoved)
			{
				// Disabling the collider keeps the shrinking body out of collisions and out of the
				// raycasts below.
				BodyGO.GetComponent<Collider2D>().enabled = false;
				// Each frame closes 27% of the gap to zero, so the pace is per frame, not per
				// second: from scale 1 it is about 0.21 on the fifth frame and under 0.01 on the
				// fifteenth.
				BodyGO.transform.localScale = Vector3.Lerp(BodyGO.transform.localScale, new Vector3(0, 0, 1), .27f);
				if (BodyGO.transform.localScale.x <= .01f)
				{
					IsRemoved = true;
					BeingRemoved = false;
				}

				// The poofs appear once the body is a quarter size and follow its position each
				// frame; this check still runs on the frame that sets IsRemoved.
				if (BodyGO.transform.localScale.x <= .25f)
				{
					Poof1.SetActive(true);
					Poof1.transform.localPosition = BodyGO.transform.localPosition;
					Poof1.GetComponent<Animator>().speed = 1.6f;

					Poof2.SetActive(true);
					Poof2.transform.localPosition = BodyGO.transform.localPosition;
					Poof2.GetComponent<Animator>().speed = 1.6f;
				}
			}
			else if (IsRemoved)
			{
				// A removed box stays in the scene and does nothing more; only Remove destroys it.
				return;
			}
			else
			{
				if (Menu != null)
				{
					// Solid and Good boxes cannot be popped by the player.
					if (Type != BoxType.Solid && Type != BoxType.Good) {
						if (Input.GetMouseButtonDown(0)) {
							Vector2			mousePos =		Input.mousePosition;
							mousePos =		Camera.main.ScreenToWorldPoint(mousePos);
							// A zero-direction cast of length 0.01 returns the colliders under the
							// point, so every overlapping body is tested, not just the top one.
							RaycastHit2D[]	array =			Physics2D.RaycastAll(mousePos, new Vector2(0, 0), .01f);

							for (int count = 0; count < array.Length; count++) {
								if (array[count].collider.gameObject == BodyGO) {
									Menu.Touched = BodyGO;
									break;
								}
							}
							
						}
						
						// A pop needs the release over this body and the press to have started on
						// it, as recorded in Menu.Touched.
						if (Input.GetMouseButtonUp(0)) {
							Vector2 mousePos = 	Input.mousePosition;
							mousePos =			Camera.main.ScreenToWorldPoint(mousePos);
							RaycastHit2D[]	array =			Physics2D.RaycastAll(mousePos, new Vector2(0, 0), .01f);
							
							for (int count = 0; count < array.Length; count++) {
								if (array[count].collider.gameObject == BodyGO && Menu.Touched == BodyGO) {
									// Setting Selection makes every other box skip its Update
									// logic while the menu keeps it.
									Menu.Selection = gameObject;
									BeingRemoved = true;
									Menu.FadeTimer = .25f;
									Menu.PlayPopSound();
									break;
								}
							}
						}
					}

					// While held, the highlight tracks whether the pointer is still over the body;
					// sliding off clears Touched, so a later release there pops nothing.
					if (Menu.Touched == BodyGO && Input.GetMouseButton(0)) {
						bool hit = false;
						Vector2			mousePos =		Input.mousePosition;
						mousePos =		Camera.main.ScreenToWorldPoint(mousePos);
						RaycastHit2D[]	array =			Physics2D.RaycastAll(mousePos, new Vector2(0, 0), .01f);
						
						for (int count = 0; count < array.Length; count++) {
							if (array[count].collider.gameObject == BodyGO) {
								Pressed = true;
								hit = true;
								break;
							}
						}

						if (!hit) {
							Pressed = false;
							Menu.Touched = null;
						}
					}
				}

				// Only a box that is not being removed checks OutOfBounds; on expiry it is
				// unregistered and destroyed.
				if (OutOfBounds.Expired)
				{
					Remove(0);
				}
			}
		}
	}

	/// <summary>
	/// Looks up the Text child on each call.
	/// </summary>
	public void SetPressed ()
	{
		if (Pressed) {
			BodyGO.transform.Find("Text").GetComponent<TextMesh>().color = TextHighlightColor;
		} else {
			BodyGO.transform.Find("Text").GetComponent<TextMesh>().color = TextColor;
		}
	}

	/// <summary>
	/// The menu is told before Destroy, and a delay of 0 destroys the object at the end of the
	/// current frame.
	/// </summary>
	void Remove(float delay)
	{
		if (Menu != null)
		{
			Menu.RemoveBox(gameObject);
		}
		Destroy(gameObject, delay);
	}
}
