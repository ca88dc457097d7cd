/*
 * Runs a timed emitter. After StartDelay it drains a power bar over time and launches pooled
 * Bullet projectiles at a fixed interval until the bar is empty. Once power is off, it eases its
 * own animations and chimney smoke toward a stop. Start caches named children and builds a 25-node
 * pool, with each node initialized to Type. Update then does everything per frame: it syncs the
 * sign, drains and recolors the bar, fires, and expires live bullets by their TimeToLive.
 */
using UnityEngine;


public class Dispenser : MonoBehaviour 
{
    /// <summary>
    /// Number shown on the sign. It trails Count by FlipTimer, so the text changes a moment after
    /// each flip trigger.
    /// </summary>
    int ActiveCount = 0;
    public int Count = 0;
    GameObject Sign = null;
    public bool PoweredOn = true;
    
    public float Speed;
    /// <summary>
    /// Starting emission rate for all four chimney particle systems, eased toward zero only after
    /// power is off.
    /// </summary>
    float SmokeRate = 15;
    public float StartDelay = 2.0f;
    /// <summary>
    /// Interval reloaded into Rate after each firing attempt.
    /// </summary>
    public float RATE = 0.5f;
    /// <summary>
    /// Countdown to the next shot. It starts at 0.5 whatever RATE is, so the first shot comes 0.5 s
    /// after StartDelay ends.
    /// </summary>
    float Rate = 0.5f;
    /// <summary>
    /// Current bar width, used as the bar's x scale. 0.81 is full and is also the divisor for
    /// HealthPercentage, so both must change together.
    /// </summary>
    float BarValue = 0.81f;
    float FlipTimer = 0.1f;
    public DispenserType Type;

    Pool<Bullet> Bullets;

    public Vector3 ProjectileVelocity;

    GameObject Bar = null;
    GameObject BarBackground = null;

    GameObject Conveyor1 = null;
    GameObject Conveyor2 = null;
    GameObject Conveyor3 = null;

    GameObject Chimney1P1 = null;
    GameObject Chimney1P2 = null;

    GameObject Chimney2P1 = null;
    GameObject Chimney2P2 = null;

    Game Game = null;

    
    void Start () 
    {
        Game = GameObject.Find("Game").GetComponent<Game>();

        Bar = transform.Find("Bar").gameObject;
        BarBackground = transform.Find("BarBackground").gameObject;

        Conveyor1 = transform.Find("ConveyorSmall").Find("Segment").gameObject;
        Conveyor2 = transform.Find("ConveyorSmall").Find("EndSegmentRight").gameObject;
        Conveyor3 = transform.Find("ConveyorSmall").Find("EndSegmentLeft").gameObject;

        Chimney1P1 = transform.Find("Chimney1").Find("Particles1").gameObject;
        Chimney1P2 = transform.Find("Chimney1").Find("Particles2").gameObject;
        Chimney2P1 = transform.Find("Chimney2").Find("Particles1").gameObject;
        Chimney2P2 = transform.Find("Chimney2").Find("Particles2").gameObject;

        Sign = transform.Find("Sign").gameObject;
        Sign.transform.Find("Text").GetComponent<MeshRenderer>().sortingOrder = 105;
        

        Bullets = new Pool<Bullet>(25);
        for (int i = 0; i < Bullets.Nodes.Length; i++)
        {
            Bullets.Nodes[i].Item.Initialize(Type);
        }

        // Starts the sign in sync so it does not flip on the first frames.
        ActiveCount = Count;
    }
    

