/*
 * Runs the settings screen. Awake loads saved data and finds the buttons, sliders and clear-data
 * warning panel. It also raises their text sorting orders and shows the enabled or disabled
 * clear-data button according to HasGameData. After the opening fade, Update copies both slider
 * values into ApplicationData and the music source every frame. Buttons work by
 * press-then-release: a press records the button in PressedButton, and a release over the same
 * button starts a short timer. When the timer runs out, the matching action runs: save and return
 * to the main menu, open the warning, close it, or reset game data.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Options : MenuBase
{
    SpriteRenderer Fader;

    bool Loaded;
    bool BackPressed;
    /// <summary>
    /// Each release sets at most one of these flags. Update handles them in this order and clears
    /// the handled flag, except BackPressed, which ends in a scene load.
    /// </summary>
    bool ResetPressed, NoPressed, YesPressed;

    /// <summary>
    /// The button fields hold the "Body" children, which are what the raycasts hit; PressedButton
    /// is the body under the cursor at mouse-down.
    /// </summary>
    GameObject BackButton, PressedButton;
    GameObject ResetButton;
    SliderControl MusicSlider, SoundSlider;

    GameObject YesButton, NoButton;
    GameObject ClearDataDisabled, ClearData, Warning, Frame;

    GameObject MusicPlayer;

    void Awake()
    {
        ApplicationData.LoadSounds();
        ApplicationData.LoadSettings();
        ApplicationData.LoadLevelData();
        ApplicationData.LoadMusic();

        Init();

        Fader = GameObject.Find("Fader").GetComponent<SpriteRenderer>();

        BackButton = GameObject.Find("BackButton").transform.Find("Body").gameObject;
        ResetButton = GameObject.Find("Frame").transform.Find("ClearData")
            .transform.Find("Body").gameObject;
        
        MusicSlider = GameObject.Find("MusicSlider")
            .GetComponent<SliderControl>();

        SoundSlider = GameObject.Find("SoundSlider")
            .GetComponent<SliderControl>();

        // GameObject.Find returns only active objects, so Frame and Warning must be active when
        // Awake runs; Warning is hidden only after its children are set up.
        Frame = GameObject.Find("Frame").gameObject;
        Warning = GameObject.Find("Warning").gameObject;

        ClearDataDisabled = Frame.transform.Find("ClearDataDisabled").gameObject;
        ClearData = Frame.transform.Find("ClearData").gameObject;
        ClearDataDisabled.SetActive(false);

        // The text is drawn at order 100 and its shadow and borders at 99, so the text renders
        // above its outline.
        Warning.transform.Find("Text").GetComponent<MeshRenderer>()
            .sortingOrder = 100;

        Warning.transform.Find("Shadow").GetComponent<MeshRenderer>()
            .sortingOrder = 99;

        Warning.transform.Find("Border1").GetComponent<MeshRenderer>()
            .sortingOrder = 99;

        Warning.transform.Find("Border2").GetComponent<MeshRenderer>()
            .sortingOrder = 99;

        Warning.transform.Find("Border3").GetComponent<MeshRenderer>()
            .sortingOrder = 99;

        Warning.transform.Find("Border4").GetComponent<MeshRenderer>()
            .sortingOrder = 99;

        YesButton = Warning.transform.Find("YesButton").transform.Find("Body").gameObject;
        NoButton = Warning.transform.Find("NoButton").transform.Find("Body").gameObject;

        Frame.transform.Find("ClearDataDisabled")
            .transform.Find("Text").GetComponent<MeshRenderer>()
            .sortingOrder = 100;

        Frame.transform.Find("ClearDataDisabled")
            .transform.Find("Shadow").GetComponent<MeshRenderer>()
            .sortingOrder = 99;

        Frame.transform.Find("ClearDataDisabled")
            .transform.Find("Border1").GetComponent<MeshRenderer>()
            .sortingOrder = 99;

        Frame.transform.Find("ClearDataDisabled")
            .transform.Find("Border2").GetComponent<MeshRenderer>()
            .sortingOrder = 99;

        Frame.transform.Find("ClearDataDisabled")
            .transform.Find("Border3").GetComponent<MeshRenderer>()
            .sortingOrder = 99;

        Frame.transform.Find("ClearDataDisabled")
            .transform.Find("Border4").GetComponent<MeshRenderer>()
            .sortingOrder = 99;

        Warning.SetActive(false);

        // Only one of the two clear-data buttons is active; the disabled one is not among the
        // raycast targets, so clicking it does nothing.
        if (ApplicationData.HasGameData)
        {
            ClearData.SetActive(true);
            ClearDataDisabled.SetActive(false);
        }
        else
        {
            ClearData.SetActive(false);
            ClearDataDisabled.SetActive(true);
        }

        // Scales a 0..1 volume to the slider's range: a saved value of 0.5 becomes 5.0.
        MusicSlider.Value = ApplicationData.MusicValue * 9.0f + 0.5f;
        SoundSlider.Value = ApplicationData.SoundValue * 9.0f + 0.5f;
    }

    void Start()
    {
        // A player is created only when none has survived from an earlier scene; DontDestroyOnLoad
        // keeps the new one across loads.
        MusicPlayer = GameObject.Find("MusicPlayer");

        if (MusicPlayer == null)
        {
            MusicPlayer = new GameObject("MusicPlayer");

            AudioSource Source = MusicPlayer.AddComponent<AudioSource>();

            Source.playOnAwake = false;
            Source.Stop();

            MusicPlayer.AddComponent<MusicPlayer>();
            DontDestroyOnLoad(MusicPlayer);
        }
    }

    void SetMusicVolume()
    {
        bool Muted = MusicPlayer.GetComponent<AudioSource>().volume == 0.0f;

        MusicPlayer.GetComponent<AudioSource>().volume
            = MusicSlider.Normalized;

        if(Muted)
        {
            MusicPlayer.GetComponent<AudioSource>().Play();
        }
    }

    void Back()
    {
        // Settings are saved only on this path, after the back fade finishes.
        ApplicationData.SaveSettings();
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Clears the shared selection state so the next press starts fresh; the BoxButton Reset calls
    /// beside it reset the buttons themselves.
    /// </summary>
    void Reset()
    {
        Selection = null;
        PressedButton = null;
        Touched = null;
    }

	void Update ()
    {
        if(!Loaded)
        {
            FadeTimer -= Time.deltaTime;

            if(FadeTimer <= 0.0f)
            {
                Loaded = true;
                FadeTimer = 0.0f;
            }

            // Same opening fade as the main menu: the fader goes from opaque to clear as FadeTimer
            // drops to 0 over 0.25 s.
            Fader.color = Color.Lerp(new Color(0.0f, 0.0f, 0.0f, 0.0f), new Color(0.0f, 0.0f, 0.0f, 1.0f), FadeTimer / 0.25f);
        }
        else
        {
            // Computed every loaded frame and used by both the press check and the release check
            // below.
            Vector2 MousePos2D = Input.mousePosition;
            MousePos2D = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            MusicPlayer.GetComponent<AudioSource>().volume
                = MusicSlider.Normalized;

            // Both volumes are written to ApplicationData every frame but saved only by Back.
            ApplicationData.MusicValue = MusicSlider.Normalized;

            ApplicationData.SoundValue = SoundSlider.Normalized;

            SetMusicVolume();

            if(BackPressed)
            {
                FadeTimer -= Time.deltaTime;

                if(FadeTimer <= 0.0f)
                {
                    FadeTimer = 0.0f;
                }

                // Fades to black; Back runs once FadeTimer reaches 0, which is 0.25 s after the
                // release.
                Fader.color = Color.Lerp(new Color(0.0f, 0.0f, 0.0f, 1.0f), new Color(0.0f, 0.0f, 0.0f, 0.0f), FadeTimer / 0.25f);

                if (FadeTimer <= 0.0f)
                {
                    Back();
                }
            }
            else if(ResetPressed)
            {
                // No fade here: the timer only delays the swap from Frame to Warning by 0.25 s.
                FadeTimer -= Time.deltaTime;

                if (FadeTimer <= 0.0f)
                {
                    FadeTimer = 0.0f;
                }

                if (FadeTimer <= 0.0f)
                {
                    Warning.SetActive(true);
                    Frame.SetActive(false);
                    ResetPressed = false;
                    // The BoxButton scripts sit on the parents of the Body objects that the
                    // raycasts hit.
                    NoButton.transform.parent.GetComponent<BoxButton>().Reset();
                    YesButton.transform.parent.GetComponent<BoxButton>().Reset();
                    Reset();
                }
            }
            else if(NoPressed)
            {
                FadeTimer -= Time.deltaTime;

                if (FadeTimer <= 0.0f)
                {
                    FadeTimer = 0.0f;
                }

                if (FadeTimer <= 0.0f)
                {
                    Warning.SetActive(false);
                    Frame.SetActive(true);
                    NoPressed = false;
                    Reset();
                    ResetButton.transform.parent.GetComponent<BoxButton>().Reset();
                }
            }
            else if(YesPressed)
            {
                FadeTimer -= Time.deltaTime;

                if (FadeTimer <= 0.0f)
                {
                    FadeTimer = 0.0f;
                }

                if (FadeTimer <= 0.0f)
                {
                    // Yes waits 0.5 s, set on release, before the data is reset and the clear-data
                    // button is swapped for its disabled form.
                    Warning.SetActive(false);
                    Frame.SetActive(true);
                    YesPressed = false;
                    ApplicationData.ResetGameData();
                    ClearDataDisabled.SetActive(true);
                    ClearData.SetActive(false);
                    Reset();
                    ResetButton.transform.parent.GetComponent<BoxButton>().Reset();
                }
            }

            // Press phase: the first matching hit wins, and clicks on anything else leave
            // PressedButton unchanged.
            if(Input.GetMouseButtonDown(0))
            {
                RaycastHit2D[] Results = Physics2D.RaycastAll(MousePos2D,
                    new Vector2(0.0f, 0.0f), 0.01f);

                // Colliders under an inactive Warning or Frame are not hit, so Yes and No respond
                // only while the warning is showing.
                for(int i = 0; i < Results.Length; i++)
                {
                   if(Results[i].collider.gameObject == BackButton)
                    {
                        PressedButton = BackButton;
                        break;
                    }
                    else if (Results[i].collider.gameObject == ResetButton)
                    {
                        PressedButton = ResetButton;
                        break;
                    }
                    else if (Results[i].collider.gameObject == NoButton)
                    {
                        PressedButton = NoButton;
                        break;
                    }
                    else if (Results[i].collider.gameObject == YesButton)
                    {
                        PressedButton = YesButton;
                        break;
                    }
                }
            }

            // Release phase: an action starts only when the release is over the same button that
            // was pressed, so dragging off a button cancels it.
            if(Input.GetMouseButtonUp(0))
            {
                RaycastHit2D[] Results = Physics2D.RaycastAll(MousePos2D,
                    new Vector2(0.0f, 0.0f), 0.01f);

                for (int i = 0; i < Results.Length; i++)
                {
                    if (Results[i].collider.gameObject == BackButton &&
                        PressedButton == BackButton)
                    {
                        FadeTimer = 0.25f;
                        BackPressed = true;
                        break;
                    }
                    else if (Results[i].collider.gameObject == ResetButton &&
                    PressedButton == ResetButton)
                    {
                        FadeTimer = 0.25f;
                        ResetPressed = true;
                        break;
                    }
                    else if (Results[i].collider.gameObject == NoButton &&
                    PressedButton == NoButton)
                    {
                        FadeTimer = 0.25f;
                        NoPressed = true;
                        break;
                    }
                    else if (Results[i].collider.gameObject == YesButton &&
                    PressedButton == YesButton)
                    {
                        // Yes uses 0.5 s, twice the 0.25 s of the other buttons.
                        FadeTimer = 0.5f;
                        YesPressed = true;
                        break;
                    }
                }

                // Cleared on every release, so a later release over a button needs a new press.
                PressedButton = null;
            }
        }
	}
}
