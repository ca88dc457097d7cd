/*
 * Runs the title menu on top of MenuBase. Awake builds the pop and click sources and collects
 * boxes, walls and box buttons. Start loads saved data, finds the fader and makes sure one
 * persistent music player exists. Update first fades the black Fader away over FadeTimer's 0.25 s.
 * Once Selection is set, it waits DelayTimer, fades back to black and loads the scene named by
 * Selection's tag. Every loaded frame it also ages the last-removal marker and finds the two
 * fastest boxes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MenuBase
{
    SpriteRenderer Fader;
    GameObject MusicPlayer;

    bool Loaded;

    protected GameObject View;

    float DelayTimer = 1.2f;

    /// <summary>
    /// Together with exactly twenty tracked boxes, all three must be true when About is chosen for
    /// the cheat flag to be set.
    /// </summary>
    bool One, Two, Three;

    GameObject Secret1, Secret2, Secret3;

    public GameObject FastestBox, SecondFastestBox;
    public float TotalTime;

    void Awake()
    {
        // Awake runs before Start, so the audio sources and box lists exist before Initialize
        // runs.
        Init();
        LoadBoxes();
    }

	void Start ()
    {
        Initialize();

        EditorRefresh = GameObject.Find("EditorRefresh");

        // EditorRefresh is optional; GameObject.Find returns null when no active object has that
        // name.
        if(EditorRefresh != null)
        {
            EditorRefresh.SetActive(false);
        }

        Secret1 = GameObject.Find("Secret1");
        Secret2 = GameObject.Find("Secret2");
        Secret3 = GameObject.Find("Secret3");
	}

    protected void Initialize()
    {
        ApplicationData.LoadMusic();
        ApplicationData.LoadSounds();
        ApplicationData.LoadSettings();
        ApplicationData.LoadLevelData();

        View = GameObject.Find("View");
        Fader = GameObject.Find("Fader").GetComponent<SpriteRenderer>();

        View.GetComponent<SpriteRenderer>().enabled = false;

        MusicPlayer = GameObject.Find("MusicPlayer");

        // A player is created only when none has survived from an earlier scene; DontDestroyOnLoad
        // keeps it across scene loads, so returning here does not make a second one.
        if(MusicPlayer == null)
        {
            MusicPlayer = new GameObject("MusicPlayer");

            AudioSource Source = MusicPlayer.AddComponent<AudioSource>();

            Source.playOnAwake = false;
            Source.Stop();

            MusicPlayer.AddComponent<MusicPlayer>();
            DontDestroyOnLoad(MusicPlayer);
        }
    }

    protected void Update()
    {
        if(!Loaded)
        {
            FadeTimer -= Time.deltaTime;

            if(FadeTimer <= 0.0f)
            {
                Loaded = true;
                FadeTimer = 0.0f;
            }

            // FadeTimer / 0.25 falls from 1 to 0, so the fader goes from opaque black to clear; at
            // FadeTimer 0.125 the alpha is 0.5.
            Fader.color = Color.Lerp(new Color(0.0f, 0.0f, 0.0f, 0.0f), new Color(0.0f, 0.0f, 0.0f, 1.0f), FadeTimer / 0.25f);
        }
        else
        {
            if(Selection != null)
            {
                // DelayTimer gates only the fade below; the scene change further down depends on
                // FadeTimer alone.
                DelayTimer -= Time.deltaTime;

                if(DelayTimer <= 0.0f)
                {
                    FadeTimer -= Time.deltaTime;

                    if(FadeTimer <= 0.0f)
                    {
                        FadeTimer = 0.0f;
                    }

                    // This reverses the opening fade: as t falls from 1 to 0, the fader goes from
                    // clear to opaque black.
                    Fader.color = Color.Lerp(new Color(0.0f, 0.0f, 0.0f, 1.0f), new Color(0.0f, 0.0f, 0.0f, 0.0f), FadeTimer / 0.25f);
                }
                

                if(FadeTimer <= 0.0f)
                {
                    // The tag picks the destination; an unmatched tag loads nothing, and the check
                    // repeats every frame.
                    if(Selection.tag == "PlayButton")
                    {
                        SceneManager.LoadScene("WorldSelect");
                    }
                    else if(Selection.tag == "OptionsButton")
                    {
                        SceneManager.LoadScene("Options");
                    }
                    else if(Selection.tag == "AboutButton")
                    {
                        // About loads either way; the cheat flag is added only under these
                        // conditions.
                        if(One && Two && Three && 
                            Boxes.Count == 20)
                        {
                            ApplicationData.CheatPerformed = true;
                        }

                        SceneManager.LoadScene("About");
                    }
                    else if(Selection.tag == "ExitButton")
                    {
                        Application.Quit();
                    }
                }
            }

            // RemovedLocation, set by RemoveBox, is kept for LastRemovedTimer (0.2 s after a
            // removal) and then reset to Vector3.zero.
            if(LastRemovedTimer > 0.0f)
            {
                LastRemovedTimer -= Time.deltaTime;
            }
            else
            {
                RemovedLocation = Vector3.zero;
            }

            // Both results are recomputed from scratch each frame; boxes at 0.12 or slower never
            // count, so either result can stay null.
            float FastestSpeed = 0.0f;
            float SecondFastestSpeed = 0.0f;
            FastestBox = null;
            SecondFastestBox = null;

            for(int i = 0; i < Boxes.Count; i++)
            {
                // Destroyed boxes compare equal to null in Unity and are skipped.
                if(Boxes[i] == null)
                {
                    continue;
                }

                float Speed = Boxes[i].transform.Find("Body")
                    .GetComponent<Rigidbody2D>().velocity.magnitude;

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
                    // A box slower than the leader but faster than the runner-up replaces only the
                    // runner-up; speeds 0.5, 0.9 and 0.7 end with 0.9 fastest and 0.7 second.
                    SecondFastestSpeed = Speed;
                    SecondFastestBox = Boxes[i];
                }
            }
        }
    }
}
