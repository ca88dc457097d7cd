/*
 * Drives one physics box in a Unity puzzle scene: it pushes itself in a fixed direction, reacts to
 * taps, shows a face whose emotion follows its motion and touch state, and removes itself when
 * tapped or when it leaves the play area. Start caches child objects and the scene's Game or
 * MainMenu component, builds the audio sources and calls Init, which sets colour, rotation and
 * size from the public Type, Direction, Width and Height fields. Each frame, Update either plays
 * the shrink-and-poof removal or handles input, then calls SetFace. Removal reports the box to
 * whichever of Game or Menu was found, then destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoxBase : MonoBehaviour
{
	//audio sources
    private AudioSource[] AudioSources;

    /// <summary>
    /// Nothing in this class sets BadRemoved or GoodRemoved to true; SetFace counts their timers
    /// down and clears each flag when its timer reaches zero.
    /// </summary>
    public bool BadRemoved;
    public bool GoodRemoved;
    public float GoodRemovedTimer;
    public float BadRemovedTimer;

    /// <summary>
    /// Emotion the face should move to; SetFace applies it only after FaceChangeTimer runs out,
    /// unless a touch sets the timer to zero.
    /// </summary>
    private EmotionType DesiredEmotion;
    /// <summary>
    /// Set to 2 seconds whenever the box moves faster than 2.5; while it is above zero, Bad and
    /// Solid boxes do not switch to SuperAngry after a bad removal.
    /// </summary>
    protected float FallTimer;

    protected float FaceChangeTimer = 0.1f;
    protected float Blink = 0.1f;
    protected bool Blinking = false;

    public Sprite[] Faces;

    public Vector2 Direction = Vector2.zero;
    public float Force = 5f;
    public float Width = 1f;
    public float Height = 1f;

    //out of bounds object
    private OutOfBounds OutOfBounds;
    
    protected SpriteRenderer SpriteRenderer;
    protected GameObject FaceGO;
    protected Face Face;
    protected GameObject BackgroundGO;
    protected GameObject BodyGO;
    public Rigidbody2D RigidBody2D;
    /// <summary>
    /// Start looks both of these up on the same "Game" object; SetFace, Update and Remove use Game
    /// when present and fall back to Menu only when Game is null.
    /// </summary>
    private Game Game;
    private MainMenu Menu;

    /// <summary>
    /// True when the speed is 0.06 or less, refreshed every physics step in FixedUpdate.
    /// </summary>
    public bool Resting;

    public BoxType Type;

    private GameObject Pressed;

    private GameObject Poof1;
    private GameObject Poof2;

    /// <summary>
    /// Removal runs in two phases: BeingRemoved while the body shrinks, then IsRemoved once it is
    /// almost gone; Update tests BeingRemoved first.
    /// </summary>
    private bool IsRemoved;

    private bool BeingRemoved;

    /// <summary>
    /// Set only once, so the fall sound plays at most once per box.
    /// </summary>
    private bool SoundPlaying;

    public float Mass;
    public float Magnitude;

    public void Start()
    {
        // Overrides any value set on the component, so every box pushes with the same strength.
        Force = 19f;

        //cache
        Faces = Resources.LoadAll<Sprite>("Sprites/Face");
        BodyGO = this.transform.Find("Body").gameObject;
        FaceGO = this.transform.Find("Face").gameObject;
        Face = FaceGO.GetComponent<Face>();

        Poof1 = this.transform.Find("Poof1").gameObject;
        Poof2 = this.transform.Find("Poof2").gameObject;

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

        // The integer overload of Random.Range is used, so each poof gets a whole-degree tilt from
        // 0 to 89.
        Poof1.transform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 90));
        Poof2.transform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 90));

        // Poofs stay hidden with their animations frozen at speed 0 until ActivatePoof starts
        // them.
        Poof1.SetActive(false);

        if (Poof1.GetComponent<Animator>() != null)
        {
            Poof1.GetComponent<Animator>().speed = 0f;
        }

        Poof2.SetActive(false);

        if (Poof2.GetComponent<Animator>() != null)
        {
            Poof2.GetComponent<Animator>().speed = 0f;
        }

        BackgroundGO = BodyGO.transform.Find("Background").gameObject;
        OutOfBounds = BodyGO.GetComponent<OutOfBounds>();
        // Both lookups need an object named "Game" in the scene; Find returns null without it and
        // the following GetComponent calls would throw.
        Game = GameObject.Find("Game").GetComponent<Game>();
        Menu = GameObject.Find("Game").GetComponent<MainMenu>();
        SpriteRenderer = BackgroundGO.GetComponent<SpriteRenderer>();
        RigidBody2D = BodyGO.GetComponent<Rigidbody2D>();

        // Audio must be set up before anything calls the Play methods, since they index
        // AudioSources directly.
        InitializeAudioSources();
        Init();
    }

    protected void InitializeAudioSources()
    {
        AudioSources = new AudioSource[5];

        AudioSource audioSource = this.gameObject.AddComponent<AudioSource>();
        audioSource.clip = ApplicationData.AudioClips[9];
        audioSource.playOnAwake = false;
        audioSource.volume = 0.5f;
        AudioSources[0] = audioSource;

        audioSource = this.gameObject.AddComponent<AudioSource>();
        audioSource.clip = ApplicationData.AudioClips[1];
        audioSource.playOnAwake = false;
        audioSource.volume = 0.5f;
        AudioSources[1] = audioSource;

        audioSource = this.gameObject.AddComponent<AudioSource>();
        audioSource.clip = ApplicationData.AudioClips[2];
        audioSource.playOnAwake = false;
        audioSource.volume = 0.5f;
        AudioSources[2] = audioSource;

        audioSource = this.gameObject.AddComponent<AudioSource>();
        audioSource.clip = ApplicationData.AudioClips[3];
        audioSource.playOnAwake = false;
        audioSource.volume = 0.5f;
        AudioSources[3] = audioSource;

        audioSource = this.gameObject.AddComponent<AudioSource>();
        audioSource.clip = ApplicationData.AudioClips[4];
        audioSource.playOnAwake = false;
        audioSource.volume = 0.5f;
        AudioSources[4] = audioSource;
    }

    public void PlayFailPressSound()
    {
        // Uses the same source as PlayHitSound, so a fail press and a hit sound cut each other
        // off.
        AudioSources[0].volume = ApplicationData.SoundValue;
        AudioSources[0].Play();
    }

    public void PlayHitSound(float force)
    {
        // Volume grows with the impact force and is capped at 1; for example a SoundValue of 1 and
        // a force of 0.1 give 0.5, and any force of 0.2 or more at that setting gives full volume.
        force = ApplicationData.SoundValue * force * 5f;
        force = Mathf.Clamp(force, 0, 1f);
        AudioSources[0].volume = force;
        AudioSources[0].Play();
    }

    public void PlayFallSound()
    {
        // The integer Random.Range excludes its upper bound, so choice is 1 to 4 and never the
        // press clip in slot 0.
        int choice = Random.Range(1, 5);
        AudioSources[choice].volume = ApplicationData.SoundValue;
        AudioSources[choice].pitch = Random.Range(0.74f, 1.12f);
        AudioSources[choice].Play();
    }

    /// <summary>
    /// Applies colour, rotation and background size from Type, Direction, Width and Height, and
    /// returns true only when the colour or the rotation actually changed. The first block re-finds
    /// the child objects if Start has not run yet, so callers can invoke Init before Start.
    /// </summary>
    public virtual bool Init()
    {
        bool changed = false;

        if (SpriteRenderer == null)
        {
            BodyGO = this.transform.Find("Body").gameObject;
            FaceGO = this.transform.Find("Face").gameObject;
            BackgroundGO = BodyGO.transform.Find("Background").gameObject;
            SpriteRenderer = BackgroundGO.GetComponent<SpriteRenderer>();
            RigidBody2D = BodyGO.GetComponent<Rigidbody2D>();
            Face = FaceGO.GetComponent<Face>();
        }

        //assign colors
        Color color = SpriteRenderer.color;
        // A Type outside these four cases keeps the background's current colour.
        if (Type == BoxType.Bad)
        {
            color = ApplicationData.Orange;
        }
        else if (Type == BoxType.Neutral)
        {
            color = ApplicationData.Blue;
        }
        else if (Type == BoxType.Good)
        {
            color = ApplicationData.Green;
        }
        else if (Type == BoxType.Solid)
        {
            color = ApplicationData.Red;
        }

        if (color != SpriteRenderer.color)
        {
            changed = true;
        }

        SpriteRenderer.color = color;

        //assign directions
        float angle;

        // Starting from the current angle means a Direction that matches none of the eight unit
        // cases below leaves the rotation as it is.
        angle = this.transform.rotation.eulerAngles.z;

        // The angle turns the sprite so that angle 0 faces down: (0,-1) gives 0, (1,0) gives 90,
        // (0,1) gives 180, (-1,0) gives 270, and each diagonal sits halfway between, such as
        // (1,-1) at 45.
        if (Direction == new Vector2(-1, 0))
        {
            angle = 270;
        }
        else if (Direction == new Vector2(1, 0))
        {
            angle = 90;
        }
        else if (Direction == new Vector2(0, 1))
        {
            angle = 180;
        }
        else if (Direction == new Vector2(0, -1))
        {
            angle = 0;
        }
        else if (Direction == new Vector2(-1, -1))
        {
            angle = 315;
        }
        else if (Direction == new Vector2(-1, 1))
        {
            angle = 225;
        }
        else if (Direction == new Vector2(1, -1))
        {
            angle = 45;
        }
        else if (Direction == new Vector2(1, 1))
        {
            angle = 135;
        }

        if (angle != this.transform.rotation.eulerAngles.z)
        {
            this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
            changed = true;
        }

        // The background is drawn 0.1 smaller than the box in each axis; a 1 by 1 box gets a 0.9
        // by 0.9 background.
        BackgroundGO.transform.localScale = new Vector3(Width - .1f, Height - .1f, 1f);

        //assign text color
        Color textColor = Color.black;
        if (Type == BoxType.Bad)
        {
            textColor = ApplicationData.Orange;
        }

        if (Type == BoxType.Good)
        {
            textColor = ApplicationData.Green;
        }

        if (Type == BoxType.Neutral)
        {
            textColor = ApplicationData.Blue;
        }

        if (Type == BoxType.Solid)
        {
            textColor = ApplicationData.Red;
        }

        Face.SetColor(textColor);

        return changed;
    }

    public void FixedUpdate()
    {
        if (!BeingRemoved && !IsRemoved)
        {
            // Multiplying by mass makes the push give the same acceleration, Force units per
            // second squared, to light and heavy boxes. Diagonal directions have length √2, so
            // those boxes accelerate about 1.41 times faster. The push stops as soon as removal
            // begins.
            RigidBody2D.AddForce(Direction * Force * RigidBody2D.mass, ForceMode2D.Force);
        }

        Resting = RigidBody2D.velocity.magnitude <= 0.06f;
    }

    public void ActivatePoof()
    {
        // Both poofs are started only when Poof1 has an Animator; Poof2's Animator is assumed to
        // exist alongside it. Update calls this every frame once the body is small, which keeps
        // snapping the poofs to the body's position.
        if (Poof1.GetComponent<Animator>() != null)
        {
            Poof1.SetActive(true);
            Poof1.transform.localPosition = BodyGO.transform.localPosition;
            Poof1.GetComponent<Animator>().speed = 1.6f;

            Poof2.SetActive(true);
            Poof2.transform.localPosition = BodyGO.transform.localPosition;
            Poof2.GetComponent<Animator>().speed = 1.6f;
        }
    }

    public virtual void Update()
    {
        if (Face.EmotionType == EmotionType.Scared)
        {
            // The fall sound needs all three: a scared face, a speed above 8 and the out-of-bounds
            // component reporting the box as out.
            if (RigidBody2D.velocity.magnitude > 8f && !SoundPlaying && OutOfBounds != null && OutOfBounds.Out)
            {
                SoundPlaying = true;
                PlayFallSound();
            }
        }

        if (BeingRemoved)
        {
            // The collider is disabled so the shrinking box no longer blocks others or receives
            // taps.
            BodyGO.GetComponent<Collider2D>().enabled = false;
            // Each frame closes 23% of the gap to zero scale, so the speed depends on frame rate.
            // From scale 1 the body reaches 0.1 after 9 frames (0.77^9 ≈ 0.095) and 0.01 after 18
            // frames.
            BodyGO.transform.localScale = Vector3.Lerp(BodyGO.transform.localScale, new Vector3(0, 0, 1), .23f);
            FaceGO.transform.localScale = Vector3.Lerp(FaceGO.transform.localScale, new Vector3(0, 0, 1), .23f);

            // This check comes before the poof check, so on the last shrinking frame the poof is
            // still triggered before the IsRemoved branch takes over next frame.
            if (BodyGO.transform.localScale.x <= 0.01f)
            {
                IsRemoved = true;
                BeingRemoved = false;
            }

            if (BodyGO.transform.localScale.x <= 0.1f)
            {
                ActivatePoof();
            }
        }
        else if (IsRemoved)
        {
            // This branch runs every frame until the delayed destroy happens; the 0.4 second delay
            // keeps the object and its child poofs alive for that long while the body and face are
            // hidden.
            Remove(0.4f);
            BodyGO.SetActive(false);
            FaceGO.SetActive(false);
        }
        else
        {
            if (Game != null)
            {
                // Taps are ignored once the level is won or lost.
                if (!Game.LevelWin && !Game.LevelFail)
                {
                    // Bad and Neutral boxes are removed on the first tap; Good and Solid boxes are
                    // only marked as held.
                    if (Type == BoxType.Bad || Type == BoxType.Neutral)
                    {
                        if (Input.GetMouseButtonDown(0))
                        {
                            Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                            // A zero direction with distance 0.01 makes this a point test: it
                            // returns every collider under the tapped world position, so a box
                            // behind another can still be hit.
                            RaycastHit2D[] hits = Physics2D.RaycastAll(touchPos, new Vector2(0, 0), 0.01f);

                            for (int h = 0; h < hits.Length; h++)
                            {
                                RaycastHit2D hit = hits[h];
                                if (hit.collider.gameObject == BodyGO)
                                {
                                    Game.Touched = BodyGO;
                                    // Only the Game path counts taps; the Menu path below does the
                                    // same removal without counting.
                                    Game.TouchCount++;
                                    BeingRemoved = true;
                                    Game.PlayPopSound();
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (Input.GetMouseButtonDown(0))
                        {
                            Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                            RaycastHit2D[] hits = Physics2D.RaycastAll(touchPos, new Vector2(0, 0), 0.01f);

                            for (int h = 0; h < hits.Length; h++)
                            {
                                RaycastHit2D hit = hits[h];
                                if (hit.collider.gameObject == BodyGO)
                                {
                                    Game.Touched = BodyGO;
                                    break;
                                }
                            }
                        }
                    }

                    // While this box is held, releasing the button or sliding the pointer off its
                    // body ends the hold and sets a calm emotion: Angry for Solid, Happy for the
                    // rest.
                    if (Game.Touched == BodyGO)
                    {
                        if (Input.GetMouseButton(0))
                        {
                            bool hit = false;
                            Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                            RaycastHit2D[] hits = Physics2D.RaycastAll(touchPos, new Vector2(0, 0), 0.01f);

                            for (int h = 0; h < hits.Length; h++)
                            {
                                RaycastHit2D temp = hits[h];
                                if (temp.collider.gameObject == BodyGO)
                                {
                                    hit = true;
                                    break;
                                }
                            }

                            if (!hit)
                            {
                                if (Type == BoxType.Solid)
                                {
                                    DesiredEmotion = EmotionType.Angry;

                                }
                                else
                                {
                                    DesiredEmotion = EmotionType.Happy;
                                }

                                Game.Touched = null;
                            }
                        }
                        else
                        {
                            if (Type == BoxType.Solid)
                            {
                                DesiredEmotion = EmotionType.Angry;

                            }
                            else
                            {
                                DesiredEmotion = EmotionType.Happy;
                            }

                            Game.Touched = null;
                        }
                    }
                }
            }
            else if (Menu != null)
            {
                if (Type == BoxType.Bad || Type == BoxType.Neutral)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                        RaycastHit2D[] hits = Physics2D.RaycastAll(touchPos, new Vector2(0, 0), 0.01f);

                        for (int h = 0; h < hits.Length; h++)
                        {
                            RaycastHit2D hit = hits[h];
                            if (hit.collider.gameObject == BodyGO)
                            {
                                Menu.Touched = BodyGO;
                                BeingRemoved = true;
                                Menu.PlayPopSound();
                                break;
                            }
                        }
                    }
                }
                else
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                        RaycastHit2D[] hits = Physics2D.RaycastAll(touchPos, new Vector2(0, 0), 0.01f);

                        for (int h = 0; h < hits.Length; h++)
                        {
                            RaycastHit2D hit = hits[h];
                            if (hit.collider.gameObject == BodyGO)
                            {
                                Menu.Touched = BodyGO;
                                break;
                            }
                        }
                    }
                }

                if (Menu.Touched == BodyGO)
                {
                    if (Input.GetMouseButton(0))
                    {
                        bool hit = false;
                        Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                        RaycastHit2D[] hits = Physics2D.RaycastAll(touchPos, new Vector2(0, 0), 0.01f);

                        for (int h = 0; h < hits.Length; h++)
                        {
                            RaycastHit2D temp = hits[h];
                            if (temp.collider.gameObject == BodyGO)
                            {
                                hit = true;
                                break;
                            }
                        }

                        // Unlike the Game path, sliding off in the menu clears the hold without
                        // setting an emotion; SetFace picks a new one next frame.
                        if (!hit)
                        {
                            Menu.Touched = null;
                        }
                    }
                    else
                    {
                        if (Type == BoxType.Solid)
                        {
                            DesiredEmotion = EmotionType.Angry;
                        }
                        else
                        {
                            DesiredEmotion = EmotionType.Happy;
                        }

                        Menu.Touched = null;
                    }
                }
            }

            //destroy out of bounds
            if (OutOfBounds != null && OutOfBounds.Expired)
            {
                Remove(0f);
            }

            // SetFace runs only while the box is not being removed, so the face stays frozen
            // during the shrink.
            SetFace();
        }

        //blink animation
        if (FaceGO.GetComponent<Face>().EmotionType != EmotionType.Scared && FaceGO.GetComponent<Face>().EmotionType != EmotionType.Worried && FaceGO.GetComponent<Face>().EmotionType != EmotionType.SuperHappy && FaceGO.GetComponent<Face>().EmotionType != EmotionType.SuperAngry)
        {
            if (Random.Range(0, 500) == 1)
            {
                if (Type == BoxType.Good)
                {
                    this.GetComponent<Animator>().Play("GreenBlink");
                }
                else if (Type == BoxType.Bad)
                {
                    this.GetComponent<Animator>().Play("RedBlink");
                }
                else if (Type == BoxType.Neutral)
                {
                    this.GetComponent<Animator>().Play("BlueBlink");
                }
                else if (Type == BoxType.Solid)
                {
                    this.GetComponent<Animator>().Play("OrangeBlink");
                }
            }
        }
    }

    public void SetFace()
    {
        //set the emotion for the boxes
        if (FallTimer > 0f)
        {
            FallTimer -= Time.deltaTime;
        }

        if (Game != null)
        {
            // A held box gets its reaction at once: FaceChangeTimer is set to zero so the check
            // below switches the face on this same frame.
            if (Game.Touched == BodyGO)
            {
                if (Type == BoxType.Neutral || Type == BoxType.Bad)
                {
                    DesiredEmotion = EmotionType.Scared;
                    FaceChangeTimer = 0f;
                }
                else
                {
                    if (Type == BoxType.Solid)
                    {
                        DesiredEmotion = EmotionType.SuperAngry;
                    }
                    else
                    {
                        DesiredEmotion = EmotionType.SuperHappy;
                    }

                    FaceChangeTimer = 0f;
                }
            }
            else
            {
                // The speed checks run in order, so a moving box shows Scared or Worried even
                // while BadRemoved is set.
                if (RigidBody2D.velocity.magnitude > 2.5f)
                {
                    FallTimer = 2f;
                    DesiredEmotion = EmotionType.Scared;
                }
                else if (RigidBody2D.velocity.magnitude > 0.4f)
                {
                    DesiredEmotion = EmotionType.Worried;
                }
                else if ((Type == BoxType.Good || Type == BoxType.Neutral) && BadRemoved)
                {
                    DesiredEmotion = EmotionType.SuperHappy;
                }
                else if ((Type == BoxType.Bad || Type == BoxType.Solid) && BadRemoved)
                {
                    if (FallTimer <= 0f)
                    {
                        DesiredEmotion = EmotionType.SuperAngry;
                    }
                }
                else if (Type == BoxType.Solid || Type == BoxType.Bad)
                {
                    DesiredEmotion = EmotionType.Angry;
                }
                else
                {
                    DesiredEmotion = EmotionType.Happy;
                }
            }
        }
        else if (Menu != null)
        {
            if (Menu.Touched == BodyGO)
            {
                if (Type == BoxType.Neutral || Type == BoxType.Bad)
                {
                    DesiredEmotion = EmotionType.Scared;
                    FaceChangeTimer = 0f;
                }
                else
                {
                    if (Type == BoxType.Solid)
                    {
                        DesiredEmotion = EmotionType.SuperAngry;
                    }
                    else
                    {
                        DesiredEmotion = EmotionType.SuperHappy;
                    }

                    FaceChangeTimer = 0f;
                }
            }
            else
            {
                if (RigidBody2D.velocity.magnitude > 2.5f)
                {
                    FallTimer = 2f;
                    DesiredEmotion = EmotionType.Scared;
                }
                else if (RigidBody2D.velocity.magnitude > 0.4f)
                {
                    DesiredEmotion = EmotionType.Worried;
                }
                else if ((Type == BoxType.Good || Type == BoxType.Neutral) && BadRemoved)
                {
                    DesiredEmotion = EmotionType.SuperHappy;
                }
                else if ((Type == BoxType.Bad || Type == BoxType.Solid) && BadRemoved)
                {
                    if (FallTimer <= 0f)
                    {
                        DesiredEmotion = EmotionType.SuperAngry;
                    }
                }
                else if (Type == BoxType.Solid || Type == BoxType.Bad)
                {
                    DesiredEmotion = EmotionType.Angry;
                }
                else
                {
                    DesiredEmotion = EmotionType.Happy;
                }
            }
        }

        // A change waits until FaceChangeTimer runs out. Whenever the face already matches, the
        // timer is re-rolled to 0.1 to 0.5 seconds, so an untouched box reacts to a new state
        // after that random delay. For example, a box that starts falling switches to Scared up to
        // half a second later.
        if (Face.EmotionType != DesiredEmotion)
        {
            FaceChangeTimer -= Time.deltaTime;

            if (FaceChangeTimer <= 0f)
            {
                Face.SetEmotion(DesiredEmotion, false);
            }
        }
        else
        {
            FaceChangeTimer = UnityEngine.Random.Range(0.1f, 0.5f);
        }

        if (BadRemoved)
        {
            BadRemovedTimer -= Time.deltaTime;

            if (BadRemovedTimer <= 0f)
            {
                BadRemoved = false;
            }
        }

        if (GoodRemoved)
        {
            GoodRemovedTimer -= Time.deltaTime;

            if (GoodRemovedTimer <= 0f)
            {
                GoodRemoved = false;
            }
        }

        // The face is a separate child, not part of the body, so it is moved onto the background
        // every frame to follow the physics body.
        FaceGO.transform.position = BackgroundGO.transform.position;
    }

    private void ResetBlink()
    {
        Blink = 0.1f;
        Blinking = false;
    }

    /// <summary>
    /// Game takes precedence over Menu when both were found; the delay is passed straight to
    /// Destroy, so 0 destroys the box at the end of the current frame.
    /// </summary>
    private void Remove(float delay)
    {
        if (Game != null)
        {
            Game.RemoveBox(this.gameObject);
        }
        else if (Menu != null)
        {
            Menu.RemoveBox(this.gameObject);
        }

        Destroy(this.gameObject, delay);
    }
}
