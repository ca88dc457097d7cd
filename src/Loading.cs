using UnityEngine;

/// <summary>
/// Loads one resource group per frame, so the bar and the label redraw between steps. After the
/// last phase the next frame switches to the main menu.
/// </summary>
public class Loading : MonoBehaviour {

    // Loaded boolean 
    private bool Loaded;
    private float MaxValue;

    // Reference to the loading bar.
    public GameObject Fill;
    public TextMesh Text;

    // Loading actions
    
    /// <summary>
    /// 1.) preload music
    /// 2.) preload sounds
    /// 3.) preload settings and options
    /// 4.) load world data
    /// </summary>

    private int Phase = 0;

    void Start()
    {
        // The prefab's X scale is taken as the full bar width. The bar is then collapsed to zero.
        MaxValue = Fill.transform.localScale.x;
        Fill.transform.localScale = new Vector2(0.0f, Fill.transform.localScale.y);
    }

    // Load music
    void LoadMusic()
    {
        ApplicationData.LoadMusic();
    }

    // Sound 
    void LoadSounds()
    {
        ApplicationData.LoadSounds();
    }

    // Load Sttings and options
    void LoadSettings() {
        ApplicationData.LoadSettings(); // Call application data's  load settings
    }

    // Load level data
    void LoadLevelData()
    {
        ApplicationData.LoadLevelData();
    }

    // Load World Data
    void LoadWorldData()
    {
        ApplicationData.LoadWorldData();
    }


    // Load Music player
    void LoadMusicPlayer()
    {
        // Create music player object and initialize.
        GameObject MusicPlayer = GameObject.Find("MusicPlayer");
        // The player is created only once. It survives scene loads, so returning to this scene
        // reuses it instead of making a second one.
        if (MusicPlayer == null)
        {
            // Create it.
            MusicPlayer = new GameObject("MusicPlayer");
            AudioSource MusicAudioSource = MusicPlayer.AddComponent<AudioSource>();
            MusicAudioSource.playOnAwake = false; // Play on awake is false because it is instantiated at certin times.
            MusicAudioSource.Stop(); // Stop the music player until next music is played!
            MusicPlayer.AddComponent<MusicPlayer>();
            DontDestroyOnLoad(MusicPlayer);
        }
    }

    void Update () 
    {
        // Check to see if things are loaded.
        if(!Loaded)
        {
            // Actual loading
            // Load music
            if (Phase == 0)
            {
                Text.text = "Loading Music...";
                LoadMusic();
                // Bar widths go 1/6, 1/5, 1/4, 1/3, 1/2 and then the full width, so they rise at
                // each step rather than in even parts.
                Fill.transform.localScale = new Vector2(MaxValue / 6.0f, Fill.transform.localScale.y);
                Phase++;
            }
            // Load sounds
            else if (Phase == 1)
            {
                Text.text = "Loading Sounds...";
                LoadSounds();
                Fill.transform.localScale = new Vector2(MaxValue / 5.0f, Fill.transform.localScale.y);
                Phase++;
            }
            // Load settings
            else if (Phase == 2)
            {
                Text.text = "Loading Settings...";
                LoadSettings();
                Fill.transform.localScale = new Vector2(MaxValue / 4.0f, Fill.transform.localScale.y);
                Phase++;
            }
            // Load level data
            else if (Phase == 3)
            {
                Text.text = "Loading Level Data...";
                LoadLevelData();
                Fill.transform.localScale = new Vector2(MaxValue / 3.0f, Fill.transform.localScale.y);
                Phase++;
            }
            // Load World Data
            else if (Phase == 4)
            {
                Text.text = "Loading World Data...";
                LoadWorldData();
                Fill.transform.localScale = new Vector2(MaxValue / 2.0f, Fill.transform.localScale.y);
                Phase++;
            }
            // Load Music Player
            else if (Phase == 5)
            {
                Text.text = "Starting Music...";
                LoadMusicPlayer();
                Fill.transform.localScale = new Vector2(MaxValue, Fill.transform.localScale.y);
                Phase++;
            }
            // IF done loading, the set to true
            else
            {
                Loaded = true;
            }
        }
        else
        {
            // Runs on the frame after Loaded is set, so the full bar shows for a frame before the
            // scene change.
            UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        }
	}
}
