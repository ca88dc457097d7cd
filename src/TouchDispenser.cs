/*
 * Implements a launcher that charges while held and fires on release. A mouse press on its own
 * collider starts charging BottomBarValue, up to the top bar's starting width. Releasing over it
 * calls Fire, which pushes the dispenser back and launches a pooled Bullet scaled by the charge.
 * Update drives the animator, bar widths and colours, and returns bullets to the pool when their
 * TimeToLive runs out. SetPressed lets other code start or cancel charging.
 */
using UnityEngine;


public class TouchDispenser : MonoBehaviour
{
    public float Speed;
    public DispenserType Type;

    private Pool<Bullet> Bullets;
    public Vector3 ProjectileVelocity;

    /// <summary>
    /// Set to MaxValue in Start and not changed elsewhere in this class, so the top bar stays at
    /// full width.
    /// </summary>
    private float TopBarValue = 1;
    private float BottomBarValue;
    private float MaxValue;

    private GameObject TopBar;
    private GameObject BottomBar;

    private GameObject TopBarBackground;
    private GameObject BottomBarBackground;
    private Animator Animator;

    private bool Pressed;
    private Game Game;

    private void Start()
    {
        Game = GameObject.Find("Game").GetComponent<Game>();
        Animator = GetComponent<Animator>();
        TopBar = transform.Find("BarTop").transform.Find("Bar").gameObject;
        BottomBar = transform.Find("BarBottom").transform.Find("Bar").gameObject;
        TopBarBackground = transform.Find("BarTop").transform.Find("BarBackground").gameObject;
        BottomBarBackground = transform.Find("BarBottom").transform.Find("BarBackground").gameObject;
        // MaxValue is the top bar's x scale as placed in the scene, and the charge is capped
        // there.
        MaxValue = TopBar.transform.localScale.x;
        TopBarValue = MaxValue;

        // Each of the 25 pooled bullets is initialised once with this dispenser's Type.
        Bullets = new Pool<Bullet>(25);

        for (int i = 0; i < Bullets.Nodes.Length; i++)
        {
            Bullets.Nodes[i].Item.Initialize(Type);
        }
    }
    
    private void SetBarColors()
    {
        // Above half, the colour blends from yellow to green, and at or below half from red to
        // yellow. A value of 0.75 is midway between yellow and green, and 0.25 midway between red
        // and yellow.
        float normalized = TopBarValue / MaxValue;
        Color color = Color.green;
        if (normalized > 0.5f) { color = Color.Lerp(Color.yellow, Color.green, (normalized - 0.5f) / 0.5f); }
        else { color = Color.Lerp(Color.red, Color.yellow, (normalized) / 0.5f); }
        TopBar.GetComponent<SpriteRenderer>().color = color;
        TopBarBackground.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, 0.5f);

        normalized = BottomBarValue / MaxValue;
        color = Color.green;
        if (normalized > 0.5f) { color = Color.Lerp(Color.yellow, Color.green, (normalized - 0.5f) / 0.5f); }
        else { color = Color.Lerp(Color.red, Color.yellow, (normalized) / 0.5f); }
        BottomBar.GetComponent<SpriteRenderer>().color = color;
        BottomBarBackground.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, 0.5f);

    }

    public void SetPressed(bool pressed)
    {
        Pressed = pressed;
    }

    public void Fire()
    {
        // The recoil is applied even when no bullet is available. A charge of 0.5 pushes with x
        // force −20.
        GetComponent<Rigidbody2D>().AddForce(new Vector2(-40 * BottomBarValue, 0));
        // Firing needs more than one free node.
        if (Bullets.AvailableCount > 1)
        {
            Pool<Bullet>.Node node = Bullets.Get();
            // Velocity is scaled by the charge, so a zero charge launches a bullet that does not
            // move.
            node.Item.Set(transform.position, ProjectileVelocity * BottomBarValue, 0.0f);
            // The bullet is registered with Game like a box, then Game refreshes its objects.
            Game.Boxes.Add(node.Item.GO);
            Game.UpdateObjects(true);
        }

        Pressed = false;
    }

    private void Update()
    {
        Animator.SetBool("Pressed", Pressed);

        if (Pressed)
        {
            // Charges at 1.12 per second, so a MaxValue of 1 is reached after about 0.89 s.
            BottomBarValue += Time.deltaTime * 1.12f;
            BottomBarValue = Mathf.Min(MaxValue, BottomBarValue);
            Animator.SetBool("Shaking", true);
            // Shake speed grows with the charge above 0.15. A charge of 0.75 gives speed 0.4, and
            // charges below 0.15 give speed 0.
            float overValue = BottomBarValue - 0.15f;
            overValue = Mathf.Max(0, overValue);
            Animator.speed = overValue / 1.5f;
        }
        else
        {
            // The charge is zeroed only on frames when Pressed is false. Fire runs later in the
            // same Update that handles the release, so it still reads the charge built up so far.
            BottomBarValue = 0;
            Animator.SetBool("Shaking", false);
            Animator.speed = 1;
        }

        SetBarColors();
        TopBar.transform.localScale = new Vector2(TopBarValue, TopBar.transform.localScale.y);
        BottomBar.transform.localScale = new Vector2(BottomBarValue, BottomBar.transform.localScale.y);

        for (int i = 0; i < Bullets.Nodes.Length; i++)
        {
            if (Bullets.Nodes[i].Active)
            {
                Bullets.Nodes[i].Item.TimeToLive -= Time.deltaTime;
                if (Bullets.Nodes[i].Item.TimeToLive <= 0)
                {
                    // TimeToLive is reset to 3 before the bullet returns, so it is ready for its
                    // next use.
                    Bullets.Nodes[i].Item.TimeToLive = 3;
                    Bullets.Return(Bullets.Nodes[i]);
                }
            }
        }

        // Charging starts only if a zero-length raycast at the mouse hits this object's own
        // collider.
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D[] hits = Physics2D.RaycastAll(pos, new Vector2(0, 0), 0.01f);

            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.gameObject == gameObject)
                {
                    Pressed = true;
                    break;
                }
            }
        }

        // Releasing away from the dispenser cancels without firing, and Pressed is cleared either
        // way.
        if (Input.GetMouseButtonUp(0) )
        {
            Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D[] hits = Physics2D.RaycastAll(pos, new Vector2(0, 0), 0.01f);

            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.gameObject == gameObject)
                {
                    if (Pressed)
                    {
                        Fire();
                    }
                }
            }
            Pressed = false;
        }

    }

}
