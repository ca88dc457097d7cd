/*
 * Animates a box's face. It plays an emotion clip on the parent's Animator according to the parent
 * box's type, tints the eyelids and pupils, and moves the pupils each LateUpdate toward what the
 * face is looking at. Init caches the Game and MainMenu components from the object named "Game",
 * the parent's facing Direction, and the eye children; SetColor runs Init lazily if it is called
 * before Start. LateUpdate uses Game when it exists and Menu otherwise, and Scared and Worried
 * faces skip it. It looks at the touched object first, then tracks the fastest box, or the second
 * fastest when this box is fastest, and eases the pupils 17% per frame toward the chosen offset.
 */
using System.Collections.Generic;
using UnityEngine;

public class Face : MonoBehaviour 
{
    /// <summary>
    /// Copied from the parent BoxBase in Init, defaulting to (0, -1). LateUpdate turns tracked look
    /// directions by it.
    /// </summary>
    Vector2 Direction;
    public EmotionType EmotionType;


    Dictionary<string, Sprite> FaceSprites;

    GameObject LeftPupil = null;
    GameObject RightPupil = null;

    GameObject LeftLid = null;
    GameObject RightLid = null;

    GameObject LeftLid2 = null;
    GameObject RightLid2 = null;

    GameObject LeftEye = null;
    GameObject RightEye = null;

    GameObject Target = null;

    Game Game = null;
    MainMenu Menu = null;
    /// <summary>
    /// Target pupil offsets. Both eyes always receive the same value.
    /// </summary>
    Vector2 PupilPositionLeft;
    Vector2 PupilPositionRight;
    /// <summary>
    /// Last applied local pupil positions, used as the Lerp start on the next frame.
    /// </summary>
    Vector2 PrevPupilPosLeft;
    Vector2 PrevPupilPosRight;

    /// <summary>
    /// Runs down only while a Target is held. Tracking can drop the Target only once this reaches
    /// zero.
    /// </summary>
    float TargetTrackTimer = 1.0f;
    

	void Start () 
    {
        Init();
	}
    

    /// <summary>
    /// Can run twice, from SetColor and then Start. Each run rebuilds the dictionary, but two
    /// sprites with the same name in the folder would make Add throw.
    /// </summary>
    void Init () 
    {
        Game = GameObject.Find("Game").GetComponent<Game>();
        Menu = GameObject.Find("Game").GetComponent<MainMenu>();

        // Requires a parent transform. Without a BoxBase on it, the face is treated as looking
        // down.
        if (transform.parent.GetComponent<BoxBase>() != null)
        {
            Direction = transform.parent.GetComponent<BoxBase>().Direction;
        }
        else
        {
            Direction = new Vector2(0, -1);
        }

        Sprite[] Faces = Resources.LoadAll<Sprite>("sprites/Faces");
        FaceSprites = new Dictionary<string, Sprite>();

        for (int i = 0; i < Faces.Length; i++)
        {
            FaceSprites.Add(Faces[i].name, Faces[i]);
        }

        LeftEye = transform.Find("LeftEye").gameObject;
        RightEye = transform.Find("RightEye").gameObject;

        LeftLid = LeftEye.transform.Find("Eyelid").gameObject;
        RightLid = RightEye.transform.Find("Eyelid").gameObject;

        LeftLid2 = LeftEye.transform.Find("Eyelid2").gameObject;
        RightLid2 = RightEye.transform.Find("Eyelid2").gameObject;


        LeftPupil = LeftEye.transform.Find("Pupil").gameObject;
        RightPupil = RightEye.transform.Find("Pupil").gameObject;
    }

