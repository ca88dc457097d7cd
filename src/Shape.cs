/*
 * Styles a box from its Type and Direction. It picks fill and border colours, rotates the box to
 * face Direction, sizes the collider and the layered sprites from Width, Height and BorderSize,
 * and sets mass from the width. Init returns true when the fill colour or the rotation changed.
 * Init can run before Start, so when BorderGO is still unset it looks up the child objects itself.
 */
using UnityEngine;

public class Shape : BoxBase
{
	private GameObject BorderGO;
	private GameObject Border2GO;
	private GameObject Border3GO;
	public float BorderSize = 1f;

	public void Start()
	{
        base.Start();

		BorderGO = transform.Find("Body").transform.Find("Border").gameObject;
		Border2GO = transform.Find("Body").transform.Find("Border2").gameObject;
		Border3GO = transform.Find("Body").transform.Find("Border3").gameObject;
	}
	
	public override bool Init()
	{
		bool changed = false;

        // All lookups are done here, including the inherited BodyGO, BackgroundGO, FaceGO,
        // SpriteRenderer, RigidBody2D and Face, because the lookups in Start may not have run yet.
        if (BorderGO == null)
        {
            BodyGO = transform.Find("Body").gameObject;
            BackgroundGO = BodyGO.transform.Find("Background").gameObject;
            FaceGO = transform.Find("Face").gameObject;

            BorderGO = BodyGO.transform.Find("Border").gameObject;
            Border2GO = BodyGO.transform.Find("Border2").gameObject;
            Border3GO = BodyGO.transform.Find("Border3").gameObject;

            SpriteRenderer = BackgroundGO.GetComponent<SpriteRenderer>();


            RigidBody2D = transform.Find("Body").GetComponent<Rigidbody2D>();
            Face = FaceGO.GetComponent<Face>();
        }
		
		// The current colour is kept as a fallback, so a Type outside the four listed cases keeps
		// its existing fill and border colours.
		Color color = SpriteRenderer.color;
		if(Type == BoxType.Bad)
		{
			color = ApplicationData.Orange;
			
			BorderGO.GetComponent<SpriteRenderer>().color = new Color32(200,123,78,255);
			Border2GO.GetComponent<SpriteRenderer>().color = new Color32(139,81,52,255);
		}
		
		else if(Type == BoxType.Neutral)
		{
			color = ApplicationData.Blue;
			
			BorderGO.GetComponent<SpriteRenderer>().color = new Color32(72,153,178,255);
			Border2GO.GetComponent<SpriteRenderer>().color = new Color32(49,103,124,255);
		}
		
		else if(Type == BoxType.Good)
		{
			color = ApplicationData.Green;
			
			Border2GO.GetComponent<SpriteRenderer>().color = new Color32(26,116,51,255);
			BorderGO.GetComponent<SpriteRenderer>().color = new Color32(32,142,62,255);
		}
		
		else if(Type == BoxType.Solid)
		{
			color = ApplicationData.Red;
			
			Border2GO.GetComponent<SpriteRenderer>().color = new Color32(130,57,58,255);
			BorderGO.GetComponent<SpriteRenderer>().color = new Color32(184,83,85,255);
		}

		// The outer rim is the fill scaled a tenth of the way up from black, so a white fill of
		// (1,1,1) gives (0.1,0.1,0.1).
		Border3GO.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.black,color,0.1f);
		
		// The colours are compared before assigning, so the return value reports only a real
		// change to the fill.
		if(color != SpriteRenderer.color)
		{
			changed = true;
		}
		
		SpriteRenderer.color = color;
		
		
		
		// Starts from the current angle, so a Direction outside the eight listed keeps its
		// rotation; for example, (1,-1) maps to 45 degrees.
		float angle = transform.rotation.eulerAngles.z;
		
		if(Direction == new Vector2(-1,0))
		{
			angle = 270f;
		}
		
		else if(Direction == new Vector2(1,0))
		{
			angle = 90f;
		}
		
		else if(Direction == new Vector2(0,1))
		{
			angle = 180f;
		}
		
		else if(Direction == new Vector2(0,-1))
		{
			angle = 0f;
		}
		
		else if(Direction == new Vector2(-1,-1))
		{
			angle = 315f;
		}
		
		else if(Direction == new Vector2(-1,1))
		{
			angle = 225f;
		}
		
		else if(Direction == new Vector2(1,-1))
		{
			angle = 45f;
		}
		
		else if(Direction == new Vector2(1,1))
		{
			angle = 135f;
		}
		
		if(angle != transform.rotation.eulerAngles.z)
		{
			transform.rotation = Quaternion.Euler(new Vector3(0,0,angle));
			changed = true;
		}
		
		BoxCollider2D collider = BodyGO.GetComponent<BoxCollider2D>();
		
		if(collider != null)
		{
			collider.size = new Vector2(Width + 0.006f,Height + 0.006f);
		}
		
		// Layers grow outward in BorderSize steps: with Width 1 and BorderSize 1, the background
		// is 0.95, Border2 1.05, Border 1.15 and Border3 1.25.
		BackgroundGO.transform.localScale = new Vector3(Width - 0.05f*BorderSize,Height - 0.05f * BorderSize, 1f);
		Border2GO.transform.localScale = new Vector3(Width + 0.05f * BorderSize,Height + 0.05f * BorderSize, 1f);
		BorderGO.transform.localScale = new Vector3(Width + 0.15f * BorderSize,Height + 0.15f * BorderSize,1f);
		Border3GO.transform.localScale = new Vector3(Width + 0.25f * BorderSize,Height + 0.25f * BorderSize,1f);
		
		// The face stays black for any Type that is not matched below.
		Color faceColor = Color.black;
		
		if(Type == BoxType.Bad)
		{
			faceColor = ApplicationData.Orange;
		}

		if(Type == BoxType.Good)
		{
			faceColor = ApplicationData.Green;
		}
		
		if(Type == BoxType.Neutral)
		{
			faceColor = ApplicationData.Blue;
		}
		
		if(Type == BoxType.Solid)
		{
			faceColor = ApplicationData.Red;
		}
		
		Face.SetColor(faceColor);
		
		// Mass is the area of a circle with diameter Width and ignores Height, so a Width of 2
		// gives PI, about 3.14.
		RigidBody2D.mass = Mathf.PI * ((Width/2) * (Width/2));
		Mass = RigidBody2D.mass;
		
		return changed;
	}
}
