/*
 * Sets up the look and physics of a game box from its Type, Direction, Width and Height. Start
 * runs the base setup, caches the border objects and picks an angry or happy face. Init can run
 * before Start because it finds its parts itself when they are missing. It then colours, rotates
 * and sizes the box and returns whether the colour or rotation changed.
 */
using UnityEngine;

public class Box : BoxBase {

    private GameObject BorderGO;
    private GameObject Border2GO;
    private GameObject Border3GO;

	// Use this for initialization
	public void Start () {
        base.Start();
        // These lookups repeat those in Init, so Start works whether or not Init ran first.
        BorderGO = transform.Find("Body").transform.Find("Border").gameObject;
        Border2GO = transform.Find("Body").transform.Find("Border2").gameObject;
        Border3GO = transform.Find("Body").transform.Find("Border3").gameObject;
        // Bad and Solid boxes look angry, all others happy.
        if(this.Type == BoxType.Bad || Type == BoxType.Solid)
        {
            Face.SetEmotion(EmotionType.Angry, false);
        }else
        {
            Face.SetEmotion(EmotionType.Happy, false);
        }

	}

    public override bool Init()
    {
        bool changesMade = false;
        // BorderGO marks that the parts are already cached, so repeated calls skip the lookups.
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
        // An unmatched Type keeps the current background colour.
        Color color = SpriteRenderer.color;
        if (this.Type == BoxType.Bad)
        {
            color = ApplicationData.Orange;
        }
        else
        if (Type == BoxType.Neutral)
        {
            color = ApplicationData.Blue;
        }
        else
        if (Type == BoxType.Good)
        {
            color = ApplicationData.Green;
        }
        else
        if(Type == BoxType.Solid)
        {
            color = ApplicationData.Red;
        }
        if (Type == BoxType.Bad)
        {
            BorderGO.GetComponent<SpriteRenderer>().color = new Color(200f / 255f, 123f / 255f, 78f / 255f);
            Border2GO.GetComponent<SpriteRenderer>().color = new Color(139f / 255f, 81f / 255f, 52f / 255f);
        }
        else
        if (Type == BoxType.Neutral)
        {
            BorderGO.GetComponent<SpriteRenderer>().color = new Color(72f / 255f, 153f / 255f, 178f / 255f);
            Border2GO.GetComponent<SpriteRenderer>().color = new Color(49f / 255f, 103f / 255f, 124f / 255f);
        }
        else
        if (Type == BoxType.Good)
        {
            Border2GO.GetComponent<SpriteRenderer>().color = new Color(26f / 255f, 116f / 255f, 51f / 255f);
            BorderGO.GetComponent<SpriteRenderer>().color = new Color(32f / 255f, 142f / 255f, 62f / 255f);
        }
        else
        if(Type == BoxType.Solid)
        {
            Border2GO.GetComponent<SpriteRenderer>().color = new Color(130f / 255f, 57f / 255f, 58f / 255f);
            BorderGO.GetComponent<SpriteRenderer>().color = new Color(184f / 255f, 83f / 255f, 85f / 255f);
        }
        // Border3 gets a dark tint, 10% of the way from black to the main colour.
        Border3GO.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.black, color, 0.1f);
        // Only colour and rotation changes count toward the return value; size, mass and face
        // changes do not.
        if (color != SpriteRenderer.color)
        {
            changesMade = true;
        }
        SpriteRenderer.color = color;
        // Direction maps to a z rotation in 45° steps: (0,-1) is 0, (1,-1) 45, (1,0) 90, (1,1)
        // 135, (0,1) 180, (-1,1) 225, (-1,0) 270 and (-1,-1) 315. Any other direction leaves the
        // rotation alone.
        if (this.Direction == new Vector2(-1, 0))
        {
            // An exact float comparison against eulerAngles.z decides whether the rotation counts
            // as a change.
            if (270 != transform.rotation.eulerAngles.z)
            {
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, 270));
                changesMade = true;
            }
        }
        else
        if (this.Direction == new Vector2(1, 0))
        {
            if (90 != transform.rotation.eulerAngles.z)
            {
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                changesMade = true;
            }
        }
        else
        if (this.Direction == new Vector2(0, 1))
        {
            if (180 != transform.rotation.eulerAngles.z)
            {
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
                changesMade = true;
            }
        }
        else
        if (this.Direction == new Vector2(0, -1))
        {
            if (0 != transform.rotation.eulerAngles.z)
            {
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                changesMade = true;
            }
        }
        else
        if (this.Direction == new Vector2(-1, -1))
        {
            if (315 != transform.rotation.eulerAngles.z)
            {
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, 315));
                changesMade = true;
            }
        }
        else
        if (this.Direction == new Vector2(-1, 1))
        {
            if (225 != transform.rotation.eulerAngles.z)
            {
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, 225));
                changesMade = true;
            }
        }
        else
        if (this.Direction == new Vector2(1, -1))
        {
            if (45 != transform.rotation.eulerAngles.z)
            {
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, 45));
                changesMade = true;
            }
        }
        else
        if (this.Direction == new Vector2(1, 1))
        {
            if (135 != transform.rotation.eulerAngles.z)
            {
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, 135));
                changesMade = true;
            }
        }
        // The collider is optional; when present it is made 0.05 wider and taller than the box.
        BoxCollider2D collider = BodyGO.GetComponent<BoxCollider2D>();
        if (collider != null)
        {
            collider.size = new Vector2(Width + 0.05f, Height + 0.05f);
        }
        // The layers nest by size: background 0.2 smaller, Border2 0.1 smaller, Border at full
        // size and Border3 0.1 larger. For example, Width 2 and Height 1 give a 1.8 by 0.8
        // background and a 2.1 by 1.1 outer border.
        BackgroundGO.transform.localScale = new Vector3(Width - 0.2f, Height - 0.2f, 1);
        Border2GO.transform.localScale = new Vector3(Width - 0.1f, Height - 0.1f, 1);
        BorderGO.transform.localScale = new Vector3(Width, Height, 1);
        Border3GO.transform.localScale = new Vector3(Width + 0.1f, Height + 0.1f, 1);
        // Face colour follows Type the same way as the background and stays black for any other
        // type.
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
        // Mass equals area, so a 2 by 1 box weighs 2; the value is copied into Mass.
        RigidBody2D.mass = Width * Height;
        this.Mass = RigidBody2D.mass;
        float minSize = Mathf.Min(Width, Height);

        // The face scales to half the smaller side, e.g. 0.5 for a 2 by 1 box.
        FaceGO.transform.localScale = new Vector3(minSize / 2f, minSize / 2f, 1);
        return changesMade;
    }
}
