/*
 * Drives level scenes frame by frame through taps and sent trigger messages, and checks what the
 * Game reports: win and fail, lit stars, panel states, saved records and the scenes its buttons
 * load. Saved records in PlayerPrefs take the form "touches,bonus", with the bonus as 1 or 0. Bare
 * builds a Game outside any scene, so its non-public SaveData, InitializeStatus,
 * GetSuccessMessage, GetFailMessage and GetNextRandom can be called one by one through reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.LevelScene;
using UIButton = UnityEngine.UI.Button;

namespace Tests
{
    public class LevelTest : SceneTest
    {
        /// <summary>
        /// True once the star's Animator has its LightUp flag set.
        /// </summary>
        static bool Lit(string star)
        {
            return Panel("MainPanel/" + star).GetComponent<Animator>().GetBool("LightUp");
        }

        static string Message()
        {
            return Panel("MainPanel/BackgroundPanel/MessagePanel/Text").GetComponent<Text>().text;
        }

        [Fact]
        public void TappingTheRedBoxWinsTheLevelLightsTheStarsSavesAndItsButtonsLoadTheirScenes()
        {
            Game game = Level(1);
            Box red = Box(BoxType.Bad, -2, 0);
            Box(BoxType.Good, 2, 0);
            Engine.Frame();

            // Both taps land on boxes, yet only one touch is counted.
            Tap(2, 0);
            Tap(-2, 0);
            Assert.Equal(1, game.TouchCount);
            // At 20 frames the red box has left Game.Boxes and CheckingPanel shows, but the win is
            // not yet decided.
            Engine.Frames(20);
            Assert.Single(game.Boxes);
            Assert.True(GameObject.Find("CheckingPanel").activeSelf);
            Assert.False(game.LevelWin);

            // By 85 frames the red box is destroyed and the level is won.
            Engine.Frames(65);
            Assert.True(red == null);
            Assert.True(game.LevelWin);
            Assert.True(Panel("MainPanel/LevelCompletePanel").activeSelf);
            Assert.False(Panel("MainPanel/OnParPanel").activeSelf);
            Assert.Contains(Message(), ApplicationData.ParTexts);
            // One touch with no bonus is saved as "1,0", which gives two stars: completed and par.
            Assert.Equal("1,0", PlayerPrefs.GetString("1"));
            Assert.Equal(2, ApplicationData.WorldData[0].TotalStarsCollected);

            // GetComponentsInChildren returns the buttons in hierarchy order: 0 is Next, 1 is
            // Restart and 2 is Level select.
            UIButton[] buttons = Panel("MainPanel/BackgroundPanel/NextLevelPanel").GetComponentsInChildren<UIButton>();
            // The stars light 25 frames apart, and the buttons stay disabled until one frame after
            // the last star.
            Engine.Frames(25);
            Assert.True(Lit("LevelCompletePanel/CompletedStar") && !Lit("LevelCompletePanel/OverParStar"));
            Assert.False(buttons[0].interactable);
            Engine.Frames(25);
            Assert.True(Lit("LevelCompletePanel/OverParStar"));
            Engine.Frame();
            Assert.All(buttons, b => Assert.True(b.interactable));

            // Restart, Level select, then Next.
            foreach ((int button, string scene) in new[] { (1, "1"), (2, "LevelSelect"), (0, "2") })
            {
                // Each click loads its scene after one frame, and Next goes from level 1 to scene
                // "2".
                buttons[button].onClick.Invoke();
                Engine.Frame();
                Assert.Equal(scene, ActiveScene);
            }
        }

        [Fact]
        public void LosingAGreenBoxOrOnlyUntouchableBadBoxesRestingASecondFailsTheLevel()
        {
            Game game = Level(1);
            Box(BoxType.Bad, -2, 0);
            Box green = Box(BoxType.Good, 2, 0);
            Engine.Frame();
            // A second out of bounds and the green box is gone.
            Collider(green).SendMessage("OnTriggerExit2D", Build("Bounds: BoxCollider2D").GetComponent<Collider2D>());
            // The fail lands between 48 and 54 frames after the green box leaves.
            Engine.Frames(48);
            Assert.False(game.LevelFail);
            Engine.Frames(6);
            Assert.True(game.LevelFail);
            Assert.True(green == null);
            // FailCount lives on ApplicationData, so it carries over to the second scene below,
            // which expects 2.
            Assert.Equal(1, ApplicationData.FailCount);
            Assert.Contains(Message(), ApplicationData.FailTexts);
            // A failure paints the message background with ApplicationData.Red and leaves Next
            // shown but disabled.
            Assert.Equal(ApplicationData.Red, Panel("MainPanel/BackgroundPanel/Panel").GetComponent<Image>().color);
            UIButton next = Panel("MainPanel/BackgroundPanel/NextLevelPanel/NextLevelButton").GetComponent<UIButton>();
            Assert.True(next.gameObject.activeSelf && !next.interactable);
            Assert.True(Panel("MainPanel/BackgroundPanel/NextLevelPanel/RestartLevelButton").activeSelf);
            // Taps made after the fail are not counted.
            Tap(-2, 0);
            Assert.Equal(0, game.TouchCount);

            game = Level(1);
            Box solid = Box(BoxType.Solid, 0, 0);
            // Only a Solid box is in this scene, and 40 frames pass at rest before it moves.
            Engine.Frames(40);
            // A move restarts the second.
            Body(solid).velocity = new Vector2(1, 0);
            Engine.Frame();
            // After the one-frame move the box stops, and the fail comes only 46 to 56 frames
            // later, so the 40 frames of rest before the move no longer count.
            Body(solid).velocity = Vector2.zero;
            Engine.Frames(45);
            Assert.False(game.LevelFail);
            Engine.Frames(10);
            Assert.True(game.LevelFail);
            Assert.Equal(2, ApplicationData.FailCount);
        }

        [Fact]
        public void APickedUpBonusStarShowsTheBonusPanelLightsThreeStarsAndIsSaved()
        {
            // LoadLevelData runs first so that LevelData exists, and Stars = 1 gives level 1 a
            // bonus star to collect.
            ApplicationData.LoadLevelData();
            ApplicationData.LevelData[1].Stars = 1;
            Game game = Level(1);
            Box green = Box(BoxType.Good, 0, 0);
            StarPickup star = Build("Star: StarPickup Animator CircleCollider2D tag=Star\n  Particles: ParticleSystem", 0, 3).GetComponent<StarPickup>();
            Engine.Frame();
            // A collider that does not belong to a box does not pick the star up.
            star.SendMessage("OnTriggerEnter2D", Build("Other: BoxCollider2D").GetComponent<Collider2D>());
            Assert.False(star.Pickedup);
            star.SendMessage("OnTriggerEnter2D", Collider(green));
            Assert.True(star.Pickedup && star.transform.Find("Particles").gameObject.activeSelf);
            // A pickup plays the Game's AudioSource at index 18.
            Assert.True(game.GetComponents<AudioSource>()[18].isPlaying);
            Engine.Frames(25);
            // After 25 frames the star's particles emit no more.
            Assert.Equal(0, star.GetComponentsInChildren<ParticleSystem>()[0].emission.rate.constantMax);
            Assert.True(star.GetComponent<Animator>().GetBool("Pickup"));

            Engine.Frames(60);
            Assert.True(game.LevelWin);
            // With the bonus, OnParPanel shows instead of LevelCompletePanel, and its BonusPanel
            // is green.
            Assert.True(Panel("MainPanel/OnParPanel").activeSelf && !Panel("MainPanel/LevelCompletePanel").activeSelf);
            Assert.Equal(ApplicationData.Green, Panel("MainPanel/OnParPanel/BonusPanel").GetComponent<Image>().color);
            Engine.Frames(75);
            Assert.True(Lit("OnParPanel/CompletedStar") && Lit("OnParPanel/ParStar") && Lit("OnParPanel/BonusStar"));
            // Zero touches with the bonus saves "0,1" and three stars.
            Assert.Equal("0,1", PlayerPrefs.GetString("1"));
            Assert.Equal(3, ApplicationData.WorldData[0].TotalStarsCollected);
        }

        static Game Bare()
        {
            // Sets level 1 and loads the level and world data, so SaveData and InitializeStatus
            // find the level's record; the Game gets no scene around it.
            ApplicationData.CurrentLevel = 1;
            ApplicationData.LoadLevelData();
            ApplicationData.LoadWorldData();
            return new GameObject("Game").AddComponent<Game>();
        }

        [Fact]
        public void SavedRecordsKeepTheBestTouchesAndBonusAndGiveTheStatusAndStars()
        {
            Game game = Bare();
            PlayerPrefs.SetString("1", "3,1");
            game.TouchCount = 5;
            // Five touches against a saved best of 3 leave the record as it was.
            Call(game, "SaveData");
            Assert.Equal("3,1", PlayerPrefs.GetString("1"));
            game.TouchCount = 2;
            Call(game, "SaveData");
            // Two touches lower the best to 2 and keep the saved bonus.
            Assert.Equal("2,1", PlayerPrefs.GetString("1"));
            PlayerPrefs.SetString("1", "2,0");
            Set(game, "StarCollected", true);
            // A collected star raises the bonus of "2,0" to 1.
            Call(game, "SaveData");
            Assert.Equal("2,1", PlayerPrefs.GetString("1"));

            PlayerPrefs.DeleteAll();
            // As the rows show, level 1 has par 1: no record means NotPlayed, 0 touches UnderPar,
            // 1 OnPar and 2 OverPar; the completed star comes with any record.
            foreach ((string record, LevelStatus status, bool par, bool bonus) in new[] { (null, LevelStatus.NotPlayed, false, false),
                ("0,1", LevelStatus.UnderPar, true, true), ("1,0", LevelStatus.OnPar, true, false), ("2,5", LevelStatus.OverPar, false, false) })
            {
                if (record != null)
                {
                    PlayerPrefs.SetString("1", record);
                }
                // A fresh Game is made for each row, after that row's record is set.
                game = Bare();
                Call(game, "InitializeStatus");
                Assert.Equal(status, game.Status);
                Assert.Equal(record != null, Get<bool>(game, "HasCompletedStar"));
                Assert.Equal(par, Get<bool>(game, "HasParStar"));
                Assert.Equal(bonus, Get<bool>(game, "HasBonusStar"));
            }
        }

        [Fact]
        public void MessagesComeFromTheListForStatusTouchesAgainstParAndFailCount()
        {
            // Each static List<string> on ApplicationData becomes two copies of its own name, so a
            // returned message names the list it came from.
            foreach (FieldInfo field in typeof(ApplicationData).GetFields().Where(f => f.FieldType == typeof(List<string>)))
            {
                field.SetValue(null, new List<string> { field.Name, field.Name });
            }
            Game game = Bare();
            Call(game, "InitializeStatus");

            // With par 1 and the level not yet played, 0 touches is below par, 1 on par, 2 one
            // above, 3 two above and 4 way above; a saved status moves the pick to the
            // AlreadyOnPar or AlreadyOverPar lists.
            foreach ((LevelStatus status, int touches, string list) in new[] { (LevelStatus.NotPlayed, 0, "BelowParTexts"),
                (LevelStatus.NotPlayed, 1, "ParTexts"), (LevelStatus.NotPlayed, 2, "OneAboveParTexts"), (LevelStatus.NotPlayed, 3, "TwoAboveParTexts"),
                (LevelStatus.NotPlayed, 4, "WayAboveParTexts"), (LevelStatus.UnderPar, 1, "AlreadyOnParOnParTexts"), (LevelStatus.OnPar, 2, "AlreadyOnParOverParTexts"),
                (LevelStatus.OverPar, 1, "AlreadyOverParOnParTexts"), (LevelStatus.OverPar, 3, "AlreadyOverParOverParTexts"), (LevelStatus.OverPar, 4, "AlreadyOverParWayOverParTexts") })
            {
                game.Status = status;
                game.TouchCount = touches;
                Assert.Equal(list, Call(game, "GetSuccessMessage"));
            }

            // Three fails give FailTexts and four give MassiveFailTexts, and an OverPar status
            // also gives MassiveFailTexts at four.
            foreach ((LevelStatus status, int fails, string list) in new[] { (LevelStatus.NotPlayed, 3, "FailTexts"), (LevelStatus.NotPlayed, 4, "MassiveFailTexts"),
                (LevelStatus.OnPar, 9, "AlreadyOnParFailTexts"), (LevelStatus.OverPar, 3, "AlreadyOverParFailTexts"), (LevelStatus.OverPar, 4, "MassiveFailTexts") })
            {
                game.Status = status;
                ApplicationData.FailCount = fails;
                Assert.Equal(list, Call(game, "GetFailMessage"));
            }
        }

        [Fact]
        public void GetNextRandomNeverRepeatsTheLastValue()
        {
            Game game = new GameObject("Game").AddComponent<Game>();
            HashSet<int> seen = new HashSet<int>();
            // -1 lies outside 0 to 2, so the first pick never trips the check.
            int last = -1;
            for (int i = 0; i < 200; i++)
            {
                // There are 200 picks from 0 to 2: each differs from the one before, and all three
                // values turn up.
                int next = (int)Call(game, "GetNextRandom", 3);
                Assert.NotEqual(last, next);
                seen.Add(last = next);
            }
            Assert.Equal(new[] { 0, 1, 2 }, seen.OrderBy(n => n));
        }
    }
}
