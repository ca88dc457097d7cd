/*
 * Builds and maintains a two-part box: Shape1 (a body with an optional BoxCollider2D) and Shape2
 * (a body with an optional CircleCollider2D and spokes). Both parts share one colour scheme, taken
 * from Type, and one size, taken from Width and Height. Start caches the child objects under each
 * shape, adds five audio sources and then calls Init. Init can be called again whenever Type,
 * Direction, Width or Height change. It reapplies colours, rotation, collider sizes, layer scales,
 * face size and rigidbody mass. Remove unregisters both shapes from Game before the object is
 * destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShapeShifterBase : MonoBehaviour
{
    /// <summary>
    /// Assigned only inside Init, and Init uses null here as its signal to look up every child
    /// object again.
    /// </summary>
    protected Rigidbody2D RigidBody;
    /// <summary>
    /// Slot 0 holds the hit clip used by PlayHitSound, and slots 1 to 4 hold the clips
    /// PlayFallSound picks from.
    /// </summary>
    private AudioSource[] AudioSources;

    protected float FaceChangeTimer = 0.1f;
    /// <summary>
    /// Restored to 0.1 by ResetBlink, together with clearing Blinking.
    /// </summary>
    protected float Blink = 0.1f;

    public bool BadRemoved = false;
    public bool GoodRemoved = false;

    public float GoodRemovedTimer = 0f;
    public float BadRemovedTimer = 0f;

    protected EmotionType DesiredEmotion;
    protected float FallTimer;

    public Vector2 Direction = Vector2.zero;

    public float Force = 5;
    public float Width = 1.0f;
    public float Height = 1.0f;

    protected int DesiredFace;
    protected int CurrentFace;
    protected bool Blinking;
    public Sprite[] Faces;

    public GameObject Shape1;
    public GameObject Shape2;
    protected Animator Shape1Animator;
    protected Animator Shape2Animator;
    protected SpriteRenderer Shape1Renderer;
    protected SpriteRenderer Shape2Renderer;
    protected Face Shape1Face;
    protected Face Shape2Face;

    protected GameObject Shape1Background;
    protected GameObject Shape2Background;
    protected GameObject Shape1Body;
    protected GameObject Shape2Body;
    protected GameObject Shape1Border1;
    protected GameObject Shape1Border2;
    protected GameObject Shape1Border3;

    protected GameObject Shape2Border1;
    protected GameObject Shape2Border2;
    protected GameObject Shape2Border3;

    protected Game Game;
    public bool Resting = false;
    public BoxType Type = BoxType.Neutral;

    private GameObject Pressed;
    protected bool IsRemoved;
    protected bool BeingRemoved;
    protected bool SoundPlaying = false;
    private GameObject Spokes;
    /// <summary>
    /// Last sizes seen by CalcRadius, kept so it can tell whether Width or Height was the one that
    /// changed.
    /// </summary>
    private float PrevWidth;
    private float PrevHeight;


    public void Start() {
        // Replaces whatever Force was set in the inspector.
        Force = 19;

        Faces = Resources.LoadAll<Sprite>("Sprites/Face");
        Shape1Body = Shape1.transform.Find("Body").gameObject;
        Shape2Body = Shape2.transform.Find("Body").gameObject;
        Shape1Face = Shape1.transform.Find("Face").GetComponent<Face>();
        Shape2Face = Shape2.transform.Find("Face").GetComponent<Face>();

        Shape1Background = Shape1Body.transform.Find("Background").gameObject;
        Shape2Background = Shape2Body.transform.Find("Background").gameObject;
        // GameObject.Find returns null when no object is named "Game", and calling GetComponent on
        // that null throws. So unlike Remove, Start needs the object to exist.
        Game = GameObject.Find("Game").GetComponent<Game>();
        Shape1Renderer = Shape1Background.GetComponent<SpriteRenderer>();
        Shape2Renderer = Shape2Background.GetComponent<SpriteRenderer>();

        Spokes = Shape2Body.transform.Find("Spokes").gameObject;
        Shape1Border1 = Shape1Body.transform.Find("Border").gameObject;
        Shape1Border2 = Shape1Body.transform.Find("Border2").gameObject;
        Shape1Border3 = Shape1Body.transform.Find("Border3").gameObject;

        Shape2Border1 = Shape2Body.transform.Find("Border").gameObject;
        Shape2Border2 = Shape2Body.transform.Find("Border2").gameObject;
        Shape2Border3 = Shape2Body.transform.Find("Border3").gameObject;

        Shape1Animator = Shape1.GetComponent<Animator>();
        Shape2Animator = Shape2.GetComponent<Animator>();
        // Audio sources are created before Init so they exist even if a subclass's Init plays
        // sounds.
        InitializeAudioSources();
        Init();
    }

    /// <summary>
    /// Adds five new AudioSource components on every call, so it should run once per object.
    /// ApplicationData.AudioClips needs entries at indexes 1 to 4 and 9.
    /// </summary>
    protected void InitializeAudioSources()
    {
        AudioSources = new AudioSource[5];
        AudioSource aud = gameObject.AddComponent<AudioSource>();
        aud.clip = ApplicationData.AudioClips[9];
        aud.playOnAwake = false;
        aud.volume = 0.5f;
        AudioSources[0] = aud;
        aud = gameObject.AddComponent<AudioSource>();
        aud.clip = ApplicationData.AudioClips[1];
        aud.playOnAwake = false;
        aud.volume = 0.5f;
        AudioSources[1] = aud;
        aud = gameObject.AddComponent<AudioSource>();
        aud.clip = ApplicationData.AudioClips[2];
        aud.playOnAwake = false;
        aud.volume = 0.5f;
        AudioSources[2] = aud;
        aud = gameObject.AddComponent<AudioSource>();
        aud.clip = ApplicationData.AudioClips[3];
        aud.playOnAwake = false;
        aud.volume = 0.5f;
        AudioSources[3] = aud;
        aud = gameObject.AddComponent<AudioSource>();
        aud.clip = ApplicationData.AudioClips[4];
        aud.playOnAwake = false;
        aud.volume = 0.5f;
        AudioSources[4] = aud;
    }

    public void PlayHitSound(float force)
    {
        // The volume is scaled by the global sound setting and clamped to [0,1]. For example,
        // SoundValue 0.8 and force 2 give 1.6, which clamps to 1. Calling Play again restarts a
        // hit that is still playing.
        force = ApplicationData.SoundValue * force;
        force = Mathf.Clamp(force, 0, 1);
        AudioSources[0].volume = force;
        AudioSources[0].Play();
    }

    public void PlayFallSound()
    {
        // The integer Range excludes its upper bound, so the index is 1 to 4 and never the hit
        // source at 0.
        int index = UnityEngine.Random.Range(1, 5);
        AudioSources[index].volume = ApplicationData.SoundValue;
        AudioSources[index].pitch = UnityEngine.Random.Range(0.74f, 1.12f);
        AudioSources[index].Play();
    }


    /// <summary>
    /// Returns true when the body colour or the rotation actually changed, so a caller can tell
    /// whether a re-applied setting had a visible effect.
    /// </summary>
    public virtual bool Init() {
        bool retValue = false;

        // RigidBody is only set here, so the first call, including the one from Start, always
        // re-caches the child objects and the Rigidbody2D. This lets Init also work when called
        // before Start.
        if (RigidBody == null)
        {
            Shape1Body = Shape1.transform.Find("Body").gameObject;
            Shape2Body = Shape2.transform.Find("Body").gameObject;
            Shape1Face = Shape1.transform.Find("Face").GetComponent<Face>();
            Shape2Face = Shape2.transform.Find("Face").GetComponent<Face>();
            Shape1Background = Shape1Body.transform.Find("Background").gameObject;
            Shape2Background = Shape2Body.transform.Find("Background").gameObject;
            Shape1Renderer = Shape1Background.GetComponent<SpriteRenderer>();
            Shape2Renderer = Shape2Background.GetComponent<SpriteRenderer>();

            Shape1Border1 = Shape1Body.transform.Find("Border").gameObject;
            Shape1Border2 = Shape1Body.transform.Find("Border2").gameObject;
            Shape1Border3 = Shape1Body.transform.Find("Border3").gameObject;

            Shape2Border1 = Shape2Body.transform.Find("Border").gameObject;
            Shape2Border2 = Shape2Body.transform.Find("Border2").gameObject;
            Shape2Border3 = Shape2Body.transform.Find("Border3").gameObject;
            Spokes = Shape2Body.transform.Find("Spokes").gameObject;
            RigidBody = GetComponent<Rigidbody2D>();
        }
        // Starts from the current colour, so a Type outside these four cases keeps the existing
        // body colour.
        Color col = Shape1Renderer.color;

        if (Type == BoxType.Bad)
        {
            col = ApplicationData.Orange;
        }
        else if (Type == BoxType.Neutral)
        {
            col = ApplicationData.Blue;
        }
        else if (Type == BoxType.Good)
        {
            col = ApplicationData.Green;
        }
        else if (Type == BoxType.Solid)
        {
            col = ApplicationData.Red;
        }



        // The RGB bytes are divided by 255 to get Unity's 0–1 range. Border1 gets the lighter
        // shade of each pair, Border2 the darker, and Spokes reuse the Border2 shade.
        if (Type == BoxType.Bad)
        {
            Shape1Border1.GetComponent<SpriteRenderer>().color = new Color(200 / 255.0f, 123 / 255.0f, 78 / 255.0f);
            Shape1Border2.GetComponent<SpriteRenderer>().color = new Color(139 / 255.0f, 81 / 255.0f, 52 / 255.0f);

            Shape2Border1.GetComponent<SpriteRenderer>().color = new Color(200 / 255.0f, 123 / 255.0f, 78 / 255.0f);
            Shape2Border2.GetComponent<SpriteRenderer>().color = new Color(139 / 255.0f, 81 / 255.0f, 52 / 255.0f);

            Spokes.GetComponent<SpriteRenderer>().color = new Color(139 / 255.0f, 81 / 255.0f, 52 / 255.0f);
        }
        else if (Type == BoxType.Neutral)
        {
            Shape1Border1.GetComponent<SpriteRenderer>().color = new Color(72 / 255.0f, 153 / 255.0f, 178 / 255.0f);
            Shape1Border2.GetComponent<SpriteRenderer>().color = new Color(49 / 255.0f, 103 / 255.0f, 124 / 255.0f);

            Shape2Border1.GetComponent<SpriteRenderer>().color = new Color(72 / 255.0f, 153 / 255.0f, 178 / 255.0f);
            Shape2Border2.GetComponent<SpriteRenderer>().color = new Color(49 / 255.0f, 103 / 255.0f, 124 / 255.0f);

            Spokes.GetComponent<SpriteRenderer>().color = new Color(49 / 255.0f, 103 / 255.0f, 124 / 255.0f);
        }
        else if (Type == BoxType.Good)
        {
            Shape1Border2.GetComponent<SpriteRenderer>().color = new Color(26 / 255.0f, 116 / 255.0f, 51 / 255.0f);
            Shape1Border1.GetComponent<SpriteRenderer>().color = new Color(32 / 255.0f, 142 / 255.0f, 62 / 255.0f);

            Shape2Border2.GetComponent<SpriteRenderer>().color = new Color(26 / 255.0f, 116 / 255.0f, 51 / 255.0f);
            Shape2Border1.GetComponent<SpriteRenderer>().color = new Color(32 / 255.0f, 142 / 255.0f, 62 / 255.0f);

            Spokes.GetComponent<SpriteRenderer>().color = new Color(26 / 255.0f, 116 / 255.0f, 51 / 255.0f);
        }
        else if (Type == BoxType.Solid)
        {
            Shape1Border2.GetComponent<SpriteRenderer>().color = new Color(130 / 255.0f, 57 / 255.0f, 58 / 255.0f);
            Shape1Border1.GetComponent<SpriteRenderer>().color = new Color(184 / 255.0f, 83 / 255.0f, 85 / 255.0f);

            Shape2Border2.GetComponent<SpriteRenderer>().color = new Color(130 / 255.0f, 57 / 255.0f, 58 / 255.0f);
            Shape2Border1.GetComponent<SpriteRenderer>().color = new Color(184 / 255.0f, 83 / 255.0f, 85 / 255.0f);

            Spokes.GetComponent<SpriteRenderer>().color = new Color(130 / 255.0f, 57 / 255.0f, 58 / 255.0f);
        }

        // This is 10% of the body colour blended into black. For a body of (1, 0.5, 0) the outer
        // border becomes (0.1, 0.05, 0).
        Shape1Border3.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.black, col, 0.1f);
        Shape2Border3.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.black, col, 0.1f);

        // The comparison must happen before the renderers are overwritten on the next lines, or
        // the change would never be detected.
        if (col != Shape1Renderer.color)
        {
            retValue = true;
        }
        Shape1Renderer.color = col;
        Shape2Renderer.color = col;



        // Only these eight exact direction vectors set an angle. Any other Direction, including
        // zero, keeps the current rotation. For example, (1, 1) maps to 135.
        float angle = transform.rotation.eulerAngles.z;

        if (Direction == new Vector2(-1, 0)) { angle = 270; }
        if (Direction == new Vector2(1, 0)) { angle = 90; }
        if (Direction == new Vector2(0, 1)) { angle = 180; }
        if (Direction == new Vector2(0, -1)) { angle = 0; }
        if (Direction == new Vector2(-1, -1)) { angle = 315; }
        if (Direction == new Vector2(-1, 1)) { angle = 225; }
        if (Direction == new Vector2(1, -1)) { angle = 45; }
        if (Direction == new Vector2(1, 1)) { angle = 135; }

        // Rotation is written only when the angle differs, so that an unchanged direction leaves
        // retValue false.
        if (angle != transform.rotation.eulerAngles.z)
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
            retValue = true;
        }

        BoxCollider2D collider = Shape1Body.GetComponent<BoxCollider2D>();
        if (collider != null)
        {
            // The collider is 0.05 larger than the border on each axis, so Width 1 gives a size of
            // 1.05.
            collider.size = new Vector2(Width + 0.05f, Height + 0.05f);
        }
        // The layers nest from inside out: background, Border2, Border1, Border3. With Width 2
        // their x scales are 1.8, 1.9, 2.0 and 2.1.
        Shape1Background.transform.localScale = new Vector3(Width - 0.2f, Height - 0.2f, 1);
        Shape1Border2.transform.localScale = new Vector3(Width - 0.1f, Height - 0.1f, 1);
        Shape1Border1.transform.localScale = new Vector3(Width, Height, 1);
        Shape1Border3.transform.localScale = new Vector3(Width + 0.1f, Height + 0.1f, 1);
        // Black is kept only when Type matches none of the four cases.
        Color faceColor = Color.black;

        if (Type == BoxType.Bad)
        {
            faceColor = ApplicationData.Orange;
        }

        if (Type == BoxType.Good)
        {
            faceColor = ApplicationData.Green;
        }

        if (Type == BoxType.Neutral)
        {
            faceColor = ApplicationData.Blue;
        }

        if (Type == BoxType.Solid)
        {
            faceColor = ApplicationData.Red;
        }
        
        Shape1Face.SetColor(faceColor);
        Shape2Face.SetColor(faceColor);

        // Mass equals area, so a 2 by 1 box weighs 2.
        RigidBody.mass = Width * Height;

        float minDim = Mathf.Min(Width, Height);
        // The face is sized to half the smaller side, so it fits inside a non-square body.
        Shape1Face.transform.localScale =new Vector3(minDim / 2, minDim / 2, 1);
        CircleCollider2D collider2 = Shape2Body.GetComponent<CircleCollider2D>();
        if (collider2 != null)
        {
            // CalcRadius runs first so the circle part is square before the radius is taken from
            // Width. Width 1 gives a radius of 0.525.
            CalcRadius();
            collider2.radius = Width / 2 + 0.025f;
        }

        // The Shape2 insets depend on three Width bands. Width 0.8 gives background 0.65. Width 2
        // gives background 1.8 and Border2 1.86. Width 4 gives background 3.45 and Border2 3.6.
        if (Width < 0.9f)
        {
            Shape2Background.transform.localScale = new Vector3(Width - 0.15f, Height - 0.15f, 1);
            Spokes.transform.localScale = new Vector3(Width, Height, 1);
            Shape2Border2.transform.localScale = new Vector3(Width - 0.1f, Height - 0.1f, 1);
            Shape2Border1.transform.localScale = new Vector3(Width, Height, 1);
            Shape2Border3.transform.localScale = new Vector3(Width + 0.1f, Height + 0.1f, 1);
        }
        else if (Width > 3.0f)
        {
            Shape2Background.transform.localScale = new Vector3(Width - 0.55f, Height - 0.55f, 1);
            Spokes.transform.localScale = new Vector3(Width, Height, 1);
            Shape2Border2.transform.localScale = new Vector3(Width - 0.4f, Height - 0.4f, 1);
            Shape2Border1.transform.localScale = new Vector3(Width, Height, 1);
            Shape2Border3.transform.localScale = new Vector3(Width + 0.1f, Height + 0.1f, 1);
        }
        else
        {
            Shape2Background.transform.localScale = new Vector3(Width - 0.2f, Height - 0.2f, 1);
            Spokes.transform.localScale = new Vector3(Width, Height, 1);
            Shape2Border2.transform.localScale = new Vector3(Width - 0.14f, Height - 0.14f, 1);
            Shape2Border1.transform.localScale = new Vector3(Width, Height, 1);
            Shape2Border3.transform.localScale = new Vector3(Width + 0.1f, Height + 0.1f, 1);
        }

        // Recomputed because CalcRadius may have changed Width or Height after the first
        // calculation.
        minDim = Mathf.Min(Width, Height);
        Shape2Face.transform.localScale = new Vector3(minDim / 2, minDim / 2, 1);

        return retValue;
    }

    /// <summary>
    /// Makes Width and Height equal by copying whichever one changed since the last call, with
    /// Width checked first. For example, going from 1 by 1 to a Width of 2 sets Height to 2. If
    /// neither changed, nothing happens.
    /// </summary>
    private void CalcRadius()
    {
        if (PrevWidth != Width)
        {
            PrevWidth = Width;
            PrevHeight = Width;
            Height = Width;
        }
        else if (PrevHeight != Height)
        {
            PrevWidth = Height;
            PrevHeight = Height;
            Width = Height;
        }

    }


    private void ResetBlink()
    {
        Blink = 0.1f;
        Blinking = false;
    }

    /// <summary>
    /// The shapes are removed from Game's tracking immediately, while the object itself is
    /// destroyed only after delay seconds. A null Game skips the unregistering.
    /// </summary>
    protected void Remove(float delay)
    {
        if (Game != null)
        {
            Game.RemoveBox(Shape1.gameObject);
            Game.RemoveBox(Shape2.gameObject);
        }

        Destroy(gameObject, delay);
    }
}
