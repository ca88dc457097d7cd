/*
 * Checks the data rules behind the menu scenes: the parsing of saved level records, star totals
 * and unlock needs per world, stored settings and their limits, a full reset, a LevelButton's
 * stars and lock, and the World Select totals. ApplicationData is filled from PlayerPrefs by
 * LoadLevelData, LoadWorldData and LoadSettings, and the scenes come from MenuScenes or
 * LevelScene. Settings, Part and Stars read values back in a form that each assertion can compare
 * in one step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules the menu scenes rest on: saved data, settings, level buttons and world totals.
    /// </summary>
    public class MenuRulesTest : SceneTest
    {
        [Fact]
        public void LevelDataParsesEveryLineInFileOrderAndCountsOnlyWellFormedScores()
        {
            // "7" has no comma, so it does not count as a score and HasGameData stays false.
            PlayerPrefs.SetString("3", "7");
            ApplicationData.LoadLevelData();
            Assert.Equal(Enumerable.Range(1, 192), ApplicationData.OrderedLevelIndex);
            LevelData level = ApplicationData.LevelData[100];
            // Level 100 has index and ID 100, par 1, no bonus star and no description.
            Assert.Equal((100, 100, 1, 0, ""), (level.Index, level.ID, level.Par, level.Stars, level.Description));
            Assert.False(ApplicationData.HasGameData);

            ApplicationData.LevelData = null;
            // A well-formed "2,0" for the same level is enough for HasGameData.
            PlayerPrefs.SetString("3", "2,0");
            ApplicationData.LoadLevelData();
            Assert.True(ApplicationData.HasGameData);
        }

        [Fact]
        public void WorldDataCountsEachWorldsStarsAndSetsTheUnlockRequirements()
        {
            PlayerPrefs.SetString("1", "1,1");
            PlayerPrefs.SetString("2", "2,0");
            PlayerPrefs.SetString("3", "99,1");
            PlayerPrefs.SetString("4", "1");
            PlayerPrefs.SetString("25", "1,0");
            ApplicationData.LoadLevelData();
            ApplicationData.LevelData[5].Stars = 1;
            ApplicationData.LoadWorldData();

            // On par with the bonus 3, over par 1, unfinished with the bonus 1, malformed 0.
            Assert.Equal(new[] { 5, 2, 0, 0, 0, 0, 0, 0 }, ApplicationData.WorldData.Select(world => world.TotalStarsCollected));
            // 192 levels make 24 per world, worth 48 stars from the completed and par stars; world
            // 1 has 49 because level 5 was given a bonus star.
            Assert.Equal(new[] { 49, 48, 48, 48, 48, 48, 48, 48 }, ApplicationData.WorldData.Select(world => world.TotalStars));
            // World 1 needs no stars, worlds 2 to 7 need 999 and world 8 needs 48.
            Assert.Equal(new[] { 0, 999, 999, 999, 999, 999, 999, 48 }, ApplicationData.WorldData.Select(world => world.RequiredStarsForUnlock));

            PlayerPrefs.SetString("26", "1,1");
            // RefreshWorldData picks up level 26's new record without LoadLevelData, so world 2
            // goes from 2 to 5.
            ApplicationData.RefreshWorldData();
            Assert.Equal(new[] { 5, 5, 0 }, ApplicationData.WorldData.Take(3).Select(world => world.TotalStarsCollected));
        }

        [Fact]
        public void SettingsFallBackToDefaultsAndClampStoredValues()
        {
            ApplicationData.LoadSettings();
            // The defaults are page 0, world 1, sound 1, music 0.7, win message 0 and no cheat;
            // saving with no cheat writes no LevelLock.
            Assert.Equal((0, 1, 1.0f, 0.7f, 0, false), Settings());
            ApplicationData.SaveSettings();
            Assert.False(PlayerPrefs.HasKey("LevelLock"));

            PlayerPrefs.SetInt("CurrentPage", 500);
            PlayerPrefs.SetInt("CurrentWorld", 12);
            PlayerPrefs.SetFloat("Sound", 1.5f);
            PlayerPrefs.SetFloat("Music", -0.5f);
            PlayerPrefs.SetInt("WinMessageShown", 3);
            PlayerPrefs.SetInt("LevelLock", 1);
            ApplicationData.LoadSettings();
            // The page clamps to 100, the world to 10, sound to 1, music to 0 and WinMessageShown
            // to 1, and a LevelLock key turns the cheat on.
            Assert.Equal((100, 10, 1.0f, 0.0f, 1, true), Settings());
            // Settings alone, with no level records, are enough for HasGameData.
            Assert.True(ApplicationData.HasGameData);
        }

        [Fact]
        public void ResetGameDataWipesScoresAndTheUnlockAndSavesDefaultSettings()
        {
            PlayerPrefs.SetString("1", "1,0");
            PlayerPrefs.SetInt("LevelLock", 1);
            PlayerPrefs.SetFloat("Music", 0.2f);
            ApplicationData.LoadLevelData();
            ApplicationData.LoadWorldData();
            ApplicationData.LoadSettings();

            // The reset clears the records, LevelLock and the cheat, zeroes the world totals and
            // stores the default music volume.
            ApplicationData.ResetGameData();
            Assert.False(ApplicationData.HasGameData);
            Assert.False(ApplicationData.CheatUnlocked);
            Assert.Equal(0, ApplicationData.WorldData[0].TotalStarsCollected);
            Assert.False(PlayerPrefs.HasKey("1"));
            Assert.False(PlayerPrefs.HasKey("LevelLock"));
            Assert.Equal(0.7f, PlayerPrefs.GetFloat("Music"));
        }

        [Fact]
        public void LevelButtonEarnsStarsByParAndBonusAndUnlocksOnlyWithAScoreOrTheCheat()
        {
            LevelButton button = MenuScenes.Build("LevelView: LevelButton\n" + MenuScenes.LevelViewParts).GetComponent<LevelButton>();
            Engine.Frame();
            // Par 3 with a bonus star; the Stars strings read Star1, Star2 and Star3 in that
            // order.
            LevelData level = new LevelData { Index = 50, ID = 50, Par = 3, Stars = 1, Description = "" };

            button.SetData(level);
            // With no record the level is locked, shows no best and no stars, and Star3 is hidden.
            Assert.True(button.Locked);
            Assert.Equal("Best: --", Part<TextMesh>(button, "BestText").text);
            Assert.Equal("000", Stars(button));
            Assert.False(Part<Transform>(button, "Star3").gameObject.activeSelf);

            PlayerPrefs.SetString("50", "4,1");
            // Four touches with the bonus is over par, so only the completed and bonus stars show.
            button.SetData(level);
            Assert.False(button.Locked);
            Assert.Equal("101", Stars(button));

            PlayerPrefs.SetString("50", "3,0");
            button.SetData(level);
            // Exactly par without the bonus shows the completed and par stars, and the Level
            // sprite stays white.
            Assert.Equal("110", Stars(button));
            Assert.True(Part<Transform>(button, "Star3").gameObject.activeSelf);
            Assert.Equal(Color.white, Part<SpriteRenderer>(button, "Level").color);

            PlayerPrefs.SetString("50", "3,1");
            button.SetData(level);
            Assert.Equal("111", Stars(button));
            // All three stars tint the Level sprite away from white.
            Assert.NotEqual(Color.white, Part<SpriteRenderer>(button, "Level").color);

            PlayerPrefs.DeleteAll();
            // LockLevel sets the button back first, so the cheat alone must unlock it.
            button.LockLevel();
            ApplicationData.CheatUnlocked = true;
            button.SetData(level);
            Assert.False(button.Locked);
        }

        [Fact]
        public void WorldSelectTotalsTheFirstSevenWorldsAndTheSavedUnlockOpensWorlds2To7()
        {
            // Level 1 is in world 1 and level 150 in world 7, while level 170 is in world 8, which
            // the seven-world total leaves out: 2 + 2 = 4.
            PlayerPrefs.SetString("1", "1,0");
            PlayerPrefs.SetString("150", "1,0");
            PlayerPrefs.SetString("170", "1,0");
            PlayerPrefs.SetInt("LevelLock", 1);
            WorldSelect select = MenuScenes.WorldSelect();
            Engine.Frame();

            Assert.Equal((4, 7 * 48), (select.TotalStarsCollected, select.TotalStars));
            // World 8 needs all 336 stars of the first seven worlds.
            Assert.Equal(7 * 48, ApplicationData.WorldData[7].RequiredStarsForUnlock);
            for (int world = 2; world <= 7; world++)
            {
                Assert.False(GameObject.Find("WorldView" + world).GetComponent<WorldButton>().Locked);
            }
        }

        [Fact]
        public void ABoxButtonInASceneWhoseGameIsNoMenuStillRunsAndGoesOnceOutOfBounds()
        {
            LevelScene.Level(1);
            GameObject button = MenuScenes.Build(MenuScenes.BoxButton(0, "Box", "tag=BoxButton"));
            Engine.Frame();
            // The Body leaves the bounds once, and 60 frames later the button is destroyed even
            // though the scene's Game is a level Game.
            button.transform.Find("Body").SendMessage("OnTriggerExit2D", Build("Bounds: BoxCollider2D").GetComponent<Collider2D>());
            Engine.Frames(60);
            Assert.True(button == null);
        }

        static (int, int, float, float, int, bool) Settings()
        {
            return (ApplicationData.CurrentPage, ApplicationData.CurrentWorld, ApplicationData.SoundValue,
                ApplicationData.MusicValue, ApplicationData.WinMessageShown, ApplicationData.CheatUnlocked);
        }

        static T Part<T>(LevelButton button, string child)
        {
            return button.transform.Find(child).GetComponent<T>();
        }

        /// <summary>
        /// The three star sprites, "1" where shown.
        /// </summary>
        static string Stars(LevelButton button)
        {
            // For example, "101" means Star1 and Star3 are shown.
            return string.Concat(new[] { "Star1", "Star2", "Star3" }.Select(star => Part<SpriteRenderer>(button, star).enabled ? "1" : "0"));
        }
    }
}