    public void SetEmotion(EmotionType emotion, bool force)
    {
        // force replays the clip even when the emotion is unchanged.
        if (emotion != EmotionType || force)
        {
            // A parent without BoxBase falls back to Neutral and so to the Blue clips.
            BoxType Type = BoxType.Neutral;
            if (transform.parent.GetComponent<BoxBase>() != null)
            {
                Type = transform.parent.GetComponent<BoxBase>().Type;
            }
            
            // Good and Neutral boxes have clips for Worried, Scared, Happy and SuperHappy. Bad and
            // Solid boxes have clips for Worried, Scared, Angry and SuperAngry. Any other pairing
            // plays nothing.
            if (Type == BoxType.Good)
            {
                switch (emotion)
                {
                      case EmotionType.Worried:
                          transform.parent.GetComponent<Animator>().Play("GreenWorried");
                          break;
                      case EmotionType.Scared:
                          transform.parent.GetComponent<Animator>().Play("GreenScared");
                          break;
                      case EmotionType.Happy:
                          transform.parent.GetComponent<Animator>().Play("GreenSmile");
                          break;
                      case EmotionType.SuperHappy:
                          transform.parent.GetComponent<Animator>().Play("GreenHappy");
                          break;
                }
            }
            else if (Type == BoxType.Neutral)
            {
                switch (emotion)
                {
                    case EmotionType.Worried:
                        transform.parent.GetComponent<Animator>().Play("BlueWorried");
                        break;
                    case EmotionType.Scared:
                        transform.parent.GetComponent<Animator>().Play("BlueScared");
                        break;
                    case EmotionType.Happy:
                        transform.parent.GetComponent<Animator>().Play("BlueSmile");
                        break;
                    case EmotionType.SuperHappy:
                        transform.parent.GetComponent<Animator>().Play("BlueHappy");
                        break;
                }
            }
            else if (Type == BoxType.Bad)
            {
                switch (emotion)
                {
                    case EmotionType.Worried:
                        transform.parent.GetComponent<Animator>().Play("RedWorried");
                        break;
                    case EmotionType.Scared:
                        transform.parent.GetComponent<Animator>().Play("RedScared");
                        break;
                    case EmotionType.Angry:
                        transform.parent.GetComponent<Animator>().Play("RedAngry");
                        break;
                    case EmotionType.SuperAngry:
                        transform.parent.GetComponent<Animator>().Play("RedFurious");
                        break;
                }
            }
            else if (Type == BoxType.Solid)
            {
                switch (emotion)
                {
                    case EmotionType.Worried:
                        transform.parent.GetComponent<Animator>().Play("OrangeWorried");
                        break;
                    case EmotionType.Scared:
                        transform.parent.GetComponent<Animator>().Play("OrangeScared");
                        break;
                    case EmotionType.Angry:
                        transform.parent.GetComponent<Animator>().Play("OrangeAngry");
                        break;
                    case EmotionType.SuperAngry:
                        transform.parent.GetComponent<Animator>().Play("OrangeFurious");
                        break;
                }
            }

            // Stored even when no clip played, so a repeat of the same emotion is skipped unless
            // forced.
            EmotionType = emotion;
        }
    }


    public void SetColor(Color color)
    {
        // A null lid means Init has not run yet, for example when SetColor is called before Start.
        if (LeftLid == null)
        {
            Init();
        }
        LeftLid.GetComponent<SpriteRenderer>().color = color;
        RightLid.GetComponent<SpriteRenderer>().color = color;

        LeftLid2.GetComponent<SpriteRenderer>().color = color;
        RightLid2.GetComponent<SpriteRenderer>().color = color;

        LeftPupil.GetComponent<SpriteRenderer>().color = color;
        RightPupil.GetComponent<SpriteRenderer>().color = color;
    }


