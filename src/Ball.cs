/*
 * A round variant of BoxBase that keeps width and height equal, colours its layered sprites by
 * kind, turns itself to face its direction and sets its physics mass from its size. Start looks up
 * the child sprites and sets the face's emotion and colour. Init can run before Start, because it
 * looks the children up itself while BorderGO is still null. It recolours the layers, applies
 * rotation, evens out the size, rescales each layer and sets mass, returning whether colour or
 * rotation changed. Update runs the base logic and then bleeds off a little velocity.
 */
using System.Collections;    // required for Coroutines
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Ball : BoxBase {
	/// <summary>
	/// Child sprites under Body that Init recolours and rescales; while BorderGO is null, Init
	/// treats none of the children as looked up yet.
	/// </summary>
	private GameObject BorderGO;
	private GameObject Border2GO;
	private GameObject Border3GO;
	private GameObject Spokes;
	/// <summary>
	/// Width and height seen by the previous CalcRadius call, used to tell which dimension was
	/// edited since then.
	/// </summary>
	private float PrevWidth;
	private float PrevHeight;

	public Ball() : base() {}

	// Use this for initialization
	public void Start () {
		base.Start ();
		// These lookups repeat Init's, so both paths leave the fields on the same children.
		BorderGO = transform.Find ("Body").transform.Find ("Border").gameObject;
		Border2GO = transform.Find ("Body").transform.Find ("Border2").gameObject;
		Border3GO = transform.Find ("Body").transform.Find ("Border3").gameObject;
		Spokes = transform.Find ("Body").transform.Find ("Spokes").gameObject;

		// Bad and Solid balls look angry and every other kind looks happy. A kind not listed
		// below gets a black face.
		if (Type == BoxType.Bad || Type == BoxType.Solid) {
			Face.SetEmotion (EmotionType.Angry, false);
		} else {
			Face.SetEmotion (EmotionType.Happy, false);
		}

		Color col = Color.black;
		if (Type == BoxType.Bad) {
			col = ApplicationData.Orange;
		}

		if (Type == BoxType.Good) {
			col = ApplicationData.Green;
		}

		if (Type == BoxType.Neutral) {
			col = ApplicationData.Blue;
		}

		if (Type == BoxType.Solid) {
			col = ApplicationData.Red;
		}
		Face.SetColor (col);
	}

	/// <summary>
	/// Makes the ball round by copying whichever dimension changed onto the other, with width
	/// winning if both changed. Example: previous 1 by 1, width set to 2, gives 2 by 2; previous 2
	/// by 2, height set to 3, gives 3 by 3.
	/// </summary>
	void CalcRadius() {
		if (PrevWidth != Width) {
			PrevWidth = Width;
			PrevHeight = Width;
			Height = Width;
		} else if (PrevHeight != Height) {
			PrevWidth = Height;
			PrevHeight = Height;
			Width = Height;
		}
	}

	public override bool Init () {
		bool changed = false;
		if (BorderGO == null) {
			BodyGO = transform.Find ("Body").gameObject;
			BackgroundGO = BodyGO.transform.Find ("Background").gameObject;
			FaceGO = transform.Find ("Face").gameObject;
			BorderGO = BodyGO.transform.Find ("Border").gameObject;
			Border2GO = BodyGO.transform.Find ("Border2").gameObject;
			Border3GO = BodyGO.transform.Find ("Border3").gameObject;
			Spokes = BodyGO.transform.Find ("Spokes").gameObject;
			SpriteRenderer = BackgroundGO.GetComponent<SpriteRenderer> ();
			RigidBody2D = transform.Find ("Body").GetComponent<Rigidbody2D> ();
			Face = FaceGO.GetComponent <Face> ();
		}

		// Starts from the current fill, so a kind other than the four listed keeps its fill and
		// its Border, Border2 and Spokes colours.
		Color col = SpriteRenderer.color;
		if (Type == BoxType.Bad) {
			col = ApplicationData.Orange;
			BorderGO.GetComponent<SpriteRenderer> ().color = new Color (200f / 255f, 123f / 255f, 78f / 255f);
			Border2GO.GetComponent<SpriteRenderer> ().color = new Color (139f / 255f, 81f / 255f, 52f / 255f);
			Spokes.GetComponent<SpriteRenderer> ().color = new Color(139f / 255f, 81f / 255f, 52f / 255f);
		}
		if (Type == BoxType.Neutral) {
			col = ApplicationData.Blue;
			BorderGO.GetComponent<SpriteRenderer> ().color = new Color (72f / 255f, 153f / 255f, 178f / 255f);
			Border2GO.GetComponent<SpriteRenderer> ().color = new Color (49f / 255f, 103f / 255f, 124f / 255f);
			Spokes.GetComponent<SpriteRenderer> ().color = new Color(49f / 255f, 103f / 255f, 124f / 255f);
		}
		if (Type == BoxType.Good) {
			col = ApplicationData.Green;
			Border2GO.GetComponent<SpriteRenderer> ().color = new Color(26f / 255f, 116f / 255f, 51f / 255f);
			BorderGO.GetComponent<SpriteRenderer> ().color = new Color(32f / 255f, 142f / 255f, 62f / 255f);
			Spokes.GetComponent<SpriteRenderer> ().color = new Color(26f / 255f, 116f / 255f, 51f / 255f);
		}
		if (Type == BoxType.Solid) {
			col = ApplicationData.Red;
			Border2GO.GetComponent<SpriteRenderer> ().color = new Color (130f / 255f, 57f / 255f, 58f / 255f);
			BorderGO.GetComponent<SpriteRenderer> ().color = new Color (184f / 255f, 83f / 255f, 85f / 255f);
			Spokes.GetComponent<SpriteRenderer> ().color = new Color(130f / 255f, 57f / 255f, 58f / 255f);
		}
		// The outer ring is the fill colour scaled to a tenth of the way up from black, so a
		// channel of 1.0 becomes 0.1.
		Border3GO.GetComponent <SpriteRenderer> ().color = Color.Lerp (Color.black, col, 0.1f);

		// This compares the new colour with the colour still on the renderer, so it has to run
		// before the renderer colour is overwritten below.
		if (col != SpriteRenderer.color) {
			changed = true;
		}

		SpriteRenderer.color = col;

		// A direction matching none of the eight unit axes and diagonals, such as zero or (2, 0),
		// keeps the current z angle.
		float rot = transform.rotation.eulerAngles.z;
		if (Direction == new Vector2 (-1f, 0f)) {
			rot = 270f;
		} else if (Direction == new Vector2 (1f, 0f)) {
			rot = 90f;
		} else if (Direction == new Vector2 (0f, 1f)) {
			rot = 180f;
		} else if (Direction == new Vector2 (0f, -1f)) {
			rot = 0f;
		} else if (Direction == new Vector2 (-1, -1)) {
			rot = 315f;
		} else if (Direction == new Vector2 (-1, 1)) {
			rot = 225f;
		} else if (Direction == new Vector2 (1, -1)) {
			rot = 45f;
		} else if (Direction == new Vector2 (1, 1)) {
			rot = 135f;
		}

		// Writing the rotation only when the angle differs keeps changed false on repeat calls
		// with the same direction.
		if (rot != transform.rotation.eulerAngles.z) {
			transform.rotation = Quaternion.Euler (new Vector3(0, 0, rot));
			changed = true;
		}

		CircleCollider2D collider = BodyGO.GetComponent<CircleCollider2D> ();
		if (collider != null) {
			// CalcRadius runs first so Width already equals Height when the radius is taken from
			// Width.
			CalcRadius ();
			collider.radius = (Width / 2) + 0.025f;
		}

		// Spokes and Border match Width, Border3 is 0.1 larger, and Background and Border2 are
		// inset by amounts set by size band: below 0.9, 0.15 and 0.1; above 3, 0.55 and 0.4;
		// otherwise 0.2 and 0.14. Example: width 2 gives Background 1.8 and Border2 1.86.
		if (Width < 0.9f) {
			BackgroundGO.transform.localScale = new Vector3 (Width - 0.15f, Height - 0.15f, 1f);
			Spokes.transform.localScale = new Vector3 (Width, Height, 1f);
			Border2GO.transform.localScale = new Vector3 (Width - 0.1f, Height - 0.1f, 1f);
			BorderGO.transform.localScale = new Vector3 (Width, Height, 1f);
			Border3GO.transform.localScale = new Vector3 (Width + 0.1f, Height + 0.1f, 1f);
		} else if (Width > 3f) {
			BackgroundGO.transform.localScale = new Vector3 (Width - 0.55f, Height - 0.55f, 1f);
			Spokes.transform.localScale = new Vector3 (Width, Height, 1f);
			Border2GO.transform.localScale = new Vector3 (Width - 0.4f, Height - 0.4f, 1f);
			BorderGO.transform.localScale = new Vector3 (Width, Height, 1f);
			Border3GO.transform.localScale = new Vector3 (Width + 0.1f, Height + 0.1f, 1f);
		} else {
			BackgroundGO.transform.localScale = new Vector3 (Width - 0.2f, Height - 0.2f, 1f);
			Spokes.transform.localScale = new Vector3 (Width, Height, 1f);
			Border2GO.transform.localScale = new Vector3 (Width - 0.14f, Height - 0.14f, 1f);
			BorderGO.transform.localScale = new Vector3 (Width, Height, 1f);
			Border3GO.transform.localScale = new Vector3 (Width + 0.1f, Height + 0.1f, 1f);
		}
		// Same kind-to-colour table as Start, black for unlisted kinds, so the face follows a Type
		// change made after Start.
		col = Color.black;
		if (Type == BoxType.Bad) {
			col = ApplicationData.Orange;
		}

		if (Type == BoxType.Good) {
			col = ApplicationData.Green;
		}

		if (Type == BoxType.Neutral) {
			col = ApplicationData.Blue;
		}

		if (Type == BoxType.Solid) {
			col = ApplicationData.Red;
		}
		Face.SetColor (col);
			
		// Uses the collider radius, so mass grows with area: width 1 gives radius 0.525 and mass
		// about 0.866. If the body has no CircleCollider2D, collider is null here and this line
		// throws.
		RigidBody2D.mass = Mathf.PI * (collider.radius * collider.radius);
		// Mirrors the rigidbody's mass into the Mass field.
		Mass = RigidBody2D.mass;

		return changed;
	}

	// Update is called once per frame
	public override void Update () {
		base.Update ();
		// Moves velocity 1% of the way to zero each frame, so the slowing depends on frame rate:
		// at 60 frames per second about 55% of the speed remains after one second (0.99^60 ≈
		// 0.547).
		RigidBody2D.velocity = Vector2.Lerp (RigidBody2D.velocity, Vector2.zero, 0.01f);
    }
}
