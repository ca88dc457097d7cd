/*
 * Runs a launch mini-game. A tracked object slides along a start strip until the angle button
 * stops it, the power button fixes a motor speed from a power meter, and pressing both turns on a
 * hinge-joint motor on the launcher. Awake loads saved bonus data and caches scene objects, then
 * builds signs, pools of stars and bouncy platforms, and the launcher, box, boost and floor
 * settings from the shop upgrades' current values. Update drives the launch sequence, boosts, live
 * stats, star spawning and recycling, and the end of a run, while LateUpdate scales and moves the
 * View to follow the tracker. A run that stops short of 5000 turns its stats into stars through an
 * animated overview and then the shop; closing the shop saves and reloads the scene so the new
 * upgrade values apply.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;

public class BonusGame : Game
{
    /// <summary>
    /// Bounce material for the track wall, loaded in InitFloorMaterial from the bounce-force
    /// upgrade's value.
    /// </summary>
    PhysicsMaterial2D FloorMaterial;
    /// <summary>
    /// Done is set once the run has ended after a second at rest; Win is set with it only when
    /// Distance passed 5000. Neither is cleared until the scene reloads.
    /// </summary>
    public bool Done;
    public bool Win;
    /// <summary>
    /// Seconds the tracker's speed has stayed at or below 0.01; reset to zero on any faster frame,
    /// and the run ends when it reaches 1.
    /// </summary>
    private float DoneTimer;
    /// <summary>
    /// Run statistics updated each frame after launch: Distance, Altitude and MaxVelocity keep
    /// their highest values, Duration accumulates time, and CurrentSpeed is the latest speed.
    /// </summary>
    public int StarsCollected;
    public float CurrentSpeed;
    public float Distance;
    public float Altitude;
    public float Duration;
    public float MaxVelocity;
    /// <summary>
    /// Its parent is the object moved during the pre-launch slide; Tracker itself supplies the
    /// position and Rigidbody2D used for stats, boosts, star spawning and the view.
    /// </summary>
    public GameObject Tracker;
    PowerMeter PowerMeter;
    float PowerValue;
    /// <summary>
    /// PowerSet and AngleSet latch the first press of each button, and Launched latches once both
    /// have been pressed; none of them is reset before a scene reload.
    /// </summary>
    bool PowerSet;
    bool AngleSet;
    public bool Launched;
    List<Sign> Signs;
    /// <summary>
    /// Both pools are created with 300 nodes; stars are taken and returned during play, while
    /// platforms are only placed once at load.
    /// </summary>
    Pool<BonusGameStar> Stars;
    Pool<BonusGameBouncyPlatform> Platforms;
    /// <summary>
    /// Five '+n' labels used in turn, chosen by CurrentPlus.
    /// </summary>
    BonusPlusText PlusText1;
    BonusPlusText PlusText2;
    BonusPlusText PlusText3;
    BonusPlusText PlusText4;
    BonusPlusText PlusText5;

    /// <summary>
    /// Horizontal limits of the pre-launch slide; past either one the tracker is put back on the
    /// limit and turns around.
    /// </summary>
    public float MinX;
    public float MaxX;
    Vector2 StartPosition;
    Button ButtonAngle;
    Button ButtonPower;
    Text StarText;
    GameObject InfoPanel;
    GameObject ShopPanel;
    GameObject OverviewPanel;
    GameObject DataPanel;
    GameObject LevelSelectPanel;

    GameObject BoostPanel;
    GameObject WinPanel;

    GameObject Boost1;
    GameObject Boost2;
    GameObject Boost3;
    GameObject Indicator;

    BonusOverviewItem StarsCollectedOverview;
    BonusOverviewItem DistanceOverview;
    BonusOverviewItem AltitudeOverview;
    BonusOverviewItem DurationOverview;
    BonusOverviewItem VelocityOverview;
    BonusOverviewItem TotalOverview;

    Text DistanceText;
    Text AltitudeText;
    Text SpeedText;
    Text DayText;

    /// <summary>
    /// Index 0 to 4 of the next plus label; it wraps back to 0 after 4.
    /// </summary>
    int CurrentPlus;
    /// <summary>
    /// Taps left this run, starting at the touch-boost upgrade's value; each tap boost uses one.
    /// </summary>
    int BoostsLeft;
    /// <summary>
    /// Pre-launch slide speed in units per second.
    /// </summary>
    float MoveSpeed = 5.0f;
    /// <summary>
    /// World y of the ground line; signs stand on it, and heights and the view's framing are
    /// measured from it.
    /// </summary>
    float HorizonHeight = -18.5f;

    /// <summary>
    /// Hinge whose motor fires the launch; it starts as Launcher4's spinner and InitLauncher
    /// replaces it with the active launcher's spinner.
    /// </summary>
    HingeJoint2D ActiveLauncherJoint;
    GameObject Launcher1;
    GameObject Launcher2;
    GameObject Launcher3;
    GameObject Launcher4;

    BonusUpgrade MaxPowerUpgrade;
    BonusUpgrade PowerAccuracyUpgrade;
    BonusUpgrade AngleAccuracyUpgrade;
    BonusUpgrade MagnetDistanceUpgrade;
    BonusUpgrade BounceForceUpgrade;
    BonusUpgrade TouchBoostUpgrade;
    BonusUpgrade LauncherSizeUpgrade;
    GameObject OKButtonOverview;

    BonusUpgrade MagnetPowerUpgrade;

    BoxBase PowerBox;
    BoxBase AngleBox;
    /// <summary>
    /// Stage of the overview animation: 0 to 5 for the five item rows and the total, 6 for the
    /// payout and 7 once paid. It is a float but is only ever given whole numbers.
    /// </summary>
    float StarItem;
    /// <summary>
    /// Stars earned from each statistic, computed once when a failed run ends and paid out at stage
    /// 6.
    /// </summary>
    int DistanceStars;
    int AltitudeStars;
    int DurationStars;
    int VelocityStars;
    /// <summary>
    /// Direction of the pre-launch slide; false moves right.
    /// </summary>
    bool MoveLeft;
    /// <summary>
    /// Last frame's view edges; PrevRight is compared with the new right edge so stars spawn only
    /// as the view advances.
    /// </summary>
    float PrevLeft;
    float PrevRight;

    /// <summary>
    /// When the level starts, hide the editor UI (if it is active).
    /// Then get all game objects as local variables.
    /// </summary>
    void Awake()
    {
        // Bonus data loads first because StarText and DayText below read ApplicationData's bonus
        // fields. Order matters here: the Fader must exist before Initialize moves it to the View,
        // and InitUpgrades runs before the Init calls that read upgrade values.
        ApplicationData.LoadBonusGameData();

        //Get the editor UI
        EditorRefresh = GameObject.Find("EditorRefresh");

        //Create new scene transition object
        this.Fader = ((GameObject)Instantiate(Resources.Load("Fader"))).GetComponent<SpriteRenderer>();

        //If the object was found - make sure it is invisible
        if (EditorRefresh != null)
        {
            EditorRefresh.SetActive(false);
        }

        // Initialize finds View, OverlayPanel and Checking and loads settings; Update and
        // LateUpdate rely on View being set from here.
        Initialize();

        //Get references to all GameObjects
        InitSigns();

        // GameObject.Find only returns active objects, so each panel is looked up while still
        // active and hidden afterwards. Children of hidden panels are then reached with
        // transform.Find, which also finds inactive children.
        ButtonAngle = GameObject.Find("ButtonAngle").transform.GetComponent<Button>();
        ButtonPower = GameObject.Find("ButtonPower").transform.GetComponent<Button>();
        PowerMeter = GameObject.Find("PowerMeter").GetComponent<PowerMeter>();
        // Scene position of the slide parent, where the view stays until launch.
        StartPosition = Tracker.transform.parent.transform.position;
        InfoPanel = GameObject.Find("InfoPanel").gameObject;
        StarText = InfoPanel.transform.Find("Text").GetComponent<Text>();
        StarText.text = "Stars: " + ApplicationData.BonusGameStarCount;
        PlusText1 = InfoPanel.transform.Find("PlusText1").GetComponent<BonusPlusText>();
        PlusText2 = InfoPanel.transform.Find("PlusText2").GetComponent<BonusPlusText>();
        PlusText3 = InfoPanel.transform.Find("PlusText3").GetComponent<BonusPlusText>();
        PlusText4 = InfoPanel.transform.Find("PlusText4").GetComponent<BonusPlusText>();
        PlusText5 = InfoPanel.transform.Find("PlusText5").GetComponent<BonusPlusText>();
        ShopPanel = GameObject.Find("ShopPanel").gameObject;
        ShopPanel.SetActive(false);

        OverviewPanel = GameObject.Find("OverviewPanel").gameObject;
        OverviewPanel.SetActive(false);

        DataPanel = GameObject.Find("DataPanel").gameObject;
        LevelSelectPanel = GameObject.Find("LevelSelectPanel").gameObject;

        WinPanel = GameObject.Find("WinPanel").gameObject;
        WinPanel.SetActive(false);

        BoostPanel = GameObject.Find("BoostPanel").gameObject;
        Boost1 = BoostPanel.transform.Find("Boost1").gameObject;
        Boost2 = BoostPanel.transform.Find("Boost2").gameObject;
        Boost3 = BoostPanel.transform.Find("Boost3").gameObject;

        // The six overview rows are matched by child name, in order: collected stars, distance,
        // altitude, duration, velocity and total.
        StarsCollectedOverview = OverviewPanel.transform.Find("OverviewItemPanel1").GetComponent<BonusOverviewItem>();
        DistanceOverview = OverviewPanel.transform.Find("OverviewItemPanel2").GetComponent<BonusOverviewItem>();
        AltitudeOverview = OverviewPanel.transform.Find("OverviewItemPanel3").GetComponent<BonusOverviewItem>();
        DurationOverview = OverviewPanel.transform.Find("OverviewItemPanel4").GetComponent<BonusOverviewItem>();
        VelocityOverview = OverviewPanel.transform.Find("OverviewItemPanel5").GetComponent<BonusOverviewItem>();
        TotalOverview = OverviewPanel.transform.Find("OverviewItemPanel6").GetComponent<BonusOverviewItem>();
        Indicator = GameObject.Find("Indicator").gameObject;
        Indicator.SetActive(false);

        AltitudeText = DataPanel.transform.Find("AltitudeText").GetComponent<Text>();
        SpeedText = DataPanel.transform.Find("SpeedText").GetComponent<Text>();
        DayText = DataPanel.transform.Find("DayText").GetComponent<Text>();
        DistanceText = DataPanel.transform.Find("DistanceText").GetComponent<Text>();

        // Each BuyPanel child holds one upgrade; which upgrade it becomes is fixed by its Set call
        // in InitUpgrades.
        MaxPowerUpgrade = ShopPanel.transform.Find("BuyPanel1").GetComponent<BonusUpgrade>();
        PowerAccuracyUpgrade = ShopPanel.transform.Find("BuyPanel2").GetComponent<BonusUpgrade>();
        AngleAccuracyUpgrade = ShopPanel.transform.Find("BuyPanel3").GetComponent<BonusUpgrade>();
        MagnetDistanceUpgrade = ShopPanel.transform.Find("BuyPanel4").GetComponent<BonusUpgrade>();
        BounceForceUpgrade = ShopPanel.transform.Find("BuyPanel5").GetComponent<BonusUpgrade>();
        TouchBoostUpgrade = ShopPanel.transform.Find("BuyPanel6").GetComponent<BonusUpgrade>();
        LauncherSizeUpgrade = ShopPanel.transform.Find("BuyPanel7").GetComponent<BonusUpgrade>();
        MagnetPowerUpgrade = ShopPanel.transform.Find("BuyPanel8").GetComponent<BonusUpgrade>();

        // Launcher4's spinner is picked up before the launchers are hidden, so ActiveLauncherJoint
        // holds a joint even when the launcher-size value is outside 1 to 4 and InitLauncher
        // activates none.
        ActiveLauncherJoint = GameObject.Find("Launcher4").transform.Find("Spinner").GetComponent<HingeJoint2D>();
        Launcher1 = GameObject.Find("Launcher1").gameObject;
        Launcher2 = GameObject.Find("Launcher2").gameObject;
        Launcher3 = GameObject.Find("Launcher3").gameObject;
        Launcher4 = GameObject.Find("Launcher4").gameObject;

        // All launchers start hidden; InitLauncher shows only the one matching the launcher-size
        // upgrade.
        Launcher1.SetActive(false);
        Launcher2.SetActive(false);
        Launcher3.SetActive(false);
        Launcher4.SetActive(false);

        PowerBox = GameObject.Find("PowerBox").GetComponent<BoxBase>();
        AngleBox = GameObject.Find("AngleBox").GetComponent<BoxBase>();
        OKButtonOverview = OverviewPanel.transform.Find("ButtonPanel").gameObject;
        OKButtonOverview.SetActive(false);

        // InitUpgrades must come first, because the launcher, boxes, stars and floor all read an
        // upgrade's CurrentValue.
        InitUpgrades();
        InitLauncher();
        InitBoxes();
        InitStars();
        InitPlatforms();
        InitFloorMaterial();
    }

    /// <summary>
    /// Produces a floor with a certain bounce level.
    /// </summary>
    private void InitFloorMaterial()
    {
        // The resource name is built from the bounce-force value, so a value of 2 loads
        // BonusGame/Bounce2; the result becomes the shared material of the track's Wall collider.
        FloorMaterial = Resources.Load("BonusGame/Bounce" + BounceForceUpgrade.CurrentValue) as PhysicsMaterial2D;
        GameObject.Find("Track").transform.Find("Wall").GetComponent<BoxCollider2D>().sharedMaterial = FloorMaterial;
    }

    /// <summary>
    /// Load upgrades into the shop and refresh its displays.
    /// </summary>
    private void InitUpgrades()
    {
        // Binds each panel to its upgrade type; CurrentValue and CurrentCost are read from these
        // panels everywhere else in this class.
        MaxPowerUpgrade.Set(BonusType.Power);
        PowerAccuracyUpgrade.Set(BonusType.PowerAccuracy);
        AngleAccuracyUpgrade.Set(BonusType.AngleAccuracy);
        MagnetDistanceUpgrade.Set(BonusType.MagnetDistance);
        BounceForceUpgrade.Set(BonusType.BounceForce);
        TouchBoostUpgrade.Set(BonusType.TouchBoost);
        LauncherSizeUpgrade.Set(BonusType.LauncherSize);
        MagnetPowerUpgrade.Set(BonusType.MagnetPower);
        // The touch-boost value, truncated to an int, is the number of taps allowed this run.
        BoostsLeft = (int)TouchBoostUpgrade.CurrentValue;
        RefreshBoostPanel();
        // The day shown is one more than the attempts so far, so a first run reads Day 1. Attempts
        // are only counted when a run ends short of 5000.
        DayText.text = "Day " + (ApplicationData.BonusGameAttempts + 1);
    }

    /// <summary>
    /// Load the given launcher and refresh its spinner.
    /// </summary>
    private void InitLauncher()
    {
        // Truncates the launcher-size value and activates launcher 1 to 4, switching
        // ActiveLauncherJoint to that launcher's spinner; any other value keeps every launcher
        // hidden.
        int launcher = (int)LauncherSizeUpgrade.CurrentValue;
        if (launcher == 1)
        {
            Launcher1.SetActive(true);
            ActiveLauncherJoint = Launcher1.transform.Find("Spinner").GetComponent<HingeJoint2D>();
        }
        else if (launcher == 2)
        {
            Launcher2.SetActive(true);
            ActiveLauncherJoint = Launcher2.transform.Find("Spinner").GetComponent<HingeJoint2D>();
        }
        else if (launcher == 3)
        {
            Launcher3.SetActive(true);
            ActiveLauncherJoint = Launcher3.transform.Find("Spinner").GetComponent<HingeJoint2D>();
        }
        else if (launcher == 4)
        {
            Launcher4.SetActive(true);
            ActiveLauncherJoint = Launcher4.transform.Find("Spinner").GetComponent<HingeJoint2D>();
        }
    }

    /// <summary>
    /// Lights one icon per boost left when the count is 1, 2 or 3; other values leave all three
    /// icons off, and at 0 the whole panel is hidden as well.
    /// </summary>
    private void RefreshBoostPanel()
    {
        Boost1.SetActive(false);
        Boost2.SetActive(false);
        Boost3.SetActive(false);
        if (BoostsLeft == 3)
        {
            Boost1.SetActive(true);
            Boost2.SetActive(true);
            Boost3.SetActive(true);
        }
        else if (BoostsLeft == 2)
        {
            Boost1.SetActive(true);
            Boost2.SetActive(true);
        }
        else if (BoostsLeft == 1)
        {
            Boost1.SetActive(true);
        }

        if (BoostsLeft == 0)
        {
            BoostPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Load power and angle forgiveness boxes according to the levels set in load.
    /// </summary>
    private void InitBoxes()
    {
        // Each accuracy value is divided by 10 to size its box. Width is capped at 1.1 and height
        // is not, and the box moves up by half of how far the height exceeds 0.8. A value of 12
        // gives width 1.1, height 1.2 and a shift of 0.2; a value of 8 gives 0.8 by 0.8 with no
        // shift.
        PowerBox.Width = PowerAccuracyUpgrade.CurrentValue / 10;
        PowerBox.Width = Mathf.Min(PowerBox.Width, 1.1f);
        PowerBox.Height = PowerAccuracyUpgrade.CurrentValue / 10;
        PowerBox.transform.position += new Vector3(0, (PowerAccuracyUpgrade.CurrentValue / 10 - 0.8f) / 2);

        AngleBox.Width = AngleAccuracyUpgrade.CurrentValue / 10;
        AngleBox.Width = Mathf.Min(AngleBox.Width, 1.1f);
        AngleBox.Height = AngleAccuracyUpgrade.CurrentValue / 10;
        AngleBox.transform.position += new Vector3(0, (AngleAccuracyUpgrade.CurrentValue / 10 - 0.8f) / 2);
    }

    /// <summary>
    /// Initialize the star pool and prime it with some placed stars.
    /// </summary>
    private void InitStars()
    {
        // Every node is initialised once up front, whether or not it is placed now.
        Stars = new Pool<BonusGameStar>(300);
        for (int i = 0; i < Stars.Nodes.Length; i++)
        {
            Stars.Nodes[i].Item.Initialize();
        }

        // Places up to 60 starting stars, skipping a pass once one node or fewer is free. x is a
        // whole number from 3 to 199, since int Random.Range excludes its maximum, and y lies 1 to
        // 150 above the horizon.
        for (int i = 0; i < 60; i++)
        {
            if (Stars.AvailableCount > 1)
            {
                Pool<BonusGameStar>.Node Node = Stars.Get();
                float PosX = Random.Range(3, 200);
                float PosY = Random.Range(HorizonHeight + 1, HorizonHeight + 150);
                Color StarColour = new Color(1, 0.8901961f, 0f, 1);
                int StarValue = 1;
                // Above y 80 a star becomes red and worth 3 when Random.Range(0, 100 - y) returns
                // 0. At y 90 that is 1 in 10, and from y 99 up the range holds only 0, so every
                // star there is red.
                if (PosY > 80)
                {
                    int Chance = Random.Range(0, Mathf.Max(0, 100 - (int)PosY));
                    if (Chance == 0)
                    {
                        StarColour = ApplicationData.Red;
                        StarValue = 3;
                    }

                }
                else if (PosY > 20)
                {
                    // From y 20 to 80 the same test uses 50 - y for blue stars worth 2. At y 30
                    // that is 1 in 20, and from y 49 to 80 the draw always returns 0, so all those
                    // stars are blue.
                    int Chance = Random.Range(0, Mathf.Max(0, 50 - (int)PosY));
                    if (Chance == 0)
                    {
                        StarColour = ApplicationData.Blue;
                        StarValue = 2;
                    }
                }

                // Magnet distance and power from the upgrades are handed to each star when it is
                // placed.
                Node.Item.Set(new Vector2(PosX, PosY), StarValue, StarColour, MagnetDistanceUpgrade.CurrentValue, MagnetPowerUpgrade.CurrentValue);
            }
        }
    }

    /// <summary>
    /// Initialize the platform pool and prime it with some placed platforms.
    /// </summary>
    private void InitPlatforms()
    {
        // Every platform node is initialised before any is placed.
        Platforms = new Pool<BonusGameBouncyPlatform>(300);
        for (int i = 0; i < Platforms.Nodes.Length; i++)
        {
            Platforms.Nodes[i].Item.Initialize();
        }

        // Loops once per pool slot but takes nodes only while AvailableCount is above 1. Platforms
        // land at whole-number x from 5 to 4749, up to 120 above the horizon.
        for (int i = 0; i < Platforms.Capacity; i++)
        {
            if (Platforms.AvailableCount > 1)
            {
                Pool<BonusGameBouncyPlatform>.Node Node = Platforms.Get();
                float PosX = Random.Range(5, 4750);
                float PosY = Random.Range(HorizonHeight + 1, HorizonHeight + 120);
                Node.Item.Set(new Vector2(PosX, PosY));
            }
        }
    }

    /// <summary>
    /// Displays all the signs showing distances (every 25 meters).
    /// </summary>
    private void InitSigns()
    {
        // The i = 0 pass is skipped through First, so 200 signs are made at 25, 50 and on up to
        // 5000. Each is labelled with its distance and set 0.1 right of its mark on the horizon;
        // the last one lines up with the 5000 win distance in Update.
        Signs = new List<Sign>();
        bool First = true;
        for (int i = 0; i < 201; i++)
        {
            if (First)
            {
                First = false;
                continue;
            }

            Sign NewSign = ((GameObject)Instantiate(Resources.Load("Sign"))).GetComponent<Sign>();
            NewSign.SetSign((i * 25).ToString());
            NewSign.transform.position = new Vector2(i * 25 + 0.1f, HorizonHeight);
            Signs.Add(NewSign);
        }
    }

    /// <summary>
    /// When the level starts, load level data etc.
    /// </summary>
    protected override void Initialize()
    {
        int LevelNumber;

        // When no level is chosen (-1), a numeric scene name is used as the level; a non-numeric
        // name leaves it at -1.
        if (ApplicationData.CurrentLevel == -1)
        {
            if (int.TryParse(SceneManager.GetActiveScene().name, out LevelNumber))
            {
                ApplicationData.CurrentLevel = LevelNumber;
            }
        }
        // Levels go 24 to a world: level 24 gives world 1 and level 25 gives world 2. Level -1
        // gives (-2)/24, which truncates to 0, so world 1.
        ApplicationData.CurrentWorld = ((ApplicationData.CurrentLevel - 1) / 24) + 1;

        //Get all AudioSources
        AudioSources = GetComponents<AudioSource>();

        //Load all settings
        ApplicationData.LoadSettings();
        ApplicationData.LoadMusic();
        ApplicationData.LoadSounds();
        ApplicationData.LoadLevelData();
        ApplicationData.LoadWorldData();
        InitializeAudioSources();
        InitializeTexts();

        // The View's sprite and Overlay are hidden; the View is the object LateUpdate moves and
        // scales to frame the tracker.
        TouchCount = 0;
        View = GameObject.Find("View");
        View.GetComponent<SpriteRenderer>().enabled = false;
        View.transform.Find("Overlay").gameObject.SetActive(false);

        //Move the fader to the players view
        Fader.gameObject.transform.position = View.transform.position;

        //Find the tutorial panel
        TutorialPanel = GameObject.Find("TutorialPanel");

        //If there was one active
        if (TutorialPanel != null)
        {
            //Set text colour to transparent white
            TutorialPanel.transform.Find("Text").GetComponent<Text>().color = new Color(1, 1, 1, 0);
        }

        // Checking and OverlayPanel are found under MainPanel and hidden; OverlayPanel is shown
        // again when a run ends.
        GameObject MainPanel = GameObject.Find("MainPanel");
        Checking = MainPanel.transform.Find("CheckingPanel").GetComponent<Checking>();
        Checking.gameObject.SetActive(false);

        OverlayPanel = MainPanel.transform.Find("OverlayPanel").gameObject;
        OverlayPanel.SetActive(false);

        // LoadBoxes, Dispensers and the box scan in Update use state inherited from Game rather
        // than declared here.
        LoadBoxes();

        //Find the dispensers
        Dispensers = GameObject.FindGameObjectsWithTag("Dispenser");

        //Set the camera clip planes
        Camera.main.farClipPlane = 1000;
        // Near and far planes span -1000 to 1000, so objects at any z in that band stay visible.
        Camera.main.nearClipPlane = -1000;

        //Set the start time of the level
        StartTime = Time.time;

        //Set the current page in the world select menu (Because we already can see it)
        ApplicationData.CurrentPage = Mathf.CeilToInt(ApplicationData.CurrentLevel / 6.0f) - 1;

        //Save all data
        ApplicationData.SaveSettings();
    }

    /// <summary>
    /// Buy a power upgrade when the button is clicked.
    /// </summary>
    public void BuyMaxPowerUpgrade()
    {
        // Nothing here checks the balance; this relies on RefreshShopButtons disabling the upgrade
        // while its cost exceeds the star count. The cost is read at the current level, before the
        // level rises.
        PlayClickSound();
        ApplicationData.BonusGameStarCount -= MaxPowerUpgrade.CurrentCost;
        ApplicationData.BonusGameMaxPowerLevel++;
        MaxPowerUpgrade.SetLevel(ApplicationData.BonusGameMaxPowerLevel);
        RefreshShopButtons();
    }

    /// <summary>
    /// Buy a power accuracy upgrade when the button is clicked.
    /// </summary>
    public void BuyPowerAccuracyUpgrade()
    {
        // Same steps as the power upgrade: pay at the current level, raise the saved level, then
        // refresh.
        PlayClickSound();
        ApplicationData.BonusGameStarCount -= PowerAccuracyUpgrade.CurrentCost;
        ApplicationData.BonusGamePowerAccuracyLevel++;
        PowerAccuracyUpgrade.SetLevel(ApplicationData.BonusGamePowerAccuracyLevel);
        RefreshShopButtons();
    }

    /// <summary>
    /// Buy a angle accuracy upgrade when the button is clicked.
    /// </summary>
    public void BuyAngleAccuracyUpgrade()
    {
        // SetLevel runs before the saved level rises here, but RefreshShopButtons then sets every
        // panel from ApplicationData again, so the panel ends on the new level either way.
        PlayClickSound();
        ApplicationData.BonusGameStarCount -= AngleAccuracyUpgrade.CurrentCost;
        AngleAccuracyUpgrade.SetLevel(ApplicationData.BonusGameAngleAccuracyLevel);
        ApplicationData.BonusGameAngleAccuracyLevel++;
        RefreshShopButtons();
    }

    /// <summary>
    /// Buy a magnet distance upgrade when the button is clicked.
    /// </summary>
    public void BuyMagnetDistanceUpgrade()
    {
        // Magnet distance only reaches stars placed after the next load, because stars receive it
        // when InitStars or Update places them.
        PlayClickSound();
        ApplicationData.BonusGameStarCount -= MagnetDistanceUpgrade.CurrentCost;
        MagnetDistanceUpgrade.SetLevel(ApplicationData.BonusGameMagnetDistanceLevel);
        ApplicationData.BonusGameMagnetDistanceLevel++;
        RefreshShopButtons();
    }

    /// <summary>
    /// Buy a magnet power upgrade when the button is clicked.
    /// </summary>
    public void BuyMagnetPowerUpgrade()
    {
        // Like magnet distance, magnet power is handed to stars only when they are placed.
        PlayClickSound();
        ApplicationData.BonusGameStarCount -= MagnetPowerUpgrade.CurrentCost;
        MagnetPowerUpgrade.SetLevel(ApplicationData.BonusGameMagnetPowerLevel);
        ApplicationData.BonusGameMagnetPowerLevel++;
        RefreshShopButtons();
    }

    /// <summary>
    /// Buy a launcher size  upgrade when the button is clicked.
    /// </summary>
    public void BuyLauncherSizeUpgrade()
    {
        // The larger launcher is only used after CloseShop reloads the scene and InitLauncher
        // reads the new value.
        PlayClickSound();
        ApplicationData.BonusGameStarCount -= LauncherSizeUpgrade.CurrentCost;
        LauncherSizeUpgrade.SetLevel(ApplicationData.BonusGameLauncherSizeLevel);
        ApplicationData.BonusGameLauncherSizeLevel++;
        RefreshShopButtons();
    }

    /// <summary>
    /// Buy a touch boost upgrade when the button is clicked.
    /// </summary>
    public void BuyTouchBoostUpgrade()
    {
        // The extra boosts are read into BoostsLeft by InitUpgrades on the next load.
        PlayClickSound();
        ApplicationData.BonusGameStarCount -= TouchBoostUpgrade.CurrentCost;
        TouchBoostUpgrade.SetLevel(ApplicationData.BonusGameTouchBoostLevel);
        ApplicationData.BonusGameTouchBoostLevel++;
        RefreshShopButtons();
    }

    /// <summary>
    /// Buy a bounce force boost upgrade when the button is clicked.
    /// </summary>
    public void BuyBounceForceUpgrade()
    {
        // The new bounce level picks the wall material in InitFloorMaterial on the next load.
        PlayClickSound();
        ApplicationData.BonusGameStarCount -= BounceForceUpgrade.CurrentCost;
        BounceForceUpgrade.SetLevel(ApplicationData.BonusGameBounceForceLevel);
        ApplicationData.BonusGameBounceForceLevel++;
        RefreshShopButtons();
    }

    /// <summary>
    /// Refreshes the shop buttons so they can't be clicked if the player does not have enough stars.
    /// </summary>
    private void RefreshShopButtons()
    {
        // Syncs every panel to its saved level and redraws it, then disables all eight and
        // re-enables those whose cost is at most the star count; a cost equal to the balance
        // counts as affordable.
        MaxPowerUpgrade.SetLevel(ApplicationData.BonusGameMaxPowerLevel);
        PowerAccuracyUpgrade.SetLevel(ApplicationData.BonusGamePowerAccuracyLevel);
        AngleAccuracyUpgrade.SetLevel(ApplicationData.BonusGameAngleAccuracyLevel);
        MagnetDistanceUpgrade.SetLevel(ApplicationData.BonusGameMagnetDistanceLevel);
        MagnetPowerUpgrade.SetLevel(ApplicationData.BonusGameMagnetPowerLevel);
        LauncherSizeUpgrade.SetLevel(ApplicationData.BonusGameLauncherSizeLevel);
        TouchBoostUpgrade.SetLevel(ApplicationData.BonusGameTouchBoostLevel);
        BounceForceUpgrade.SetLevel(ApplicationData.BonusGameBounceForceLevel);

        MaxPowerUpgrade.Refresh();
        PowerAccuracyUpgrade.Refresh();
        AngleAccuracyUpgrade.Refresh();
        MagnetDistanceUpgrade.Refresh();
        MagnetPowerUpgrade.Refresh();
        LauncherSizeUpgrade.Refresh();
        TouchBoostUpgrade.Refresh();
        BounceForceUpgrade.Refresh();

        // Disabling everything first means a purchase that drops the balance below another
        // upgrade's cost also turns that upgrade off.
        MaxPowerUpgrade.SetEnabled(false);
        PowerAccuracyUpgrade.SetEnabled(false);
        AngleAccuracyUpgrade.SetEnabled(false);
        MagnetDistanceUpgrade.SetEnabled(false);
        MagnetPowerUpgrade.SetEnabled(false);
        LauncherSizeUpgrade.SetEnabled(false);
        TouchBoostUpgrade.SetEnabled(false);
        BounceForceUpgrade.SetEnabled(false);

        if (MaxPowerUpgrade.CurrentCost <= ApplicationData.BonusGameStarCount)
        {
            MaxPowerUpgrade.SetEnabled(true);
        }
        if (PowerAccuracyUpgrade.CurrentCost <= ApplicationData.BonusGameStarCount)
        {
            PowerAccuracyUpgrade.SetEnabled(true);
        }
        if (AngleAccuracyUpgrade.CurrentCost <= ApplicationData.BonusGameStarCount)
        {
            AngleAccuracyUpgrade.SetEnabled(true);
        }
        if (MagnetDistanceUpgrade.CurrentCost <= ApplicationData.BonusGameStarCount)
        {
            MagnetDistanceUpgrade.SetEnabled(true);

        }
        if (MagnetPowerUpgrade.CurrentCost <= ApplicationData.BonusGameStarCount)
        {
            MagnetPowerUpgrade.SetEnabled(true);

        }
        if (LauncherSizeUpgrade.CurrentCost <= ApplicationData.BonusGameStarCount)
        {
            LauncherSizeUpgrade.SetEnabled(true);

        }
        if (TouchBoostUpgrade.CurrentCost <= ApplicationData.BonusGameStarCount)
        {
            TouchBoostUpgrade.SetEnabled(true);

        }
        if (BounceForceUpgrade.CurrentCost <= ApplicationData.BonusGameStarCount)
        {
            BounceForceUpgrade.SetEnabled(true);
        }
    }

    /// <summary>
    /// Moves the view position, according to the tracker, to simulate movement forward.
    /// </summary>
    private void LateUpdate()
    {
        // The target view height Top is the tracker's height above the horizon plus 12, clamped to
        // 17.5 to 175, so y 0 gives 30.5. The target width is 1.5 times Top.
        float PlayerY = Tracker.transform.position.y + 10;
        float Top = PlayerY - HorizonHeight + 2;
        Top = Mathf.Max(Top, 17.5f);
        Top = Mathf.Min(Top, 175);
        // Lerping by 0.12 each frame eases the view toward its target size, so zoom lags behind
        // fast climbs.
        View.transform.localScale = Vector2.Lerp(View.transform.localScale, new Vector2(3 * Top / 2, Top), 0.12f);

        Vector2 Target = Tracker.transform.position;
        // The view's bottom edge sits 3 units below the horizon; with a height of 30.5 the centre
        // is at -18.5 + 15.25 - 3 = -6.25.
        Target.y = HorizonHeight + View.transform.localScale.y / 2 - 3;

        // Before launch the whole target, y included, is the start position, so the view does not
        // follow the slide.
        if (!Launched)
        {
            Target = StartPosition;
        }

        View.transform.position = Target;
    }

    /// <summary>
    /// When star is picked up, play a sound and increment stars collected.
    /// </summary>
    public void SetStarPickedUp(float pitch, int value)
    {
        // Pickups after the run ends are ignored, so StarsCollected stays fixed while the overview
        // animates. Labels are used in turn, so the sixth pickup reuses PlusText1.
        if (!Done)
        {
            StarsCollected += value;
            PlayStarPickedUp(pitch);
            if (CurrentPlus == 0)
            {
                PlusText1.Set(value);
            }
            else if (CurrentPlus == 1)
            {
                PlusText2.Set(value);
            }
            else if (CurrentPlus == 2)
            {
                PlusText3.Set(value);
            }
            else if (CurrentPlus == 3)
            {
                PlusText4.Set(value);
            }
            else if (CurrentPlus == 4)
            {
                PlusText5.Set(value);
            }

            CurrentPlus++;
            if (CurrentPlus > 4)
            {
                CurrentPlus = 0;
            }
        }
    }

    /// <summary>
    /// Play the star sound and show a plus message with the given value.
    /// </summary>
    public void DisplayStarPlusMessage(int value)
    {
        // Shares CurrentPlus with SetStarPickedUp, so both draw from the same label rotation. It
        // plays at pitch 1 and skips the Done check, which lets Update use it for the payout after
        // the run.
        PlayStarPickedUp(1);
        if (CurrentPlus == 0)
        {
            PlusText1.Set(value);
        }
        else if (CurrentPlus == 1)
        {
            PlusText2.Set(value);
        }
        else if (CurrentPlus == 2)
        {
            PlusText3.Set(value);
        }
        else if (CurrentPlus == 3)
        {
            PlusText4.Set(value);
        }
        else if (CurrentPlus == 4)
        {
            PlusText5.Set(value);
        }

        CurrentPlus++;
        if (CurrentPlus > 4)
        {
            CurrentPlus = 0;
        }
    }

    /// <summary>
    /// Hide the panel.
    /// </summary>
    public void CloseOverview()
    {
        // Swaps the overview for the shop. The payout is added at stage 6, before OKButtonOverview
        // is shown, so the affordability check already sees the new total.
        PlayClickSound();
        OverviewPanel.SetActive(false);
        ShopPanel.SetActive(true);
        RefreshShopButtons();
    }

    /// <summary>
    /// Load the scene it was called from.
    /// </summary>
    public override void Restart()
    {
        // Reloads the bonus scene by name, so Awake runs again and rebuilds everything from saved
        // data.
        SceneManager.LoadScene("BonusLevel");
    }

    /// <summary>
    /// Hide the panel.
    /// </summary>
    public void CloseShop()
    {
        PlayClickSound();
        ShopPanel.SetActive(false);
        // Saving before the reload keeps the purchases, since Awake begins by calling
        // LoadBonusGameData.
        ApplicationData.SaveBonusGameData();
        this.Restart();
    }

    /// <summary>
    /// Update method to track movement, check tapping, check level completed and more.
    /// </summary>
    protected override void Update()
    {
        // Refreshed every frame so purchases and the payout show at once.
        StarText.text = "Stars:  " + ApplicationData.BonusGameStarCount;

        // Until loaded, no game logic runs and the fader's alpha is FadeTimer / 0.25, reaching 0
        // when the timer runs out. Color.Lerp clamps its t, so any FadeTimer above 0.25 stays
        // fully black.
        if (!Loaded)
        {
            FadeTimer -= Time.deltaTime;
            if (FadeTimer <= 0)
            {
                Loaded = true;
                FadeTimer = 0;
            }

            this.Fader.color = Color.Lerp(new Color(0, 0, 0, 0), new Color(0, 0, 0, 1), FadeTimer / 0.25f);
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.F5))
            {
                ApplicationData.BonusGameStarCount += 1000;
            }
            if (Input.GetKeyDown(KeyCode.F8))
            {
                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();
            }
            // Once the angle is set, the slide parent's BoxBase gets a downward Direction every
            // frame.
            if (AngleSet)
            {
                Tracker.transform.parent.GetComponent<BoxBase>().Direction = new Vector2(0, -1);
            }

            // Before the angle is set the parent slides at MoveSpeed. Past MaxX or MinX the
            // tracker is put back on the limit and the direction flips, so it bounces between the
            // two.
            if (!AngleSet)
            {
                if (MoveLeft)
                {
                    Tracker.transform.parent.transform.position -= new Vector3(MoveSpeed * Time.deltaTime, 0);
                }
                else
                {
                    Tracker.transform.parent.transform.position += new Vector3(MoveSpeed * Time.deltaTime, 0);
                }

                if (Tracker.transform.position.x > MaxX)
                {
                    Tracker.transform.position = new Vector2(MaxX, Tracker.transform.position.y);
                    MoveLeft = true;
                }

                if (Tracker.transform.position.x < MinX)
                {
                    Tracker.transform.position = new Vector2(MinX, Tracker.transform.position.y);
                    MoveLeft = false;
                }
            }

            // The power press stops the meter and sets the motor speed to the max-power value
            // times the meter reading; for example, 600 times 0.5 gives 300. The motor is assigned
            // with useMotor off, so nothing spins until both buttons are pressed.
            if (!PowerSet && ButtonPower.Triggered)
            {
                PowerSet = true;
                PowerMeter.Stop();
                PowerValue = PowerMeter.Value;
                JointMotor2D SpinnerMotor = new JointMotor2D();
                SpinnerMotor.maxMotorTorque = 1000000;
                SpinnerMotor.motorSpeed = MaxPowerUpgrade.CurrentValue * PowerValue;
                ActiveLauncherJoint.motor = SpinnerMotor;
                ActiveLauncherJoint.useMotor = false;
            }

            if (!AngleSet && ButtonAngle.Triggered)
            {
                AngleSet = true;
            }

            // Launch needs both buttons triggered. Turning the motor on starts the spinner, and
            // Launched makes the view follow the tracker instead of StartPosition.
            if (!Launched && ButtonAngle.Triggered && ButtonPower.Triggered)
            {
                ActiveLauncherJoint.useMotor = true;
                Launched = true;
            }

            if (Launched && !Done)
            {
                // Each tap in flight spends one boost on an impulse of (50, 120), until BoostsLeft
                // reaches 0.
                if (Input.GetMouseButtonDown(0) && BoostsLeft > 0)
                {
                    Tracker.GetComponent<Rigidbody2D>().AddForce(new Vector2(50, 120), ForceMode2D.Impulse);
                    BoostsLeft--;
                    RefreshBoostPanel();
                }

                // At y 155 the view is at its 175 cap and its top edge is -18.5 + 175 - 3 = 153.5,
                // so the tracker is out of frame; the indicator is held at y 150 at the tracker's
                // x.
                if (Tracker.transform.position.y > 155)
                {
                    Indicator.SetActive(true);
                    Indicator.transform.position = new Vector2(Tracker.transform.position.x, 150);
                }
                else
                {
                    Indicator.SetActive(false);
                }

                // Height is measured from the horizon. The labels show truncated values, and the
                // speed label shows the Rigidbody2D's velocity magnitude.
                CurrentSpeed = Tracker.GetComponent<Rigidbody2D>().velocity.magnitude;
                float Height = Tracker.transform.position.y - HorizonHeight;
                Distance = Mathf.Max(Distance, Tracker.transform.position.x);
                Altitude = Mathf.Max(Altitude, Height);
                Duration += Time.deltaTime;
                MaxVelocity = Mathf.Max(MaxVelocity, CurrentSpeed);
                SpeedText.text = (int)CurrentSpeed + " km/h";
                AltitudeText.text = ((int)Height).ToString() + " m";
                DistanceText.text = ((int)Distance).ToString() + " m";
                // Falling more than 50 below the horizon zeroes the velocity, so the stop timer
                // can end the run.
                if (Height < -50)
                {
                    CurrentSpeed = 0;
                    Tracker.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                }

                // The run only ends after a full second at or below 0.01; any faster frame resets
                // the timer.
                if (CurrentSpeed <= 0.01f)
                {
                    DoneTimer += Time.deltaTime;
                    if (DoneTimer >= 1)
                    {
                        // Passing 5000 counts as a win: the win panel replaces the stats, and no
                        // stars, records or attempts are processed.
                        if (Distance > 5000)
                        {
                            Done = true;
                            Win = true;
                            WinPanel.SetActive(true);
                            DataPanel.SetActive(false);
                            OverlayPanel.SetActive(true);
                        }
                        else
                        {
                            Done = true;
                            OverviewPanel.SetActive(true);
                            DataPanel.SetActive(false);
                            // Each statistic is truncated and then integer-divided. 1000 m gives
                            // 40, 60 m of altitude gives 10, 20 s gives 6 and a top speed of 45
                            // gives 4.
                            DistanceStars = (int)Distance / 25;
                            AltitudeStars = (int)Altitude / 6;
                            DurationStars = (int)Duration / 3;
                            VelocityStars = (int)MaxVelocity / 10;
                            // Row star counts start at 0, and each row gets its target through Set
                            // so it can count up when animated below.
                            StarsCollectedOverview.Stars.text = "0";
                            DistanceOverview.Stars.text = "0";
                            AltitudeOverview.Stars.text = "0";
                            DurationOverview.Stars.text = "0";
                            VelocityOverview.Stars.text = "0";
                            TotalOverview.Stars.text = "0";
                            StarsCollectedOverview.Value.text = StarsCollected.ToString() + " stars  = ";
                            DistanceOverview.Value.text = ((int)Distance).ToString() + " meters  = ";
                            AltitudeOverview.Value.text = ((int)Altitude).ToString() + " meters  = ";
                            DurationOverview.Value.text = ((int)Duration).ToString() + " seconds  = ";
                            VelocityOverview.Value.text = ((int)MaxVelocity).ToString() + " km/h  = ";
                            StarsCollectedOverview.Set(StarsCollected);
                            DistanceOverview.Set(DistanceStars);
                            AltitudeOverview.Set(AltitudeStars);
                            DurationOverview.Set(DurationStars);
                            VelocityOverview.Set(VelocityStars);
                            // The total row gets the sum of all five figures, including stars
                            // picked up in flight.
                            TotalOverview.StarCount = DistanceStars + AltitudeStars + DurationStars + VelocityStars + StarsCollected;
                            TotalOverview.Total = true;

                            // Attempts rise only on runs that end short of 5000, which advances
                            // the Day label on the next load. Each record is compared with the
                            // truncated value, and its row is flagged when beaten.
                            ApplicationData.BonusGameAttempts++;
                            if (ApplicationData.BonusGameMaxDistance < (int)Distance)
                            {
                                DistanceOverview.ShowRecord();
                                ApplicationData.BonusGameMaxDistance = (int)Distance;
                            }

                            if (ApplicationData.BonusGameMaxDuration < (int)Duration)
                            {
                                DurationOverview.ShowRecord();
                                ApplicationData.BonusGameMaxDuration = (int)Duration;
                            }

                            if (ApplicationData.BonusGameMaxHeight < (int)Altitude)
                            {
                                AltitudeOverview.ShowRecord();
                                ApplicationData.BonusGameMaxHeight = (int)Altitude;
                            }

                            if (ApplicationData.BonusGameMaxSpeed < (int)MaxVelocity)
                            {
                                VelocityOverview.ShowRecord();
                                ApplicationData.BonusGameMaxSpeed = (int)MaxVelocity;
                            }


                            if (ApplicationData.BonusGameMaxStarsCollected < StarsCollected)
                            {
                                StarsCollectedOverview.ShowRecord();
                                ApplicationData.BonusGameMaxStarsCollected = StarsCollected;
                            }

                            BoostPanel.SetActive(false);
                            LevelSelectPanel.SetActive(false);
                            OverlayPanel.SetActive(true);
                        }
                    }
                }
                else
                {
                    DoneTimer = 0;
                }
            }

            // Runs every frame after a failed run. All five item rows are switched off and only
            // the row for the current stage is animated, so the rows count up one after another.
            if (Done && !Win)
            {
                StarsCollectedOverview.Animating = false;
                DistanceOverview.Animating = false;
                AltitudeOverview.Animating = false;
                DurationOverview.Animating = false;
                VelocityOverview.Animating = false;

                // A stage advances as soon as its row reports Done, so several stages can pass in
                // one frame; once started, the total row is never switched off again.
                if (StarItem == 0)
                {
                    StarsCollectedOverview.Animating = true;
                    if (StarsCollectedOverview.Done)
                    {
                        StarItem = 1;
                    }
                }
                if (StarItem == 1)
                {
                    DistanceOverview.Animating = true;
                    if (DistanceOverview.Done)
                    {
                        StarItem = 2;
                    }
                }
                if (StarItem == 2)
                {
                    AltitudeOverview.Animating = true;
                    if (AltitudeOverview.Done)
                    {
                        StarItem = 3;
                    }
                }

                if (StarItem == 3)
                {
                    DurationOverview.Animating = true;
                    if (DurationOverview.Done)
                    {
                        StarItem = 4;
                    }
                }

                if (StarItem == 4)
                {
                    VelocityOverview.Animating = true;
                    if (VelocityOverview.Done)
                    {
                        StarItem = 5;
                    }
                }

                if (StarItem == 5)
                {
                    TotalOverview.Animating = true;

                    if (TotalOverview.Done)
                    {
                        StarItem = 6;
                    }
                }

                else if (StarItem == 6)
                {
                    // Because this is an else of the stage-5 test, the payout waits one frame
                    // after the total finishes. It adds the five figures to the balance, shows
                    // them as a plus label, and moves to stage 7 so it never repeats, before
                    // showing OK and saving.
                    ApplicationData.BonusGameStarCount += DistanceStars + AltitudeStars + DurationStars + VelocityStars + StarsCollected;
                    DisplayStarPlusMessage(DistanceStars + AltitudeStars + DurationStars + VelocityStars + StarsCollected);
                    StarItem++;
                    OKButtonOverview.SetActive(true);
                    ApplicationData.SaveBonusGameData();
                }

                // The value labels are rewritten every frame with the final figures.
                StarsCollectedOverview.Value.text = StarsCollected.ToString() + " stars  = ";
                DistanceOverview.Value.text = ((int)Distance).ToString() + " meters  = ";
                AltitudeOverview.Value.text = ((int)Altitude).ToString() + " meters  = ";
                DurationOverview.Value.text = ((int)Duration).ToString() + " seconds  = ";
                VelocityOverview.Value.text = ((int)MaxVelocity).ToString() + " km/h  = ";
            }

            // While not failed, a second with bad boxes, nothing touchable and every box resting
            // sets LevelFail; any other frame resets LoseTimer to 1.
            if (!LevelFail)
            {
                if (BadCount > 0 && TouchableCount == 0 && IsAllResting())
                {
                    LoseTimer -= Time.deltaTime;
                    if (LoseTimer <= 0 && !LevelFail)
                    {
                        LevelFail = true;
                    }
                }
                else
                {
                    LoseTimer = 1.0f;
                }
                // LastRemovedTimer counts down, and once it runs out RemovedLocation is cleared to
                // zero.
                if (LastRemovedTimer > 0)
                {
                    LastRemovedTimer -= Time.deltaTime;
                }
                else
                {
                    RemovedLocation = Vector3.zero;
                }
                //Find fastest box
                float FastestSpeed = 0;
                float SecondFastestSpeed = 0;
                FastestBox = null;
                SecondFastestBox = null;
                // Ranks the two fastest box bodies above speed 0.12. Speeds 1, 3 and 2 end with 3
                // fastest and 2 second, because 2 fails the first test and beats the runner-up 1.
                for (int i = 0; i < Boxes.Count; i++)
                {
                    float Speed = Boxes[i].transform.Find("Body").GetComponent<Rigidbody2D>().velocity.magnitude;
                    if (Speed > 0.12f && Speed > FastestSpeed)
                    {
                        // The old fastest becomes the runner-up.
                        SecondFastestSpeed = FastestSpeed;
                        SecondFastestBox = FastestBox;
                        FastestSpeed = Speed;
                        FastestBox = Boxes[i];
                    }
                    else if (Speed > 0.12f && Speed > SecondFastestSpeed)
                    {
                        SecondFastestSpeed = Speed;
                        SecondFastestBox = Boxes[i];
                    }
                }
            }
        }

        // This runs outside the loaded check, so it also happens during the fade. A star spawns
        // when the view's right edge moved more than 0.5 right since last frame, on an even
        // chance, and while more than one node is free. It lands 175 to 200 past the tracker, from
        // 1 above the horizon up to y 280.
        float ViewLeft = this.View.transform.position.x - this.View.transform.localScale.x / 2;
        float ViewRight = this.View.transform.position.x + this.View.transform.localScale.x / 2;
        if ((ViewRight - 0.5f) > PrevRight && Random.Range(0, 2) == 0 && Stars.AvailableCount > 1)
        {
            Pool<BonusGameStar>.Node Node = Stars.Get();

            float NewPosX = Random.Range(Tracker.transform.position.x + 175, Tracker.transform.position.x + 200);
            float NewPosY = Random.Range(HorizonHeight + 1, 280);
            Color StarColour = new Color(1, 0.8901961f, 0f, 1);
            int StarValue = 1;
            // Colour and value follow the same y bands as InitStars; since y can reach 280 here,
            // every star from y 99 up is red.
            if (NewPosY > 80)
            {
                int Chance = Random.Range(0, Mathf.Max(0, 100 - (int)NewPosY));
                if (Chance == 0)
                {
                    StarColour = ApplicationData.Red;
                    StarValue = 3;
                }

            }
            else if (NewPosY > 20)
            {
                int Chance = Random.Range(0, Mathf.Max(0, 50 - (int)NewPosY));
                if (Chance == 0)
                {
                    StarColour = ApplicationData.Blue;
                    StarValue = 2;
                }
            }

            Node.Item.Set(new Vector2(NewPosX, NewPosY), StarValue, StarColour, MagnetDistanceUpgrade.CurrentValue, MagnetPowerUpgrade.CurrentValue);
        }

        // Active stars more than 200 behind the tracker go back to the pool and are told to
        // return, freeing nodes for spawning ahead.
        for (int i = 0; i < Stars.Nodes.Length; i++)
        {
            if (Stars.Nodes[i].Active)
            {
                if (Stars.Nodes[i].Item.GO.transform.position.x < Tracker.transform.position.x - 200)
                {
                    Stars.Return(Stars.Nodes[i]);
                    Stars.Nodes[i].Item.Return();
                }
            }
        }

        // Stored for the next frame's edge comparison.
        PrevLeft = ViewLeft;
        PrevRight = ViewRight;
    }

    public void ReturnToMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void ReturnToWorldSelect()
    {
        SceneManager.LoadScene("WorldSelect");
    }

    private void SetCompletedWithBonusPanel()
    {
        OnParPanel.SetActive(true);
        LevelCompletePanel.SetActive(false);

        Awards = new List<StarAward>();
        Awards.Add(OnParPanel.transform.Find("CompletedStar").GetComponent<StarAward>());

        if (!this.HasCompletedStar)
        {
            OnParPanel.transform.Find("CompletedStar").transform.Find("Ghost").gameObject.SetActive(false);
        }

        if (TouchCount > ApplicationData.LevelData[ApplicationData.CurrentLevel].Par)
        {
            OnParPanel.transform.Find("ParPanel").GetComponent<Image>().color = ApplicationData.Red;
        }
        else
        {
            Awards.Add(OnParPanel.transform.Find("ParStar").GetComponent<StarAward>());
            OnParPanel.transform.Find("ParPanel").GetComponent<Image>().color = ApplicationData.Green;
        }

        if (!this.HasParStar)
        {
            OnParPanel.transform.Find("ParStar").transform.Find("Ghost").gameObject.SetActive(false);
        }

        if (StarCollected)
        {
            Awards.Add(OnParPanel.transform.Find("BonusStar").GetComponent<StarAward>());
            OnParPanel.transform.Find("BonusPanel").GetComponent<Image>().color = ApplicationData.Green;
        }
        else
        {
            OnParPanel.transform.Find("BonusPanel").GetComponent<Image>().color = ApplicationData.Red;
        }

        if (!this.HasBonusStar)
        {
            OnParPanel.transform.Find("BonusStar").transform.Find("Ghost").gameObject.SetActive(false);
        }
    }

    //Set the 'complete' panel as active
    private void SetCompletedPanel()
    {
        OnParPanel.SetActive(false);
        LevelCompletePanel.SetActive(true);

        Awards = new List<StarAward>();
        Awards.Add(LevelCompletePanel.transform.Find("CompletedStar").GetComponent<StarAward>());

        if (!this.HasCompletedStar)
        {
            LevelCompletePanel.transform.Find("CompletedStar").transform.Find("Ghost").gameObject.SetActive(false);
        }
        if (!this.HasParStar)
        {
            LevelCompletePanel.transform.Find("OverParStar").transform.Find("Ghost").gameObject.SetActive(false);
        }

        if (TouchCount > ApplicationData.LevelData[ApplicationData.CurrentLevel].Par)
        {
            LevelCompletePanel.transform.Find("OverParPanel").GetComponent<Image>().color = ApplicationData.Red;
        }
        else
        {
            Awards.Add(LevelCompletePanel.transform.Find("OverParStar").GetComponent<StarAward>());
            LevelCompletePanel.transform.Find("OverParPanel").GetComponent<Image>().color = ApplicationData.Green;
        }
        LevelCompletePanel.transform.Find("CompletedPanel").GetComponent<Image>().color = ApplicationData.Green;
    }
}