    void LateUpdate()
    {
        // While Scared or Worried the pupils freeze at their last position, and offsets set by
        // SetPupilPosition wait until the emotion changes.
        if (EmotionType != EmotionType.Scared && EmotionType != EmotionType.Worried)
        {
            if (Game != null)
            {
                // A touched object overrides tracking. The offset is the unit world direction
                // times 0.15, with no Direction turn. For example, a touch directly to the right
                // gives (0.15, 0). The z of 1 is dropped when the value is stored as a Vector2.
                if (Game.Touched != null)
                {

                    Vector2 LookDirection = Game.Touched.transform.position - transform.position;
                    LookDirection.Normalize();
                    PupilPositionLeft = new Vector3(LookDirection.x * 0.15f, LookDirection.y * 0.15f, 1);
                    PupilPositionRight = new Vector3(LookDirection.x * 0.15f, LookDirection.y * 0.15f, 1);
                }
                else
                {
                    // A Target is kept as long as any fastest box exists, even if a different box
                    // becomes fastest. It is released only when there is no fastest box and the
                    // timer has run out.
                    if (Game.FastestBox == null && Target != null && TargetTrackTimer <= 0)
                    {
                        Target = null;
                    }
                    else if (Target != null)
                    {
                        TargetTrackTimer -= Time.deltaTime;
                        Vector3 TargetPosition = Vector3.zero;
                        if (Target != null)
                        {
                            // Looking at its own box centers the pupils. Any other target must
                            // have a child named Body.
                            if (Target == transform.parent.gameObject)
                            {
                                TargetPosition = Vector3.zero;
                            }
                            else
                            {
                                TargetPosition = Target.transform.Find("Body").transform.position;
                            }
                        }

                        // A zero position stands for no direction and centers the pupils. A target
                        // whose Body sits exactly at the world origin is handled the same way.
                        if (TargetPosition != Vector3.zero)
                        {
                            Vector2 LookDirection = TargetPosition - transform.position;
                            LookDirection.Normalize();

                            // Exact comparisons mean only axis-aligned facings turn. (-1, 0) turns
                            // the direction a quarter turn counterclockwise, (1, 0) turns it
                            // clockwise, (0, 1) turns it half a turn, and (0, -1) leaves it
                            // unchanged. Example: facing (1, 0) with the target straight up, (0,
                            // 1) becomes (1, 0).
                            if (this.Direction.x == -1)
                            {
                                LookDirection = new Vector2(-LookDirection.y, LookDirection.x);
                            }
                            if (this.Direction.x == 1)
                            {
                                LookDirection = new Vector2(LookDirection.y, -LookDirection.x);
                            }
                            if (this.Direction.y == 1)
                            {
                                LookDirection = new Vector2(-LookDirection.x, -LookDirection.y);
                            }

                            PupilPositionLeft = new Vector3(LookDirection.x * 0.15f, LookDirection.y * 0.15f, 1);
                            PupilPositionRight = new Vector3(LookDirection.x * 0.15f, LookDirection.y * 0.15f, 1);
                        }
                        else
                        {
                            PupilPositionLeft = TargetPosition;
                            PupilPositionRight = TargetPosition;
                        }
                    }
                    else if (Game.FastestBox != null)
                    {
                        // When this box is the fastest, it watches the second fastest instead. If
                        // there is none, no Target is set and the pupils keep their previous
                        // offset.
                        if (Game.FastestBox == transform.parent.gameObject)
                        {
                            if (Game.SecondFastestBox != null)
                            {
                                Target = Game.SecondFastestBox;
                                TargetTrackTimer = 1.0f;
                            }
                        }
                        else
                        {
                            Target = Game.FastestBox;
                            TargetTrackTimer = 1.0f;
                        }
                    }
                    else
                    {
                        // With nothing to look at, the pupils drift back to center.
                        PupilPositionLeft = Vector2.zero;
                        PupilPositionRight = Vector2.zero;
                    }
                }
            }
            else if (Menu != null)
            {
                // Mirrors the Game branch against MainMenu's Touched, FastestBox and
                // SecondFastestBox. It is reached only when there is no Game component.
                if (Menu.Touched != null)
                {

                    Vector2 LookDirection = Menu.Touched.transform.position - transform.position;
                    LookDirection.Normalize();
                    PupilPositionLeft = new Vector3(LookDirection.x * 0.15f, LookDirection.y * 0.15f, 1);
                    PupilPositionRight = new Vector3(LookDirection.x * 0.15f, LookDirection.y * 0.15f, 1);
                }
                else
                {
                    if (Menu.FastestBox == null && Target != null && TargetTrackTimer <= 0)
                    {
                        Target = null;
                    }
                    else if (Target != null)
                    {
                        TargetTrackTimer -= Time.deltaTime;
                        Vector3 TargetPosition = Vector3.zero;
                        if (Target != null)
                        {
                            if (Target == transform.parent.gameObject)
                            {
                                TargetPosition = Vector3.zero;
                            }
                            else
                            {
                                TargetPosition = Target.transform.Find("Body").transform.position;
                            }
                        }

                        if (TargetPosition != Vector3.zero)
                        {
                            Vector2 LookDirection = TargetPosition - transform.position;
                            LookDirection.Normalize();

                            // The same turns as in the Game branch above.
                            if (this.Direction.x == -1)
                            {
                                LookDirection = new Vector2(-LookDirection.y, LookDirection.x);
                            }
                            if (this.Direction.x == 1)
                            {
                                LookDirection = new Vector2(LookDirection.y, -LookDirection.x);
                            }
                            if (this.Direction.y == 1)
                            {
                                LookDirection = new Vector2(-LookDirection.x, -LookDirection.y);
                            }

                            PupilPositionLeft = new Vector3(LookDirection.x * 0.15f, LookDirection.y * 0.15f, 1);
                            PupilPositionRight = new Vector3(LookDirection.x * 0.15f, LookDirection.y * 0.15f, 1);
                        }
                        else
                        {
                            PupilPositionLeft = TargetPosition;
                            PupilPositionRight = TargetPosition;
                        }
                    }
                    else if (Menu.FastestBox != null)
                    {
                        if (Menu.FastestBox == transform.parent.gameObject)
                        {
                            if (Menu.SecondFastestBox != null)
                            {
                                Target = Menu.SecondFastestBox;
                                TargetTrackTimer = 1.0f;
                            }
                        }
                        else
                        {
                            Target = Menu.FastestBox;
                            TargetTrackTimer = 1.0f;
                        }
                    }
                    else
                    {
                        PupilPositionLeft = Vector2.zero;
                        PupilPositionRight = Vector2.zero;
                    }
                }
            }
            
            // Easing from the last applied position. A move from 0 toward 0.15 gives 0.0255 after
            // one frame and about 0.0467 after two, with a rate that depends on the frame rate.
            // Assigning a Vector2 sets the local z to 0.
            LeftEye.transform.Find("Pupil").transform.localPosition = Vector2.Lerp(PrevPupilPosLeft, PupilPositionLeft, 0.17f);
            RightEye.transform.Find("Pupil").transform.localPosition = Vector2.Lerp(PrevPupilPosRight, PupilPositionRight, 0.17f);

            // Saved so the next frame continues from where this one ended, overriding any other
            // change to the pupil.
            PrevPupilPosLeft = LeftEye.transform.Find("Pupil").transform.localPosition;
            PrevPupilPosRight = RightEye.transform.Find("Pupil").transform.localPosition;
        }
    }

    /// <summary>
    /// Sets the offset directly. Vector3.zero centers the pupils; any other world position gives a
    /// 0.15 offset toward it without the Direction turn. The value only takes effect through
    /// LateUpdate's easing, and a touched object or tracked target there replaces it.
    /// </summary>
    public void SetPupilPosition(Vector3 position)
    {
        if (position == Vector3.zero)
        {
            PupilPositionLeft = Vector3.zero;
            PupilPositionRight = Vector3.zero;
        }
        else
        {
            Vector2 LookDirection = position - this.transform.position;
            LookDirection.Normalize();
            PupilPositionLeft = new Vector3(LookDirection.x * 0.15f, LookDirection.y * 0.15f, 1);
            PupilPositionRight = new Vector3(LookDirection.x * 0.15f, LookDirection.y * 0.15f, 1);
        }
        
    }
}