    void Update () 
    {
        if (ActiveCount != Count)
        {
            // The timer is not restarted when Count changes again while a flip is pending, so
            // several shots within 0.1 s show up as one jump.
            FlipTimer -= Time.deltaTime;
            if (FlipTimer <= 0)
            {
                ActiveCount = Count;
                FlipTimer = 0.1f;
            }
        }
        Sign.transform.Find("Text").GetComponent<TextMesh>().text = ActiveCount.ToString();

        if (BarValue <= 0)
        {
            PoweredOn = false;
        }
        if (!PoweredOn)
        {
            // A fixed Lerp fraction per frame gives a frame-rate-dependent exponential fade. For
            // example, speed 1 becomes 0.988 after one frame and never reaches exactly 0.
            GetComponent<Animator>().speed = Mathf.Lerp(GetComponent<Animator>().speed, 0, 0.012f);
            Conveyor1.GetComponent<Animator>().speed = Mathf.Lerp(Conveyor1.GetComponent<Animator>().speed, 0, 0.008f);
            Conveyor2.GetComponent<Animator>().speed = Mathf.Lerp(Conveyor2.GetComponent<Animator>().speed, 0, 0.008f);
            Conveyor3.GetComponent<Animator>().speed = Mathf.Lerp(Conveyor3.GetComponent<Animator>().speed, 0, 0.008f);

            SmokeRate = Mathf.Lerp(SmokeRate, 0, 0.016f);
            ParticleSystem.EmissionModule Emission = Chimney1P1.GetComponent<ParticleSystem>().emission;
            Emission.rate = new ParticleSystem.MinMaxCurve(SmokeRate);
            Emission = Chimney1P2.GetComponent<ParticleSystem>().emission;
            Emission.rate = new ParticleSystem.MinMaxCurve(SmokeRate);
            Emission = Chimney2P1.GetComponent<ParticleSystem>().emission;
            Emission.rate = new ParticleSystem.MinMaxCurve(SmokeRate);
            Emission = Chimney2P2.GetComponent<ParticleSystem>().emission;
            Emission.rate = new ParticleSystem.MinMaxCurve(SmokeRate);
        }
        else
        {
            // During the delay the method returns early, so the bar, firing and bullet expiry all
            // wait.
            if (StartDelay > 0.0f)
            {
                StartDelay -= Time.deltaTime;
                return;
            }

            // The bar empties in 0.81 × Speed seconds. For example, Speed 10 drains 0.081 per
            // second and takes 8.1 s, after which PoweredOn turns false on the next frame.
            BarValue -= Time.deltaTime / Speed;
            BarValue = Mathf.Max(0, BarValue);
            
            float HealthPercentage = BarValue / 0.81f;

            Color BarColor = Color.green;
            // Two-stage gradient. Example: BarValue 0.6075 gives 0.75 and t = 0.5, halfway between
            // yellow and green. At 0.25 the color is halfway between red and yellow.
            if (HealthPercentage > 0.5f)
            {
                BarColor = Color.Lerp(Color.yellow, Color.green, (HealthPercentage - 0.5f) / 0.5f);
            }
            else
            {
                BarColor = Color.Lerp(Color.red, Color.yellow, (HealthPercentage) / 0.5f);
            }


            Bar.GetComponent<SpriteRenderer>().color = BarColor;
            // Same hue as the bar at half alpha.
            BarBackground.GetComponent<SpriteRenderer>().color = new Color(BarColor.r, BarColor.g, BarColor.b, 0.5f);


            Bar.transform.localScale = new Vector2(BarValue, Bar.transform.localScale.y);


            Rate -= Time.deltaTime;
            if (Rate <= 0)
            {
                // Fires only while more than one node is free. Otherwise this interval passes
                // without a shot, and Rate is still reloaded below.
                if (Bullets.AvailableCount > 1)
                {
                    Pool<Bullet>.Node Node = Bullets.Get();
                    Node.Item.Set(transform.position, ProjectileVelocity, -10);
                    // The bullet's GameObject is added to Game.Boxes before
                    // Game.UpdateObjects(true) is called.
                    Game.Boxes.Add(Node.Item.GO);
                    Game.UpdateObjects(true);

                    Sign.GetComponent<Animator>().SetTrigger("Flip");
                    Count--;
                }
                Rate = RATE;
            }

            // Runs only while powered and past the delay. Bullets still live when power goes off
            // stop counting down.
            for (int i = 0; i < Bullets.Nodes.Length; i++)
            {
                if (Bullets.Nodes[i].Active)
                {
                    Bullets.Nodes[i].Item.TimeToLive -= Time.deltaTime;
                    if (Bullets.Nodes[i].Item.TimeToLive <= 0)
                    {
                        // Resetting to 3 before the return means a reused node carries a fresh 3 s
                        // lifetime into its next Get.
                        Bullets.Nodes[i].Item.TimeToLive = 3;
                        Bullets.Return(Bullets.Nodes[i]);
                    }
                }
            }
        }
				
	}
}
