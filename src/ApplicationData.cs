/*
 * Keeps game-wide state in static fields and moves it to and from PlayerPrefs. LoadLevelData
 * parses the Levels text resource into LevelData, keyed by level ID, and into OrderedLevelIndex,
 * in file order. It must run before LoadWorldData or RefreshWorldData. Those two walk that index
 * in eight blocks of 24 and count stars from each level's saved "bounces,holeIn" string, stored
 * under the level's ID as key. LoadSettings and SaveSettings cover audio, page, world, the
 * win-message flag and the LevelLock unlock. ResetGameData wipes all prefs and rebuilds the cached
 * data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public static class ApplicationData
{
    public static string VersionNumber = "1.0";

    /// <summary>
    /// Treated as a 0/1 flag; LoadSettings clamps it to that range.
    /// </summary>
    public static int WinMessageShown = 0;
    public static bool HasGameData = false;

    public static int LastRandom = -1;

    public static float SoundValue;
    public static float MusicValue;

    public static AudioClip[] AudioClips;
    public static AudioClip[] MusicClips;

    public static int FailCount = 0;
    public static List<string> MassiveFailTexts;
    public static List<string> FailTexts;
    public static List<string> AlreadyOnParFailTexts;
    public static List<string> AlreadyOverParFailTexts;
    public static List<string> BelowParTexts;
    public static List<string> ParTexts;
    public static List<string> OneAboveParTexts;
    public static List<string> TwoAboveParTexts;
    public static List<string> WayAboveParTexts;
    public static List<string> AlreadyOnParOverParTexts;
    public static List<string> AlreadyOnParOnParTexts;
    public static List<string> AlreadyOverParOverParTexts;
    public static List<string> AlreadyOverParWayOverParTexts;
    public static List<string> AlreadyOverParOnParTexts;

    public static Color Green = new Color(40.0f / 255, 178.0f / 255, 78.0f / 255);
    public static Color Red = new Color(199.0f / 255, 97.0f / 255, 99.0f / 255);
    public static Color Orange = new Color(214.0f / 255, 140.0f / 255, 87.0f / 255);
    public static Color Blue = new Color(85.0f / 255, 187.0f / 255, 202.0f / 255);

    public static Color WorldBlue = new Color(187.0f / 255.0f, 229.0f / 255.0f, 240.0f / 255.0f);
    public static Color WorldGreen = new Color(189.0f / 255.0f, 242.0f / 255.0f, 220.0f / 255.0f);
    public static Color WorldYellow = new Color(240.0f / 255.0f, 240.0f / 255.0f, 192.0f / 255.0f);
    public static Color WorldOrange = new Color(246.0f / 255.0f, 217.0f / 255.0f, 188.0f / 255.0f);
    public static Color WorldRed = new Color(244.0f / 255.0f, 203.0f / 255.0f, 203.0f / 255.0f);
    public static Color WorldPurple = new Color(248.0f / 255.0f, 229.0f / 255.0f, 249.0f / 255.0f);
    public static Color WorldGray = new Color(218.0f / 255.0f, 218.0f / 255.0f, 218.0f / 255.0f);

    public static Color CurrentColor;
    public static int TotalStars;
    public static int CurrentWorld = 1;

    public static int CurrentPage;

    public static int CurrentLevel = -1;

    /// <summary>
    /// Null means not yet built; LoadLevelData only parses the resource while this is null.
    /// </summary>
    public static Dictionary<int, LevelData> LevelData;
    /// <summary>
    /// One entry per world; entry i describes world number i + 1.
    /// </summary>
    public static List<WorldData> WorldData;

    /// <summary>
    /// Level IDs in Levels file line order. World i uses entries i*24 through i*24+23, so the world
    /// loops read the first 192 entries.
    /// </summary>
    public static List<int> OrderedLevelIndex;

    static Sprite[] Previews;

    public static Sprite[] Buttons;

    public static bool CheatPerformed = false;
    public static bool CheatUnlocked = false;

    public static int BonusGameAttempts;
    public static int BonusGameStarCount;

    public static int BonusGameMaxDistance;
    public static int BonusGameMaxHeight;
    public static int BonusGameMaxDuration;
    public static int BonusGameMaxSpeed;
    public static int BonusGameMaxStarsCollected;
    public static int BonusGameMaxPowerLevel;
    public static int BonusGamePowerAccuracyLevel;
    public static int BonusGameAngleAccuracyLevel;
    public static int BonusGameMagnetDistanceLevel;
    public static int BonusGameMagnetPowerLevel;
    public static int BonusGameLauncherSizeLevel;
    public static int BonusGameTouchBoostLevel;
    public static int BonusGameBounceForceLevel;

    /// <summary>
    /// Scales, rounds and scales back. For example, Round(3.14159f, 2) uses mult 100: 314.159
    /// rounds to 314, and 314 / 100 gives 3.14.
    /// </summary>
    public static float Round(float value, int digits)
    {
        float mult = Mathf.Pow(10.0f, digits);
        return Mathf.Round(value * mult) / mult;
    }

    /// <summary>
    /// Nulling LevelData and WorldData forces the load calls to rebuild instead of returning cached
    /// data. LoadLevelData must come first because it refills OrderedLevelIndex. With prefs empty,
    /// LoadSettings yields the defaults, and SaveSettings writes them back.
    /// </summary>
    public static void ResetGameData()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

        HasGameData = false;

        LevelData = null;
        WorldData = null;

        LoadLevelData();
        LoadWorldData();
        LoadSettings();
        SaveSettings();
    }

    public static void SaveSettings()
    {
        PlayerPrefs.SetFloat("Sound", SoundValue);
        PlayerPrefs.SetFloat("Music", MusicValue);
        PlayerPrefs.SetInt("CurrentPage", CurrentPage);
        PlayerPrefs.SetInt("CurrentWorld", CurrentWorld);
        PlayerPrefs.SetInt("WinMessageShown", WinMessageShown);

        // LevelLock is only ever written as 1, so after a save only ResetGameData's DeleteAll
        // clears it.
        if (CheatUnlocked == true)
        {
            PlayerPrefs.SetInt("LevelLock", 1);
        }

        PlayerPrefs.Save();
    }

    public static void LoadSettings()
    {
        if (PlayerPrefs.HasKey("CurrentPage") == true)
        {
            CurrentPage = PlayerPrefs.GetInt("CurrentPage");
            // Stored values are clamped on load: page 0–100, world 0–10, sound and music 0–1.
            CurrentPage = Mathf.Clamp(CurrentPage, 0, 100);
        }
        else
        {
            CurrentPage = 0;
        }

        if (PlayerPrefs.HasKey("CurrentWorld") == true)
        {
            CurrentWorld = PlayerPrefs.GetInt("CurrentWorld");
            CurrentWorld = Mathf.Clamp(CurrentWorld, 0, 10);
        }
        else
        {
            CurrentWorld = 1;
        }

        if (PlayerPrefs.HasKey("Sound") == true)
        {
            SoundValue = PlayerPrefs.GetFloat("Sound");
            SoundValue = Mathf.Clamp(SoundValue, 0.0f, 1.0f);
        }
        else
        {
            SoundValue = 1;
        }

        if (PlayerPrefs.HasKey("Music") == true)
        {
            MusicValue = PlayerPrefs.GetFloat("Music");
            MusicValue = Mathf.Clamp(MusicValue, 0.0f, 1.0f);
        }
        else
        {
            MusicValue = 0.7f;
        }

        if (PlayerPrefs.HasKey("WinMessageShown") == true)
        {
            WinMessageShown = PlayerPrefs.GetInt("WinMessageShown");
            WinMessageShown = Mathf.Clamp(WinMessageShown, 0, 1);
        }
        else
        {
            WinMessageShown = 0;
        }

        // A stored 1 restores the unlock and also sets HasGameData, even when no level scores are
        // saved.
        if (PlayerPrefs.HasKey("LevelLock") == true)
        {
            int value = PlayerPrefs.GetInt("LevelLock");

            if (value == 1)
            {
                CheatPerformed = false;
                CheatUnlocked = true;
                HasGameData = true;
            }
            else
            {
                CheatPerformed = false;
                CheatUnlocked = false;
            }
        }
        else
        {
            CheatPerformed = false;
            CheatUnlocked = false;
        }
    }

    public static void SaveBonusGameData()
    {
        PlayerPrefs.SetInt("BonusGameStarCount", BonusGameStarCount);
        PlayerPrefs.SetInt("BonusGameAttempts", BonusGameAttempts);

        PlayerPrefs.SetInt("BonusGameMaxDistance", BonusGameMaxDistance);
        PlayerPrefs.SetInt("BonusGameMaxHeight", BonusGameMaxHeight);
        PlayerPrefs.SetInt("BonusGameMaxDuration", BonusGameMaxDuration);
        PlayerPrefs.SetInt("BonusGameMaxSpeed", BonusGameMaxSpeed);
        PlayerPrefs.SetInt("BonusGameMaxStarsCollected", BonusGameMaxStarsCollected);
        PlayerPrefs.SetInt("BonusGameMaxPowerLevel", BonusGameMaxPowerLevel);
        PlayerPrefs.SetInt("BonusGamePowerAccuracyLevel", BonusGamePowerAccuracyLevel);
        PlayerPrefs.SetInt("BonusGameAngleAccuracyLevel", BonusGameAngleAccuracyLevel);
        PlayerPrefs.SetInt("BonusGameMagnetDistanceLevel", BonusGameMagnetDistanceLevel);
        PlayerPrefs.SetInt("BonusGameMagnetPowerLevel", BonusGameMagnetPowerLevel);
        PlayerPrefs.SetInt("BonusGameLauncherSizeLevel", BonusGameLauncherSizeLevel);
        PlayerPrefs.SetInt("BonusGameTouchBoostLevel", BonusGameTouchBoostLevel);
        PlayerPrefs.SetInt("BonusGameBounceForceLevel", BonusGameBounceForceLevel);

        PlayerPrefs.Save();
    }

    public static void LoadBonusGameData()
    {
        // PlayerPrefs.GetInt returns 0 for missing keys, so with nothing saved every bonus counter
        // loads as 0.
        BonusGameStarCount = PlayerPrefs.GetInt("BonusGameStarCount");
        BonusGameAttempts = PlayerPrefs.GetInt("BonusGameAttempts");

        BonusGameMaxDistance = PlayerPrefs.GetInt("BonusGameMaxDistance");
        BonusGameMaxHeight = PlayerPrefs.GetInt("BonusGameMaxHeight");
        BonusGameMaxDuration = PlayerPrefs.GetInt("BonusGameMaxDuration");
        BonusGameMaxSpeed = PlayerPrefs.GetInt("BonusGameMaxSpeed");
        BonusGameMaxStarsCollected = PlayerPrefs.GetInt("BonusGameMaxStarsCollected");
        BonusGameMaxPowerLevel = PlayerPrefs.GetInt("BonusGameMaxPowerLevel");
        BonusGamePowerAccuracyLevel = PlayerPrefs.GetInt("BonusGamePowerAccuracyLevel");
        BonusGameAngleAccuracyLevel = PlayerPrefs.GetInt("BonusGameAngleAccuracyLevel");
        BonusGameMagnetDistanceLevel = PlayerPrefs.GetInt("BonusGameMagnetDistanceLevel");
        BonusGameMagnetPowerLevel = PlayerPrefs.GetInt("BonusGameMagnetPowerLevel");
        BonusGameLauncherSizeLevel = PlayerPrefs.GetInt("BonusGameLauncherSizeLevel");
        BonusGameTouchBoostLevel = PlayerPrefs.GetInt("BonusGameTouchBoostLevel");
        BonusGameBounceForceLevel = PlayerPrefs.GetInt("BonusGameBounceForceLevel");
    }

    public static void LoadSounds()
    {
        // Loaded lazily once and then reused; LoadMusic follows the same pattern.
        if (AudioClips == null)
        {
            AudioClips = Resources.LoadAll<AudioClip>("Sounds/");
        }
    }

    public static void LoadMusic()
    {
        if (MusicClips == null)
        {
            MusicClips = Resources.LoadAll<AudioClip>("Music/");
        }
    }

    /// <summary>
    /// Falls back to a full build when nothing is cached. Otherwise it only recounts
    /// TotalStarsCollected and leaves TotalStars and unlock thresholds as they were.
    /// </summary>
    public static void RefreshWorldData()
    {
        if (WorldData == null)
        {
            LoadWorldData();
            return;
        }

        // Levels per world; world i covers OrderedLevelIndex[i*24] up to [i*24+23].
        int Count = 24;

        int StarsCollected = 0;

        for (int i = 0; i < 8; i++)
        {
            for (int j = i * Count; j < (i * Count) + Count; j++)
            {
                int ID = OrderedLevelIndex[j];

                if (PlayerPrefs.HasKey(ID.ToString()) == true)
                {
                    // The saved value is "bounces,holeIn". Strings without exactly one comma earn
                    // nothing, and non-numeric parts make int.Parse throw.
                    string ScorePair = PlayerPrefs.GetString(ID.ToString());
                    string[] ScorePairSplit = ScorePair.Split(',');

                    if (ScorePairSplit.Length == 2)
                    {
                        int Bounces = int.Parse(ScorePairSplit[0]);
                        int HoleIn = int.Parse(ScorePairSplit[1]);

                        // A level earns up to three stars. For example, saved "3,1" on a level
                        // with Par 4 gives 3 (3 is not 99, 3 <= 4, and holeIn is 1), while "5,0"
                        // gives 1.
                        if (Bounces != 99)
                        {
                            StarsCollected++;
                        }

                        if (Bounces <= LevelData[ID].Par)
                        {
                            StarsCollected++;
                        }

                        if (HoleIn == 1)
                        {
                            StarsCollected++;
                        }
                    }
                }
            }

            WorldData[i].TotalStarsCollected = StarsCollected;
            // Reset so each world counts only its own 24 levels.
            StarsCollected = 0;
        }
    }

    public static void LoadWorldData()
    {
        // Built once; later calls do nothing while WorldData is set, and RefreshWorldData updates
        // the counts instead.
        if (WorldData == null)
        {
            WorldData = new List<global::WorldData>();

            int TotalStars = 0;
            int Count = 24;

            int StarsCollected = 0;

            for (int i = 0; i < 8; i++)
            {
                for (int j = i * Count; j < (i * Count) + Count; j++)
                {
                    int ID = OrderedLevelIndex[j];
                    
                    // Each level offers 2 stars, plus 1 when its Stars column is 1. For example,
                    // 24 levels of which 10 have Stars = 1 give 58.
                    TotalStars += 2;
                    if (LevelData[ID].Stars == 1)
                    {
                        TotalStars++;
                    }

                    if (PlayerPrefs.HasKey(ID.ToString()) == true)
                    {
                        string ScorePair = PlayerPrefs.GetString(ID.ToString());
                        string[] ScorePairSplit = ScorePair.Split(',');

                        if (ScorePairSplit.Length == 2)
                        {
                            int Bounces = int.Parse(ScorePairSplit[0]);
                            int HoleIn = int.Parse(ScorePairSplit[1]);

                            if (Bounces != 99)
                            {
                                StarsCollected++;
                            }

                            if (Bounces <= LevelData[ID].Par)
                            {
                                StarsCollected++;
                            }

                            if (HoleIn == 1)
                            {
                                StarsCollected++;
                            }
                        }
                    }
                }

                // World numbers are 1-based, unlike the loop index.
                WorldData Data = new WorldData(i + 1);
                Data.TotalStars = TotalStars;
                Data.TotalStarsCollected = StarsCollected;

                // The first world needs no stars, worlds 2–7 require 999, and the last world
                // requires its own full TotalStars.
                if (i == 0) Data.RequiredStarsForUnlock = 0;
                else if (i == 1) Data.RequiredStarsForUnlock = 999;
                else if (i == 2) Data.RequiredStarsForUnlock = 999;
                else if (i == 3) Data.RequiredStarsForUnlock = 999;
                else if (i == 4) Data.RequiredStarsForUnlock = 999;
                else if (i == 5) Data.RequiredStarsForUnlock = 999;
                else if (i == 6) Data.RequiredStarsForUnlock = 999;
                else if (i == 7) Data.RequiredStarsForUnlock = Data.TotalStars;

                WorldData.Add(Data);

                // Both totals are reset so the next world starts from zero.
                TotalStars = 0;
                StarsCollected = 0;
            }
        }
    }

    public static void LoadLevelData()
    {
        // Loaded lazily and independently of LevelData, so it is still filled when level data is
        // already cached.
        if (Buttons == null)
        {
            Buttons = Resources.LoadAll<Sprite>("Sprites/Buttons2");
        }

        if (LevelData == null)
        {
            Previews = Resources.LoadAll<Sprite>("Sprites/Previews");

            TextAsset TextLayout = Resources.Load("Levels") as TextAsset;

            string Text = TextLayout.text;

            // Each line is "index,ID,par,stars,description". Fields after the fifth are ignored,
            // so text after a comma in a description is dropped.
            string[] Lines = Text.Split('\n');

            ApplicationData.LevelData = new Dictionary<int, global::LevelData>();
            ApplicationData.OrderedLevelIndex = new List<int>();

            int Counter = 0;

            for (int i = 0; i < Lines.Length; i++)
            {
                string[] Touples = Lines[i].Split(',');

                int ID = int.Parse(Touples[1]);
                // A repeated ID replaces the earlier dictionary entry, but OrderedLevelIndex
                // receives the ID once per line.
                ApplicationData.LevelData[ID] = new global::LevelData();

                // Pairs the preview whose texture name equals the ID text; if none matches, Sprite
                // stays unset.
                for (int j = 0; j < Previews.Length; j++)
                {
                    if (Previews[j].texture.name == ID.ToString())
                    {
                        ApplicationData.LevelData[ID].Sprite = Previews[j];
                        break;
                    }
                }

                ApplicationData.LevelData[ID].Index = int.Parse(Touples[0]);
                ApplicationData.LevelData[ID].ID = int.Parse(Touples[1]);
                ApplicationData.LevelData[ID].Par = int.Parse(Touples[2]);
                ApplicationData.LevelData[ID].Stars = int.Parse(Touples[3]);
                ApplicationData.LevelData[ID].Description = Touples[4];

                // Counts levels with a well-formed saved score; any such level sets HasGameData
                // below.
                if (PlayerPrefs.HasKey(ID.ToString()) == true)
                {
                    string ScorePair = PlayerPrefs.GetString(ID.ToString());
                    string[] ScorePairSplit = ScorePair.Split(',');

                    if (ScorePairSplit.Length == 2)
                    {
                        Counter++;
                    }
                }

                ApplicationData.OrderedLevelIndex.Add(ApplicationData.LevelData[ID].ID);
            }

            if (Counter > 0)
            {
                HasGameData = true;
            }
        }
    }

    /// <summary>
    /// Returns null when the file does not exist. Otherwise LoadImage replaces the 1112x429
    /// placeholder with the image's own size and pixels.
    /// </summary>
    public static Texture2D LoadPNG(string filePath)
    {
        Texture2D tex = null;

        if (System.IO.File.Exists(filePath))
        {
            byte[] fileData = System.IO.File.ReadAllBytes(filePath);
            tex = new Texture2D(1112, 429);
            tex.LoadImage(fileData);
        }

        return tex;
    }
}
