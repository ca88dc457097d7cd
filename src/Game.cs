/*
 * Runs one puzzle level scene: on Awake it loads the shared settings, audio and level records held
 * in ApplicationData, wires up the result panels and buttons, and counts the good, bad and
 * touchable boxes and walls. Play input is not read here; TouchCount, SetStarPickedUp, RemoveBox
 * and RemoveWall are public entry points, and each removal recounts the objects so that losing a
 * good object sets LevelFail. Each frame Update fades the scene in, then looks for a loss (bad
 * objects left but nothing touchable) or a win (no bad objects left), each only after every body
 * has come to rest for a short timer. A win picks a message from the lists built in
 * InitializeTexts, saves the best score and bonus to PlayerPrefs, and lights the earned stars one
 * at a time before the buttons unlock.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.IO;

/// <summary>
/// Level controller attached to one object in each level scene. Awake must run before Update,
/// because Update reads the panels, lists and audio sources that Initialize fills in.
/// </summary>
public class Game : MonoBehaviour
{
    #region Members
    /// <summary>
    /// Persistent object that carries the music; InitializeAudioSources finds it or creates it.
    /// </summary>
    protected GameObject MusicPlayer;
    protected AudioSource MusicSource;
    /// <summary>
    /// Sound effect slots filled by InitializeAudioSources: 0 pop, 1 click, 2 to 9 success, 10 to
    /// 17 fail, 18 star pickup. The Play methods index into this array by those positions, so the
    /// layout must stay in step with them.
    /// </summary>
    protected AudioSource[] AudioSources;
    /// <summary>
    /// Full-screen sprite loaded in Awake; Update drives its alpha from black down to clear while
    /// the level fades in.
    /// </summary>
    public SpriteRenderer Fader;

    /// <summary>
    /// Becomes true once FadeTimer has run out; until then Update does nothing but the fade.
    /// </summary>
    protected bool Loaded = false;
    /// <summary>
    /// Seconds left in the fade-in. Update divides it by 0.25, so changing the starting value
    /// without changing that divisor would make the fade start partly transparent or clamp for a
    /// while.
    /// </summary>
    protected float FadeTimer = 0.25f;

    protected Color TutorialTextColor = new Color(1, 1, 1, 1);
    /// <summary>
    /// Seconds to wait before the tutorial text starts to fade in.
    /// </summary>
    protected float TutorialTextDelay = 0.25f;
    protected float TutorialTextSpeed = 0.15f;

    /// <summary>
    /// Panel shown while the win countdown runs and hidden again when the countdown stops or
    /// finishes.
    /// </summary>
    protected Checking Checking;

    /// <summary>
    /// Seconds between lighting one earned star and the next; reset to 0.5 after each star.
    /// </summary>
    protected float AwardTimer = 0.5f;
    /// <summary>
    /// Win countdown. It starts at 1.3 seconds, but each time the bodies stop resting Update resets
    /// it to 2 seconds.
    /// </summary>
    protected float WinTimer = 1.3f;
    /// <summary>
    /// Loss countdown, reset to 1 second on every frame in which the loss condition does not hold.
    /// </summary>
    protected float LoseTimer = 1f;
    /// <summary>
    /// Seconds for which RemovedLocation stays set after a box is removed; when it reaches zero
    /// Update clears RemovedLocation.
    /// </summary>
    protected float LastRemovedTimer = 0.4f;

    /// <summary>
    /// Guards the failure message so the fail sound, the text and FailCount change only once per
    /// failure.
    /// </summary>
    protected bool MessageDisplayed = false;
    /// <summary>
    /// Par touch count for the current level, copied from LevelData in InitializeStatus.
    /// </summary>
    protected int Par;
    /// <summary>
    /// Best earlier result on this level, read from PlayerPrefs by InitializeStatus; it picks which
    /// message lists are used.
    /// </summary>
    public LevelStatus Status = LevelStatus.NotPlayed;

    /// <summary>
    /// Point 1.5 units below the last removed box, or Vector3.zero once LastRemovedTimer has run
    /// out.
    /// </summary>
    public Vector3 RemovedLocation = Vector3.zero;

    /// <summary>
    /// Time.time at the end of Initialize; the win step subtracts it to get TotalTime.
    /// </summary>
    protected float StartTime = 0f;
    /// <summary>
    /// Touches made on this level. It is compared with Par for the level text, the messages, the
    /// par star and the saved score.
    /// </summary>
    public int TouchCount = 0;
    protected Text Text;
    /// <summary>
    /// Progress of the tutorial text fade from 0 to 1. Update adds five times deltaTime each frame,
    /// so the fade takes 0.2 seconds.
    /// </summary>
    protected float TutorialTextChange = 0f;
    public GameObject Touched = null;

    // Panels
    protected GameObject MessageBackground;
    protected GameObject BackgroundPanel;
    protected GameObject NextLevelPanel;
    protected GameObject LevelDataPanel;
    protected GameObject OverlayPanel;
    protected GameObject MessagePanel;
    protected GameObject TutorialPanel;
    protected GameObject OnParPanel;
    protected GameObject LevelCompletePanel;
    protected GameObject View;
    protected GameObject NextLevelButton;
    protected GameObject RestartLevelButton;
    protected GameObject LevelSelectButton;

    /// <summary>
    /// Number of good boxes and walls recorded at load. Later recounts compare against it to detect
    /// a lost good object.
    /// </summary>
    protected int GoodCount = 0;
    /// <summary>
    /// Bad and Solid boxes plus Bad walls still in the level; the level can only be won when this
    /// reaches zero.
    /// </summary>
    protected int BadCount = 0;

    /// <summary>
    /// Set once the win countdown finishes. From then on Update runs only the star award sequence.
    /// </summary>
    public bool LevelWin = false;
    /// <summary>
    /// Set when a good object is lost or the loss countdown finishes; while it is set and the level
    /// is not won, Update shows the failure message.
    /// </summary>
    public bool LevelFail = false;

    /// <summary>
    /// The two boxes with the highest body speeds above 0.12 in the current frame, or null when
    /// fewer boxes move that fast. Update recomputes both every frame.
    /// </summary>
    public GameObject FastestBox = null;
    public GameObject SecondFastestBox = null;

    /// <summary>
    /// Distinct objects tagged Box and Wall found at load. RemoveBox and RemoveWall shrink these
    /// lists, and UpdateObjects counts from them.
    /// </summary>
    public List<GameObject> Boxes = null;
    public List<GameObject> Walls = null;

    /// <summary>
    /// Objects tagged Dispenser. Outside the special-cased levels, IsAllResting treats any powered
    /// dispenser as motion.
    /// </summary>
    public GameObject[] Dispensers = null;

    /// <summary>
    /// Seconds from the end of Initialize until the win was confirmed.
    /// </summary>
    public float TotalTime = 0f;
    public GameObject EditorRefresh = null;

    /// <summary>
    /// Set by SetStarPickedUp. It decides the bonus star at the win and the bonus digit written by
    /// SaveData.
    /// </summary>
    protected bool StarCollected = false;

    /// <summary>
    /// Neutral and Bad boxes and walls left. When it is zero but BadCount is not, no more progress
    /// is possible and the loss countdown runs.
    /// </summary>
    public int TouchableCount = 0;

    /// <summary>
    /// Delay before a hidden tutorial hand is shown. It is never reset, so once it has run out a
    /// hidden hand is shown again on the next frame.
    /// </summary>
    private float HandTimer = 1.5f;

    /// <summary>
    /// Makes NextLevel act on only the first press, so CurrentLevel cannot be advanced twice before
    /// the new scene loads.
    /// </summary>
    private bool NextPressedAlready = false;

    /// <summary>
    /// Stars still waiting to light up after a win, in panel order. Update lights and removes the
    /// first one each AwardTimer period.
    /// </summary>
    protected List<StarAward> Awards = null;

    /// <summary>
    /// Pitch for the next star sound. It rises by 0.15 per star, so three stars play at 0.9, 1.05
    /// and 1.2.
    /// </summary>
    protected float currentpitch = 0.9f;
    /// <summary>
    /// Stars already earned in earlier plays, read from PlayerPrefs. When one is false, the
    /// matching star's Ghost child is hidden on the result panel.
    /// </summary>
    protected bool HasCompletedStar = false;
    protected bool HasParStar = false;
    protected bool HasBonusStar = false;

    /// <summary>
    /// Pointing hand for tutorials. PlayPopSound hides it and clears this reference, which also
    /// stops Update's hand timer.
    /// </summary>
    public Hand TutorialHand = null;
    #endregion

    #region Methods

    /// <summary>
    /// Finds and deactivates EditorRefresh if the scene has one, creates the fader from the Fader
    /// resource, then runs Initialize. The fader must exist before Initialize, which moves it onto
    /// the View position.
    /// </summary>
    private void Awake()
    {
        EditorRefresh = GameObject.Find("EditorRefresh");
        Fader = ((GameObject)GameObject.Instantiate(Resources.Load("Fader"))).GetComponent<SpriteRenderer>();

        if (EditorRefresh != null)
            EditorRefresh.SetActive(false);

        Initialize();
    }

    /// <summary>
    /// Marks the bonus star as collected and plays the pickup sound at normal pitch.
    /// </summary>
    public void SetStarPickedUp()
    {
        StarCollected = true;

        this.PlayStarPickedUp(1);
    }

    #region Sounds

    /// <summary>
    /// Plays the star sound in slot 18 at the given pitch, using the current sound volume setting.
    /// </summary>
    public void PlayStarPickedUp(float pitch)
    {
        AudioSources[18].pitch = pitch;
        AudioSources[18].volume = ApplicationData.SoundValue;
        AudioSources[18].Play();
    }

    /// <summary>
    /// Hides the tutorial hand and drops the reference before playing slot 0, so the hand does not
    /// come back after this sound.
    /// </summary>
    public void PlayPopSound()
    {
        if (TutorialHand != null)
        {
            TutorialHand.Show = false;
            TutorialHand = null;
        }

        AudioSources[0].volume = ApplicationData.SoundValue;
        AudioSources[0].Play();
    }

    public void PlayClickSound()
    {
        AudioSources[1].volume = ApplicationData.SoundValue;
        AudioSources[1].Play();
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so this picks one of slots 2 to 9,
    /// the eight success clips, with a random pitch between 0.85 and 1.1.
    /// </summary>
    public void PlaySuccessSound()
    {
        int index = UnityEngine.Random.Range(2, 10);

        AudioSources[index].volume = ApplicationData.SoundValue;
        AudioSources[index].pitch = UnityEngine.Random.Range(0.85f, 1.1f);
        AudioSources[index].Play();
    }

    public void PlayFailSound()
    {
        // Picks one of slots 10 to 17, the eight fail clips, in the same way as the success sound.
        int index = UnityEngine.Random.Range(10, 18);
        AudioSources[index].volume = ApplicationData.SoundValue;
        AudioSources[index].pitch = UnityEngine.Random.Range(0.85f, 1.1f);
        AudioSources[index].Play();
    }
    #endregion

    /// <summary>
    /// Captures the main camera view to a PNG named after the active scene, without the UI canvas.
    /// </summary>
    protected void TakeScreenshot()
    {
        // Zoom, hide canvas, take screenshot, show canvas.
        GameObject.Find("Main Camera").GetComponent<CameraZoom>().Set();

        GameObject canvas = GameObject.Find("Canvas");
        canvas.SetActive(false);

        // The camera renders into this render texture, and ReadPixels copies the active render
        // texture into the Texture2D.
        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
        Texture2D renderResult = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        renderResult.wrapMode = TextureWrapMode.Clamp;

        Camera.main.targetTexture = rt;
        Camera.main.Render();

        RenderTexture.active = rt;
        renderResult.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);

        // The camera target and the active render texture must both be cleared before the textures
        // are destroyed, or the camera would keep rendering into a destroyed texture.
        Camera.main.targetTexture = null;
        RenderTexture.active = null;

        canvas.SetActive(true);

        byte[] image = renderResult.EncodeToPNG();
        // Both textures are released once the image is taken, so shots do not pile up.
        Destroy(rt);
        Destroy(renderResult);
        // A relative path, so the file goes into the process working directory.
        File.WriteAllBytes(SceneManager.GetActiveScene().name + ".png", image);
    }

    /// <summary>
    /// Prepares the scene in a fixed order: level numbers, then the ApplicationData loads, then
    /// audio, status and texts, then the UI lookups and object counts. InitializeStatus and the
    /// level text index LevelData, so LoadLevelData has to come before them.
    /// </summary>
    protected virtual void Initialize()
    {
        // CurrentLevel of -1 means no level was chosen before this scene loaded, so the level
        // number is taken from the scene name. This requires level scenes to be named with plain
        // integers.
        if (ApplicationData.CurrentLevel == -1)
            ApplicationData.CurrentLevel = int.Parse(SceneManager.GetActiveScene().name);

        // 24 levels per world with integer division: level 24 gives (23/24)+1 = 1, and level 25
        // gives (24/24)+1 = 2.
        ApplicationData.CurrentWorld = ((ApplicationData.CurrentLevel - 1) / 24) + 1;

        this.AudioSources = this.GetComponents<AudioSource>();
        ApplicationData.LoadSettings();
        ApplicationData.LoadMusic();
        ApplicationData.LoadSounds();
        ApplicationData.LoadLevelData();
        ApplicationData.LoadWorldData();
        this.InitializeAudioSources();
        this.InitializeStatus();
        this.InitializeTexts();

        this.TouchCount = 0;
        this.View = GameObject.Find("View");
        this.View.GetComponent<SpriteRenderer>().enabled = false;
        this.View.transform.Find("Overlay").gameObject.SetActive(false);
        // The fader sits at the View position so it covers what the camera shows.
        Fader.gameObject.transform.position = this.View.transform.position;

        TutorialPanel = GameObject.Find("TutorialPanel");
        if (TutorialPanel != null)
            TutorialPanel.transform.Find("Text").GetComponent<Text>().color = new Color(1, 1, 1, 0f);

        GameObject mainPanel = GameObject.Find("MainPanel");

        this.Checking = GameObject.Find("CheckingPanel").GetComponent<Checking>();
        // The checking panel has to be found while it is still active, because GameObject.Find
        // skips inactive objects; only then is it hidden.
        this.Checking.gameObject.SetActive(false);

        BackgroundPanel = mainPanel.transform.Find("BackgroundPanel").gameObject;
        MessageBackground = BackgroundPanel.transform.Find("Panel").gameObject;
        OnParPanel = mainPanel.transform.Find("OnParPanel").gameObject;
        LevelCompletePanel = mainPanel.transform.Find("LevelCompletePanel").gameObject;
        MessagePanel = BackgroundPanel.transform.Find("MessagePanel").gameObject;
        NextLevelPanel = BackgroundPanel.transform.Find("NextLevelPanel").gameObject;
        OverlayPanel = mainPanel.transform.Find("OverlayPanel").gameObject;
        LevelDataPanel = mainPanel.transform.Find("LevelDataPanel").gameObject;

        // Level number within the world is ((level - 1) % 24) + 1, so level 25 shows as 2-1 and
        // level 48 as 2-24. TouchCount was just zeroed, so this first text reads Par 0/par.
        string levelDataText = "Level " + ApplicationData.CurrentWorld.ToString() + "-" + (((ApplicationData.CurrentLevel - 1) % 24) + 1).ToString()
            + "                " + ApplicationData.LevelData[ApplicationData.CurrentLevel].Description + "                Par " + this.TouchCount.ToString() + "/"
            + ApplicationData.LevelData[ApplicationData.CurrentLevel].Par.ToString();
        LevelDataPanel.transform.Find("Text").GetComponent<Text>().text = levelDataText;
        // Text and Text2 always get the same string, here and in Update.
        LevelDataPanel.transform.Find("Text2").GetComponent<Text>().text = levelDataText;

        NextLevelButton = NextLevelPanel.transform.Find("NextLevelButton").gameObject;
        RestartLevelButton = NextLevelPanel.transform.Find("RestartLevelButton").gameObject;
        LevelSelectButton = NextLevelPanel.transform.Find("LevelSelectButton").gameObject;
        // The lambdas call the methods on this instance. NextLevel has its own guard against
        // repeated presses.
        NextLevelButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => { this.NextLevel(); });
        RestartLevelButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => { this.Restart(); });
        LevelSelectButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => { this.LevelSelection(); });

        RestartLevelButton.SetActive(false);
        NextLevelButton.SetActive(false);
        LevelSelectButton.SetActive(false);

        this.LevelCompletePanel.SetActive(false);
        this.OnParPanel.SetActive(false);
        this.MessagePanel.SetActive(false);
        this.BackgroundPanel.SetActive(false);
        this.NextLevelButton.SetActive(false);
        this.OverlayPanel.SetActive(false);

        if(TutorialPanel != null)
        {
            // Only levels 1 to 14 keep the tutorial panel. For later levels it is hidden and
            // nulled, and Update and the win and fail steps skip it when it is null.
            if (ApplicationData.CurrentLevel > 14)
            {
                TutorialPanel.SetActive(false);
                TutorialPanel = null;
            }
            else
                Text = TutorialPanel.transform.Find("Text").GetComponent<Text>();
        }

        // Counts boxes and walls with load set to true, which records GoodCount as the baseline
        // for detecting loss.
        this.LoadBoxes();
        this.Dispensers = GameObject.FindGameObjectsWithTag("Dispenser");
        Camera.main.farClipPlane = 1000f;
        Camera.main.nearClipPlane = -1000f;

        StartTime = Time.time;

        // Six levels per selection page with pages counted from zero: level 6 gives ceil(1) - 1 =
        // 0, and level 7 gives ceil(1.17) - 1 = 1.
        ApplicationData.CurrentPage = Mathf.CeilToInt((float)ApplicationData.CurrentLevel / 6) - 1;
        ApplicationData.SaveSettings();
    }

    /// <summary>
    /// Adds one AudioSource per effect and maps clips from ApplicationData.AudioClips into the slot
    /// layout the Play methods expect. Clips 1 to 10 are not used here.
    /// </summary>
    protected void InitializeAudioSources()
    {
        // Sound Effects
        AudioSources = new AudioSource[19];
        AudioSource audio = this.gameObject.AddComponent<AudioSource>();
        audio.clip = ApplicationData.AudioClips[0];
        audio.playOnAwake = false;
        AudioSources[0] = audio;

        audio = this.gameObject.AddComponent<AudioSource>();
        audio.clip = ApplicationData.AudioClips[11];
        audio.playOnAwake = false;
        AudioSources[1] = audio;

        audio = this.gameObject.AddComponent<AudioSource>();
        audio.clip = ApplicationData.AudioClips[12];
        audio.playOnAwake = false;
        audio.volume = .5f;
        AudioSources[2] = audio;

        audio = this.gameObject.AddComponent<AudioSource>();
        audio.clip = ApplicationData.AudioClips[13];
        audio.playOnAwake = false;
        audio.volume = .25f;
        AudioSources[3] = audio;

        audio = this.gameObject.AddComponent<AudioSource>();
        audio.clip = ApplicationData.AudioClips[14];
        audio.playOnAwake = false;
        audio.volume = .5f;
        AudioSources[4] = audio;

        audio = this.gameObject.AddComponent<AudioSource>();
        audio.clip = ApplicationData.AudioClips[15];
        audio.playOnAwake = false;
        audio.volume = .5f;
        AudioSources[5] = audio;

        audio = this.gameObject.AddComponent<AudioSource>();
        audio.clip = ApplicationData.AudioClips[16];
        audio.playOnAwake = false;
        audio.volume = .5f;
        AudioSources[6] = audio;

        audio = this.gameObject.AddComponent<AudioSource>();
        audio.clip = ApplicationData.AudioClips[17];
        audio.playOnAwake = false;
        audio.volume = .5f;
        AudioSources[7] = audio;

        audio = this.gameObject.AddComponent<AudioSource>();
        audio.clip = ApplicationData.AudioClips[18];
        audio.playOnAwake = false;
        audio.volume = .5f;
        AudioSources[8] = audio;

        audio = this.gameObject.AddComponent<AudioSource>();
        audio.clip = ApplicationData.AudioClips[19];
        audio.playOnAwake = false;
        audio.volume = .5f;
        AudioSources[9] = audio;

        audio = this.gameObject.AddComponent<AudioSource>();
        audio.clip = ApplicationData.AudioClips[20];
        audio.playOnAwake = false;
        audio.volume = .5f;
        AudioSources[10] = audio;

        audio = this.gameObject.AddComponent<AudioSource>();
        audio.clip = ApplicationData.AudioClips[21];
        audio.playOnAwake = false;
        audio.volume = .5f;
        AudioSources[11] = audio;

        audio = this.gameObject.AddComponent<AudioSource>();
        audio.clip = ApplicationData.AudioClips[22];
        audio.playOnAwake = false;
        audio.volume = .5f;
        AudioSources[12] = audio;

        audio = this.gameObject.AddComponent<AudioSource>();
        audio.clip = ApplicationData.AudioClips[23];
        audio.playOnAwake = false;
        audio.volume = .5f;
        AudioSources[13] = audio;

        audio = this.gameObject.AddComponent<AudioSource>();
        audio.clip = ApplicationData.AudioClips[24];
        audio.playOnAwake = false;
        audio.volume = .5f;
        AudioSources[14] = audio;

        audio = this.gameObject.AddComponent<AudioSource>();
        audio.clip = ApplicationData.AudioClips[25];
        audio.playOnAwake = false;
        audio.volume = .5f;
        AudioSources[15] = audio;

        audio = this.gameObject.AddComponent<AudioSource>();
        audio.clip = ApplicationData.AudioClips[26];
        audio.playOnAwake = false;
        audio.volume = .5f;
        AudioSources[16] = audio;

        audio = this.gameObject.AddComponent<AudioSource>();
        audio.clip = ApplicationData.AudioClips[27];
        audio.playOnAwake = false;
        audio.volume = .5f;
        AudioSources[17] = audio;

        audio = this.gameObject.AddComponent<AudioSource>();
        audio.clip = ApplicationData.AudioClips[28];
        audio.playOnAwake = false;
        audio.volume = .5f;
        AudioSources[18] = audio;

        // GameObject.Find sees objects kept from earlier scenes, so a music player created on an
        // earlier load is reused and not duplicated.
        MusicPlayer = GameObject.Find("MusicPlayer");

        if (MusicPlayer == null)
        {
            MusicPlayer = new GameObject("MusicPlayer");
            AudioSource source = MusicPlayer.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.Stop();
            MusicPlayer.AddComponent<MusicPlayer>();
            // Keeps the music player alive across scene loads, so restarting or changing level
            // does not cut the music.
            DontDestroyOnLoad(MusicPlayer);
        }
    }

    /// <summary>
    /// Reads the saved score,bonus pair for this level and sets the earned-star flags and Status. A
    /// missing key or a value without exactly two parts leaves Status as NotPlayed with no stars.
    /// </summary>
    protected void InitializeStatus()
    {
        Par = ApplicationData.LevelData[ApplicationData.CurrentLevel].Par;
        this.Status = LevelStatus.NotPlayed;

        if (PlayerPrefs.HasKey(ApplicationData.CurrentLevel.ToString()))
        {
            string data = PlayerPrefs.GetString(ApplicationData.CurrentLevel.ToString());
            string[] pieces = data.Split(',');

            if (pieces.Length == 2)
            {
                int score = int.Parse(pieces[0]);
                int bonus = int.Parse(pieces[1]);

                // Any bonus other than 1 counts as no bonus.
                if (bonus != 1)
                    bonus = 0;

                HasCompletedStar = true;

                if (bonus == 1)
                    HasBonusStar = true;

                // With Par 4, a saved score of 3 gives UnderPar and the par star, 4 gives OnPar
                // and the par star, and 5 gives OverPar and no par star.
                if (score <= Par)
                    HasParStar = true;

                if (score > Par)
                    this.Status = LevelStatus.OverPar;
                else if (score == Par)
                    this.Status = LevelStatus.OnPar;
                else if (score < Par)
                    this.Status = LevelStatus.UnderPar;
            }
        }
    }

    /// <summary>
    /// Fills each message list the first time it is needed. The lists live on ApplicationData and
    /// are only built while null, so later scene loads reuse them and do not add duplicates.
    /// </summary>
    protected void InitializeTexts()
    {
        if (ApplicationData.MassiveFailTexts == null)
        {
            ApplicationData.MassiveFailTexts = new List<string>();

            ApplicationData.MassiveFailTexts.Add("You can do better.");
            ApplicationData.MassiveFailTexts.Add("That was embarrassing.");
            ApplicationData.MassiveFailTexts.Add("That was not very good.");
            ApplicationData.MassiveFailTexts.Add("Peee-yeww.");
            ApplicationData.MassiveFailTexts.Add("Those poor green shapes.");
            ApplicationData.MassiveFailTexts.Add("Be careful next time.");
            ApplicationData.MassiveFailTexts.Add("You need to try that again.");
            ApplicationData.MassiveFailTexts.Add("Not even close.");
            ApplicationData.MassiveFailTexts.Add("This level seems hard.");
            ApplicationData.MassiveFailTexts.Add("Having a hard time?");
            ApplicationData.MassiveFailTexts.Add("Maybe you should try something else.");
            ApplicationData.MassiveFailTexts.Add("Maybe try a different level?.");
        }

        if (ApplicationData.FailTexts == null)
        {
            ApplicationData.FailTexts = new List<string>();

            ApplicationData.FailTexts.Add("Nice try.");
            ApplicationData.FailTexts.Add("Try not to do that again.");
            ApplicationData.FailTexts.Add("Green shapes have feelings.");
            ApplicationData.FailTexts.Add("You win some, just not this one.");
            ApplicationData.FailTexts.Add("Ouch, so close.");
            ApplicationData.FailTexts.Add("So close, yet so far.");
            ApplicationData.FailTexts.Add("Failing is not fun.");
            ApplicationData.FailTexts.Add("Green shapes don't stand a chance.");
            ApplicationData.FailTexts.Add("You are helping the red shapes.");
            ApplicationData.FailTexts.Add("Mistakes happen.");
            ApplicationData.FailTexts.Add("That plan failed.");
            ApplicationData.FailTexts.Add("You can do it.");
        }

        if (ApplicationData.BelowParTexts == null)
        {
            ApplicationData.BelowParTexts = new List<string>();

            ApplicationData.BelowParTexts.Add("You did it.");
            ApplicationData.BelowParTexts.Add("Unbelievable!");
            ApplicationData.BelowParTexts.Add("Amazing.");
            ApplicationData.BelowParTexts.Add("That was impressive.");
            ApplicationData.BelowParTexts.Add("Show off.");
            ApplicationData.BelowParTexts.Add("You made that look easy.");
            ApplicationData.BelowParTexts.Add("How did you do that?");
        }

        if (ApplicationData.ParTexts == null)
        {
            ApplicationData.ParTexts = new List<string>();

            ApplicationData.ParTexts.Add("Amazing.");
            ApplicationData.ParTexts.Add("Great job.");
            ApplicationData.ParTexts.Add("You did it.");
            ApplicationData.ParTexts.Add("Well done, level cleared.");
            ApplicationData.ParTexts.Add("Nice job!\nTry the next level.");
            ApplicationData.ParTexts.Add("Perfect.");
            ApplicationData.ParTexts.Add("You are good at this.");
            ApplicationData.ParTexts.Add("Level cleared.");
            ApplicationData.ParTexts.Add("You have been practicing.");
            ApplicationData.ParTexts.Add("You are smart.");
        }

        if (ApplicationData.OneAboveParTexts == null)
        {
            ApplicationData.OneAboveParTexts = new List<string>();

            ApplicationData.OneAboveParTexts.Add("Try doing it with one less touch.");
            ApplicationData.OneAboveParTexts.Add("One touch too many.");
            ApplicationData.OneAboveParTexts.Add("Level cleared.");
            ApplicationData.OneAboveParTexts.Add("One touch away.");
            ApplicationData.OneAboveParTexts.Add("Not bad.");
            ApplicationData.OneAboveParTexts.Add("One over par.");
            ApplicationData.OneAboveParTexts.Add("Cleared one over par.");
        }

        if (ApplicationData.TwoAboveParTexts == null)
        {
            ApplicationData.TwoAboveParTexts = new List<string>();

            ApplicationData.TwoAboveParTexts.Add("Two touches too many.");
            ApplicationData.TwoAboveParTexts.Add("There is room for improvement.");
            ApplicationData.TwoAboveParTexts.Add("You can do it in two less touches.");
            ApplicationData.TwoAboveParTexts.Add("You touched two many times.");
            ApplicationData.TwoAboveParTexts.Add("I suggest you try this one again.");
            ApplicationData.TwoAboveParTexts.Add("Slightly over.");
            ApplicationData.TwoAboveParTexts.Add("Level cleared.");
        }

        if (ApplicationData.WayAboveParTexts == null)
        {
            ApplicationData.WayAboveParTexts = new List<string>();

            ApplicationData.WayAboveParTexts.Add("You made it, but very poorly.");
            ApplicationData.WayAboveParTexts.Add("You are touching too much.");
            ApplicationData.WayAboveParTexts.Add("That was not great.");
            ApplicationData.WayAboveParTexts.Add("You can improve your score.");
            ApplicationData.WayAboveParTexts.Add("I suggest you play this level again.");
            ApplicationData.WayAboveParTexts.Add("You need to try harder.");
            ApplicationData.WayAboveParTexts.Add("Get a better score.");
        }

        if (ApplicationData.AlreadyOnParFailTexts == null)
        {
            ApplicationData.AlreadyOnParFailTexts = new List<string>();

            ApplicationData.AlreadyOnParFailTexts.Add("You already best this level.");
            ApplicationData.AlreadyOnParFailTexts.Add("Are you having fun?");
            ApplicationData.AlreadyOnParFailTexts.Add("You already finished this level.");
            ApplicationData.AlreadyOnParFailTexts.Add("You must really like this level.");
            ApplicationData.AlreadyOnParFailTexts.Add("You failed.");
            ApplicationData.AlreadyOnParFailTexts.Add("Level failed.");
            ApplicationData.AlreadyOnParFailTexts.Add("Ouch.");
        }

        if (ApplicationData.AlreadyOnParOverParTexts == null)
        {
            ApplicationData.AlreadyOnParOverParTexts = new List<string>();

            ApplicationData.AlreadyOnParOverParTexts.Add("You scored worse than before.");
            ApplicationData.AlreadyOnParOverParTexts.Add("You already have a better score.");
            ApplicationData.AlreadyOnParOverParTexts.Add("You must really like this level.");
            ApplicationData.AlreadyOnParOverParTexts.Add("Practice makes perfect.");
        }

        if (ApplicationData.AlreadyOnParOnParTexts == null)
        {
            ApplicationData.AlreadyOnParOnParTexts = new List<string>();

            ApplicationData.AlreadyOnParOnParTexts.Add("Level cleared, again.");
            ApplicationData.AlreadyOnParOnParTexts.Add("Wow, great job.");
            ApplicationData.AlreadyOnParOnParTexts.Add("Playing this level again?");
            ApplicationData.AlreadyOnParOnParTexts.Add("Beating this level again?");
            ApplicationData.AlreadyOnParOnParTexts.Add("Way to go.");
            ApplicationData.AlreadyOnParOnParTexts.Add("Amazing.");
        }

        if (ApplicationData.AlreadyOverParFailTexts == null)
        {
            ApplicationData.AlreadyOverParFailTexts = new List<string>();

            ApplicationData.AlreadyOverParFailTexts.Add("Trying this level again?");
            ApplicationData.AlreadyOverParFailTexts.Add("You can do it, keep trying.");
            ApplicationData.AlreadyOverParFailTexts.Add("There is a way.");
            ApplicationData.AlreadyOverParFailTexts.Add("Be mindful of the green shapes.");
            ApplicationData.AlreadyOverParFailTexts.Add("I believe in you.");
            ApplicationData.AlreadyOverParFailTexts.Add("Ouch.  Not again.");
            ApplicationData.AlreadyOverParFailTexts.Add("Don't give up.");
            ApplicationData.AlreadyOverParFailTexts.Add("Can't figure it out?");
        }

        if (ApplicationData.AlreadyOverParOverParTexts == null)
        {
            ApplicationData.AlreadyOverParOverParTexts = new List<string>();

            ApplicationData.AlreadyOverParOverParTexts.Add("Getting closer.");
            ApplicationData.AlreadyOverParOverParTexts.Add("Close but not quite there.");
            ApplicationData.AlreadyOverParOverParTexts.Add("You can do this.");
            ApplicationData.AlreadyOverParOverParTexts.Add("You cleared the level over par.");
            ApplicationData.AlreadyOverParOverParTexts.Add("Still not good enough.");
            ApplicationData.AlreadyOverParOverParTexts.Add("Keep trying.");
            ApplicationData.AlreadyOverParOverParTexts.Add("Don't give up.");
            ApplicationData.AlreadyOverParOverParTexts.Add("Can you not figure it out?");
        }

        if (ApplicationData.AlreadyOverParWayOverParTexts == null)
        {
            ApplicationData.AlreadyOverParWayOverParTexts = new List<string>();

            ApplicationData.AlreadyOverParWayOverParTexts.Add("That is not how to do this level.");
            ApplicationData.AlreadyOverParWayOverParTexts.Add("Long ago, in a galaxy par far away.");
            ApplicationData.AlreadyOverParWayOverParTexts.Add("Change your strategy.");
            ApplicationData.AlreadyOverParWayOverParTexts.Add("Not even close.");
        }

        if (ApplicationData.AlreadyOverParOnParTexts == null)
        {
            ApplicationData.AlreadyOverParOnParTexts = new List<string>();

            ApplicationData.AlreadyOverParOnParTexts.Add("You finally did it!");
            ApplicationData.AlreadyOverParOnParTexts.Add("Yay you finally got it.");
            ApplicationData.AlreadyOverParOnParTexts.Add("Your persistence paid off.");
            ApplicationData.AlreadyOverParOnParTexts.Add("Never give up.");
            ApplicationData.AlreadyOverParOnParTexts.Add("I knew you could do it.");
        }
    }

    /// <summary>
    /// Reloads the scene named after CurrentLevel, which runs Awake and Initialize again and resets
    /// all of this component's state.
    /// </summary>
    public virtual void Restart()
    {
        SceneManager.LoadScene(ApplicationData.CurrentLevel.ToString());
    }

    /// <summary>
    /// Advances CurrentLevel, saves the page it falls on, and loads the scene named by the next
    /// level's Index value in LevelData, which can differ from the level number.
    /// </summary>
    public void NextLevel()
    {
        if (!NextPressedAlready)
        {
            NextPressedAlready = true;

            ApplicationData.CurrentLevel++;
            ApplicationData.CurrentPage = Mathf.CeilToInt((float)ApplicationData.CurrentLevel / 6) - 1;
            ApplicationData.SaveSettings();

            SceneManager.LoadScene(ApplicationData.LevelData[ApplicationData.CurrentLevel].Index.ToString());
        }
    }

    public void LevelSelection()
    {
        SceneManager.LoadScene("LevelSelect");
    }

    /// <summary>
    /// Collects the tagged boxes and walls once each, skipping any object already in its list, then
    /// records the good-object baseline.
    /// </summary>
    protected void LoadBoxes()
    {
        GameObject[] blocks = GameObject.FindGameObjectsWithTag("Box");

        this.Boxes = new List<GameObject>();
        for (int i = 0; i < blocks.Length; i++)
        {
            if (!this.Boxes.Contains(blocks[i]))
                this.Boxes.Add(blocks[i]);
        }

        blocks = GameObject.FindGameObjectsWithTag("Wall");
        this.Walls = new List<GameObject>();

        for (int i = 0; i < blocks.Length; i++)
        {
            if (!this.Walls.Contains(blocks[i]))
                this.Walls.Add(blocks[i]);
        }

        this.UpdateObjects(true);
    }

    /// <summary>
    /// Ignores objects not in Boxes, so removing the same box twice has no effect. The flags and
    /// the random 1 to 3 second timers are set on every box in the list, including the one being
    /// removed, because it leaves the list only afterwards.
    /// </summary>
    public void RemoveBox(GameObject go)
    {
        if (this.Boxes.Contains(go))
        {
            this.RemovedLocation = go.transform.position + new Vector3(0, -1.5f);

            // Good and Neutral boxes set the good-removed flags; every other type, including Bad
            // and Solid, sets the bad-removed flags.
            if (go.GetComponent<BoxBase>().Type == BoxType.Good || go.GetComponent<BoxBase>().Type == BoxType.Neutral)
            {
                for (int i = 0; i < this.Boxes.Count; i++)
                {
                    this.Boxes[i].GetComponent<BoxBase>().GoodRemoved = true;
                    this.Boxes[i].GetComponent<BoxBase>().GoodRemovedTimer = UnityEngine.Random.Range(1f, 3f);
                }
            }
            else
            {
                for (int i = 0; i < this.Boxes.Count; i++)
                {
                    this.Boxes[i].GetComponent<BoxBase>().BadRemoved = true;
                    this.Boxes[i].GetComponent<BoxBase>().BadRemovedTimer = UnityEngine.Random.Range(1f, 3f);
                }
            }
            this.Boxes.Remove(go);
            // Recount with load false: if the removed box was Good, the good count drops below
            // GoodCount and LevelFail becomes true.
            this.UpdateObjects(false);

            // Starts the short window in which RemovedLocation stays valid before Update clears
            // it.
            this.LastRemovedTimer = 0.2f;
        }
    }

    /// <summary>
    /// Drops a wall and recounts, so losing a Good wall also fails the level.
    /// </summary>
    public void RemoveWall(GameObject go)
    {
        if (this.Walls.Contains(go))
        {
            this.Walls.Remove(go);
            this.UpdateObjects(false);
        }
    }

    /// <summary>
    /// Decides whether the scene has settled enough to judge a win or a loss. Level 145 checks only
    /// Ball boxes, level 54 always counts as settled, and other levels need every dispenser powered
    /// off and every box resting.
    /// </summary>
    protected bool IsAllResting()
    {
        if (ApplicationData.CurrentLevel == 145)
        {
            for (int i = 0; i < Boxes.Count; i++)
            {
                if (this.Boxes[i].GetComponent<BoxBase>().GetType() == typeof(Ball) && !Boxes[i].GetComponent<BoxBase>().Resting)
                {
                    return false;
                }
            }
        }
        else if (ApplicationData.CurrentLevel == 54)
        {
            return true;
        }
        else
        {
            for (int i = 0; i < Dispensers.Length; i++)
            {
                if (this.Dispensers[i].GetComponent<Dispenser>().PoweredOn)
                {
                    return false;
                }
            }

            for (int i = 0; i < this.Boxes.Count; i++)
            {
                if (!this.Boxes[i].GetComponent<BoxBase>().Resting)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Rebuilds BadCount and TouchableCount from the current lists. Bad boxes count as both bad and
    /// touchable, Solid boxes only as bad, Neutral only as touchable. With load true the good count
    /// becomes the baseline; otherwise LevelFail is set whenever the count differs from it.
    /// </summary>
    public void UpdateObjects(bool load)
    {
        this.BadCount = 0;
        int good = 0;
        this.TouchableCount = 0;

        for (int i = 0; i < this.Boxes.Count; i++)
        {
            if (this.Boxes[i].GetComponent<BoxBase>().Type == BoxType.Bad ||
                this.Boxes[i].GetComponent<BoxBase>().Type == BoxType.Solid)
                this.BadCount++;
            else if (this.Boxes[i].GetComponent<BoxBase>().Type == BoxType.Good)
                good++;

            if (this.Boxes[i].GetComponent<BoxBase>().Type == BoxType.Neutral ||
                this.Boxes[i].GetComponent<BoxBase>().Type == BoxType.Bad)
                this.TouchableCount++;
        }

        for (int i = 0; i < this.Walls.Count; i++)
        {
            if (this.Walls[i].GetComponent<Wall>().Type == WallType.Bad)
                this.BadCount++;
            else if (this.Walls[i].GetComponent<Wall>().Type == WallType.Good)
                good++;

            if (this.Walls[i].GetComponent<Wall>().Type == WallType.Neutral ||
                this.Walls[i].GetComponent<Wall>().Type == WallType.Bad)
                this.TouchableCount++;
        }

        if (load)
            GoodCount = good;
        else
            LevelFail = GoodCount != good;
    }

    /// <summary>
    /// Runs the fade-in until Loaded. After that, each frame handles the tutorial hand, the loss
    /// countdown, the fastest boxes, the tutorial text and the level text, then either the failure
    /// message, the win countdown or the star awards.
    /// </summary>
    protected virtual void Update()
    {
        if (!Loaded)
        {
            FadeTimer -= Time.deltaTime;

            if (FadeTimer <= 0)
            {
                Loaded = true;
                FadeTimer = 0;
            }

            // Alpha follows FadeTimer / 0.25: 1 at the start, 0.5 after 0.125 seconds, 0 when
            // loaded.
            Fader.color = Color.Lerp(new Color(0, 0, 0, 0), new Color(0, 0, 0, 1), FadeTimer / 0.25f);
        }
        else
        {
            if(TutorialHand != null && !TutorialHand.Show)
            {
                HandTimer -= Time.deltaTime;

                if(HandTimer <= 0)
                {
                    TutorialHand.Show = true;
                }
            }

            // Per-frame tracking runs only while the level has not failed; the result handling
            // below runs either way.
            if (!LevelFail)
            {
                // Loss needs bad objects left, nothing touchable left, and everything at rest for
                // the full LoseTimer second.
                if (BadCount > 0 && TouchableCount == 0 &&
                    IsAllResting())
                {
                    LoseTimer -= Time.deltaTime;

                    if (LoseTimer <= 0 && !LevelFail)
                    {
                        LevelFail = true;
                    }
                }
                else
                    LoseTimer = 1f;

                if (LastRemovedTimer > 0)
                    LastRemovedTimer -= Time.deltaTime;
                else
                    RemovedLocation = Vector3.zero;

                // Keeps the two fastest boxes above 0.12. For speeds 0.5, 0.3, 0.8 in list order:
                // 0.5 becomes fastest, 0.3 becomes second, then 0.8 pushes 0.5 down to second and
                // 0.3 drops out. Every box must have a Body child with a Rigidbody2D.
                float fastest = 0;
                float secondFastest = 0;

                FastestBox = null;
                SecondFastestBox = null;

                for (int i = 0; i < this.Boxes.Count; i++)
                {
                    float vel = this.Boxes[i].transform.Find("Body").GetComponent<Rigidbody2D>().velocity.magnitude;
                    if (vel > .12f && vel > fastest)
                    {
                        // The old fastest becomes the runner-up.
                        secondFastest = fastest;
                        SecondFastestBox = FastestBox;
                        fastest = vel;
                        FastestBox = this.Boxes[i];
                    }
                    else if (vel > .12f && vel > secondFastest)
                    {
                        secondFastest = vel;
                        SecondFastestBox = this.Boxes[i];
                    }
                }

                if (TutorialPanel != null)
                {
                    TutorialTextDelay -= Time.deltaTime;

                    if (TutorialTextDelay <= 0f)
                    {
                        TutorialTextChange += Time.deltaTime * 5f;
                        TutorialTextChange = Mathf.Min(TutorialTextChange, 1f);

                        Text.color = Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), TutorialTextChange);


                    }
                }

                string levelDataText = string.Empty;

                // Over par, the touch count is wrapped in a rich-text color tag so it shows in
                // that color.
                if (TouchCount > ApplicationData.LevelData[ApplicationData.CurrentLevel].Par)
                {
                    levelDataText = "Level " + ApplicationData.CurrentWorld.ToString() + "-" + (((ApplicationData.CurrentLevel - 1) % 24) + 1).ToString() + "                "
                        + ApplicationData.LevelData[ApplicationData.CurrentLevel].Description + "                Par <color='#C76163'>" + this.TouchCount.ToString()
                        + "</color>/" + ApplicationData.LevelData[ApplicationData.CurrentLevel].Par.ToString();

                }
                else
                {
                    levelDataText = "Level " + ApplicationData.CurrentWorld.ToString() + "-" + (((ApplicationData.CurrentLevel - 1) % 24) + 1).ToString() + "                "
                        + ApplicationData.LevelData[ApplicationData.CurrentLevel].Description + "                Par " + this.TouchCount.ToString()
                        + "/" + ApplicationData.LevelData[ApplicationData.CurrentLevel].Par.ToString();
                }

                LevelDataPanel.transform.Find("Text").GetComponent<Text>().text = levelDataText;
                LevelDataPanel.transform.Find("Text2").GetComponent<Text>().text = levelDataText;

            }
            // Check for failure
            if (!this.LevelWin && this.LevelFail)
            {
                // The failure message is set up once; after that this branch only keeps the result
                // screen in place.
                if (!this.MessageDisplayed)
                {
                    // FailCount is raised before GetFailMessage runs, which uses it to choose
                    // between the normal and the harsher fail lists.
                    ApplicationData.FailCount++;
                    SetMessage(this.GetFailMessage());

                    this.MessagePanel.SetActive(true);
                    this.BackgroundPanel.SetActive(true);
                    this.OverlayPanel.SetActive(true);
                    this.PlayFailSound();
                    MessageBackground.GetComponent<Image>().color = ApplicationData.Red;
                    this.LevelSelectButton.SetActive(true);
                    this.RestartLevelButton.SetActive(true);
                    // The next-level button is shown but disabled after a failure, using the
                    // disabled sprite ApplicationData.Buttons[2].
                    this.NextLevelButton.SetActive(true);
                    this.NextLevelButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
                    this.NextLevelButton.GetComponent<UnityEngine.UI.Button>().image.sprite = ApplicationData.Buttons[2];

                    MessageDisplayed = true;

                    if (TutorialPanel != null)
                        TutorialPanel.SetActive(false);
                }
            }
            else if (!this.LevelWin && this.BadCount <= 0)
            {
                // The win waits for everything to rest. The checking panel stays up while WinTimer
                // counts down and hides again if motion resumes.
                if(IsAllResting())
                {
                    this.ShowChecking();
                    WinTimer -= Time.deltaTime;

                    if (WinTimer <= 0 && !LevelWin)
                    {
                        this.HideChecking();
                        this.TotalTime = Time.time - StartTime;
                        this.LevelWin = true;
                        this.LevelSelectButton.SetActive(true);
                        this.RestartLevelButton.SetActive(true);
                        this.NextLevelButton.SetActive(true);

                        // Levels whose LevelData Stars value is 1 use the panel with a bonus star;
                        // the others use the plain completion panel.
                        if (ApplicationData.LevelData[ApplicationData.CurrentLevel].Stars == 1)
                            SetCompletedWithBonusPanel();
                        else
                            SetCompletedPanel();

                        // Every branch calls GetSuccessMessage, which makes its own choice from
                        // TouchCount, Par and Status.
                        if (this.TouchCount < ApplicationData.LevelData[ApplicationData.CurrentLevel].Par)
                        {
                            SetMessage(this.GetSuccessMessage());
                        }
                        else if (this.TouchCount == ApplicationData.LevelData[ApplicationData.CurrentLevel].Par)
                        {
                            SetMessage(this.GetSuccessMessage());
                        }
                        else if (this.TouchCount <= ApplicationData.LevelData[ApplicationData.CurrentLevel].Par + 2)
                        {
                            SetMessage(this.GetSuccessMessage());
                        }
                        else
                        {
                            SetMessage(this.GetSuccessMessage());
                        }

                        this.PlaySuccessSound();

                        this.BackgroundPanel.SetActive(true);
                        this.NextLevelPanel.SetActive(true);
                        this.OverlayPanel.SetActive(true);
                        this.MessagePanel.SetActive(true);

                        // Saves after Status was read at load, so this run's message still
                        // compares against the earlier result.
                        SaveData();

                        // Level numbers divisible by 24 end a world, so the next-level button is
                        // hidden and only level select and restart remain.
                        if (ApplicationData.CurrentLevel % 24 == 0)
                        {
                            this.NextLevelButton.SetActive(false);
                            this.LevelSelectButton.gameObject.SetActive(true);
                        }

                        if (TutorialPanel != null)
                            TutorialPanel.SetActive(false);
                    }
                }
                else
                {
                    this.HideChecking();
                    WinTimer = 2f;
                }
            }
            else if (LevelWin)
            {
                // While stars remain, all three buttons stay disabled with sprites 0 to 2. Every
                // AwardTimer period one star lights up with a rising pitch. Once the list is empty
                // the buttons are enabled with sprites 3 to 5.
                if (Awards.Count > 0)
                {
                    this.LevelSelectButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
                    this.LevelSelectButton.GetComponent<UnityEngine.UI.Button>().image.sprite = ApplicationData.Buttons[0];
                    this.RestartLevelButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
                    this.RestartLevelButton.GetComponent<UnityEngine.UI.Button>().image.sprite = ApplicationData.Buttons[1];
                    this.NextLevelButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
                    this.NextLevelButton.GetComponent<UnityEngine.UI.Button>().image.sprite = ApplicationData.Buttons[2];

                    AwardTimer -= Time.deltaTime;
                    if (AwardTimer <= 0f)
                    {
                        this.PlayStarPickedUp(currentpitch);

                        Awards[0].LightUp();
                        Awards.RemoveAt(0);
                        AwardTimer = 0.5f;

                        currentpitch += 0.15f;
                    }
                }
                else
                {
                    this.LevelSelectButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
                    this.LevelSelectButton.GetComponent<UnityEngine.UI.Button>().image.sprite = ApplicationData.Buttons[3];
                    this.RestartLevelButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
                    this.RestartLevelButton.GetComponent<UnityEngine.UI.Button>().image.sprite = ApplicationData.Buttons[4];
                    this.NextLevelButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
                    this.NextLevelButton.GetComponent<UnityEngine.UI.Button>().image.sprite = ApplicationData.Buttons[5];
                }
            }
        }
    }

    /// <summary>
    /// Builds the award list for a level with a bonus star: the completed star always, the par star
    /// only when TouchCount is at most Par, and the bonus star only when StarCollected. Each panel
    /// turns green or red to match.
    /// </summary>
    private void SetCompletedWithBonusPanel()
    {
        this.OnParPanel.SetActive(true);
        this.LevelCompletePanel.SetActive(false);
        this.Awards = new List<StarAward>();
        this.Awards.Add(this.OnParPanel.transform.Find("CompletedStar").GetComponent<StarAward>());

        // A Ghost child on a star is hidden when that star was not earned before, so it only
        // appears for stars already held from earlier plays.
        if (!HasCompletedStar)
            this.OnParPanel.transform.Find("CompletedStar").transform.Find("Ghost").gameObject.SetActive(false);

        if (this.TouchCount > ApplicationData.LevelData[ApplicationData.CurrentLevel].Par)
        {
            this.OnParPanel.transform.Find("ParPanel").GetComponent<Image>().color = ApplicationData.Red;
        }
        else
        {
            this.Awards.Add(this.OnParPanel.transform.Find("ParStar").GetComponent<StarAward>());
            this.OnParPanel.transform.Find("ParPanel").GetComponent<Image>().color = ApplicationData.Green;
        }

        if (!HasParStar)
            this.OnParPanel.transform.Find("ParStar").transform.Find("Ghost").gameObject.SetActive(false);

        if (StarCollected)
        {
            this.Awards.Add(this.OnParPanel.transform.Find("BonusStar").GetComponent<StarAward>());
            this.OnParPanel.transform.Find("BonusPanel").GetComponent<Image>().color = ApplicationData.Green;

            if (!HasBonusStar)
                this.OnParPanel.transform.Find("BonusStar").transform.Find("Ghost").gameObject.SetActive(false);
        }
        else
        {
            this.OnParPanel.transform.Find("BonusPanel").GetComponent<Image>().color = ApplicationData.Red;

            if (!HasBonusStar)
                this.OnParPanel.transform.Find("BonusStar").transform.Find("Ghost").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same as the bonus panel but without the bonus star: the completed star is always awarded,
    /// and the over-par star only when TouchCount is at most Par.
    /// </summary>
    private void SetCompletedPanel()
    {
        this.OnParPanel.SetActive(false);
        this.LevelCompletePanel.SetActive(true);
        this.Awards = new List<StarAward>();
        this.Awards.Add(this.LevelCompletePanel.transform.Find("CompletedStar").GetComponent<StarAward>());


        if (!HasCompletedStar)
            this.LevelCompletePanel.transform.Find("CompletedStar").transform.Find("Ghost").gameObject.SetActive(false);

        if (!HasParStar)
            this.LevelCompletePanel.transform.Find("OverParStar").transform.Find("Ghost").gameObject.SetActive(false);

        if (this.TouchCount > ApplicationData.LevelData[ApplicationData.CurrentLevel].Par)
        {
            this.LevelCompletePanel.transform.Find("OverParPanel").GetComponent<Image>().color = ApplicationData.Red;
        }
        else
        {
            this.Awards.Add(this.LevelCompletePanel.transform.Find("OverParStar").GetComponent<StarAward>());
            this.LevelCompletePanel.transform.Find("OverParPanel").GetComponent<Image>().color = ApplicationData.Green;
        }

        this.LevelCompletePanel.transform.Find("CompletedPanel").GetComponent<Image>().color = ApplicationData.Green;
    }

    /// <summary>
    /// Chooses a fail message from Status and FailCount. A level not played yet, or one cleared
    /// only over par, switches to MassiveFailTexts once FailCount reaches 4; a level already at or
    /// under par always uses AlreadyOnParFailTexts.
    /// </summary>
    protected virtual string GetFailMessage()
    {
        string text = string.Empty;

        if (Status == LevelStatus.NotPlayed)
        {
            if (ApplicationData.FailCount < 4)
                text = ApplicationData.FailTexts[GetNextRandom(ApplicationData.FailTexts.Count)];
            else
                text = ApplicationData.MassiveFailTexts[GetNextRandom(ApplicationData.MassiveFailTexts.Count)];
        }
        else if (this.Status == LevelStatus.OnPar || this.Status == LevelStatus.UnderPar)
        {
            text = ApplicationData.AlreadyOnParFailTexts[GetNextRandom(ApplicationData.AlreadyOnParFailTexts.Count)];
        }
        else if (this.Status == LevelStatus.OverPar)
        {
            if (ApplicationData.FailCount < 4)
                text = ApplicationData.AlreadyOverParFailTexts[GetNextRandom(ApplicationData.AlreadyOverParFailTexts.Count)];
            else
                text = ApplicationData.MassiveFailTexts[GetNextRandom(ApplicationData.MassiveFailTexts.Count)];
        }
        return text;
    }

    /// <summary>
    /// Returns an index in [0, count) that differs from the previous pick.
    /// ApplicationData.LastRandom holds that pick and is shared by every message list, so
    /// consecutive messages never use the same position, even from different lists.
    /// </summary>
    protected int GetNextRandom(int count)
    {
        int nextRandom = UnityEngine.Random.Range(0, count);

        while (ApplicationData.LastRandom == nextRandom)
        {
            nextRandom = UnityEngine.Random.Range(0, count);
        }

        ApplicationData.LastRandom = nextRandom;
        return nextRandom;
    }

    /// <summary>
    /// With Par 4 on a level not played yet, 3 touches pick BelowParTexts, 4 ParTexts, 5
    /// OneAboveParTexts, 6 TwoAboveParTexts, and 7 or more WayAboveParTexts. Earlier results use
    /// coarser splits: at or under par, then up to two over, then beyond.
    /// </summary>
    protected virtual string GetSuccessMessage()
    {
        string text = string.Empty;

        if (this.Status == LevelStatus.NotPlayed)
        {
            if (this.TouchCount < this.Par)
            {
                text = ApplicationData.BelowParTexts[GetNextRandom(ApplicationData.BelowParTexts.Count)];
            }
            else if (this.TouchCount == this.Par)
            {
                text = ApplicationData.ParTexts[GetNextRandom(ApplicationData.ParTexts.Count)];
            }
            else if (this.TouchCount == this.Par + 1)
            {
                text = ApplicationData.OneAboveParTexts[GetNextRandom(ApplicationData.OneAboveParTexts.Count)];
            }
            else if (this.TouchCount == this.Par + 2)
            {
                text = ApplicationData.TwoAboveParTexts[GetNextRandom(ApplicationData.TwoAboveParTexts.Count)];
            }
            else
            {
                text = ApplicationData.WayAboveParTexts[GetNextRandom(ApplicationData.WayAboveParTexts.Count)];
            }
        }
        else if (this.Status == LevelStatus.OnPar || this.Status == LevelStatus.UnderPar)
        {
            if (this.TouchCount <= this.Par)
            {
                text = ApplicationData.AlreadyOnParOnParTexts[GetNextRandom(ApplicationData.AlreadyOnParOnParTexts.Count)];
            }
            else
            {
                text = ApplicationData.AlreadyOnParOverParTexts[GetNextRandom(ApplicationData.AlreadyOnParOverParTexts.Count)];
            }
        }
        else if (this.Status == LevelStatus.OverPar)
        {
            if (this.TouchCount <= this.Par)
            {
                text = ApplicationData.AlreadyOverParOnParTexts[GetNextRandom(ApplicationData.AlreadyOverParOnParTexts.Count)];
            }
            else if (this.TouchCount <= this.Par + 2)
            {
                text = ApplicationData.AlreadyOverParOverParTexts[GetNextRandom(ApplicationData.AlreadyOverParOverParTexts.Count)];
            }
            else
            {
                text = ApplicationData.AlreadyOverParWayOverParTexts[GetNextRandom(ApplicationData.AlreadyOverParWayOverParTexts.Count)];
            }
        }

        return text;
    }

    /// <summary>
    /// Stores score,bonus under the level number, keeping the lowest score and a bonus once earned.
    /// With no record, score starts at 99, so the first win stores TouchCount. For example, saved
    /// 5,0 with 4 touches and the star collected becomes 4,1.
    /// </summary>
    protected void SaveData()
    {
        string key = ApplicationData.CurrentLevel.ToString();
        int score = 99;
        int bonus = 0;
        string data = string.Empty;

        if (PlayerPrefs.HasKey(key))
        {
            string savedData = PlayerPrefs.GetString(key);
            string[] pieces = savedData.Split(',');

            if (pieces.Length == 2)
            {
                score = int.Parse(pieces[0]);
                bonus = int.Parse(pieces[1]);
                // Same rule as InitializeStatus: any bonus other than 1 is stored back as 0.
                if (bonus != 1)
                    bonus = 0;
            }
        }

        if (score > this.TouchCount)
        {
            data = this.TouchCount.ToString() + ",";
        }
        else
        {
            data = score.ToString() + ",";
        }

        int starBonus = 0;

        if (this.StarCollected)
        {
            starBonus = 1;
        }
        if (bonus < starBonus)
        {
            data += starBonus.ToString();
        }
        else
        {
            data += bonus.ToString();
        }

        PlayerPrefs.SetString(key, data);

        // World data is refreshed after the write so that it reflects the new record.
        ApplicationData.RefreshWorldData();
        ApplicationData.HasGameData = true;
    }

    /// <summary>
    /// Writes the same message into both the Text and Text2 children of the message panel.
    /// </summary>
    protected void SetMessage(string message)
    {
        MessagePanel.transform.Find("Text2").GetComponent<Text>().text = message;

        MessagePanel.transform.Find("Text").GetComponent<Text>().text = message;
    }

    protected void ShowChecking()
    {
        this.Checking.gameObject.SetActive(true);
    }

    protected void HideChecking()
    {
        this.Checking.gameObject.SetActive(false);
    }
    #endregion
}
