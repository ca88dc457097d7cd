/*
 * Tests for the bonus level. Each test builds the scene through StartBonusLevel, which starts a
 * new scene, builds it and runs 15 frames. The tests stand in for the physics engine: they send
 * OnTriggerEnter2D messages and set the tracker box's position and velocity by hand. They then
 * advance frames and check texts, ApplicationData and PlayerPrefs. Any PlayerPrefs a scene should
 * read are set before StartBonusLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class BonusGameTest : SceneTest
    {
        [Fact]
        public void BothPadsLaunchATapBoostsAndOnceStillTheOverviewPaysAndSavesTheStars()
        {
            // These are set before the scene is built, so the run starts with boost level 2 and 5
            // stars.
            PlayerPrefs.SetInt("BonusGameTouchBoostLevel", 2);
            PlayerPrefs.SetInt("BonusGameStarCount", 5);
            BonusGame game = StartBonusLevel();
            Rigidbody2D box = game.Tracker.GetComponent<Rigidbody2D>();

            Press("ButtonPower", "PowerBox");
            Assert.False(game.Launched);
            Press("ButtonAngle", "AngleBox");
            Assert.True(game.Launched);
            HingeJoint2D spinner = Find<HingeJoint2D>("Launcher1/Spinner");
            Assert.True(spinner.useMotor);
            // The spinner's motor speed is 100 times the power meter's value, to three decimal
            // places.
            Assert.Equal(100.0f * Find<PowerMeter>("PowerMeter").Value, spinner.motor.motorSpeed, 3);

            // The spinner throws the box; on the way it picks up a star worth 2.
            game.Tracker.transform.position = new Vector3(274.9f, 40.3f);
            box.velocity = new Vector2(35.9f, 0.0f);
            EnterStar(game.Tracker, 2);
            // With boost level 2, the tap adds (50, 120) to the velocity: (35.9, 0) becomes (85.9,
            // 120).
            Tap(-100.0f, -100.0f);
            Assert.Equal(new Vector2(85.9f, 120.0f), box.velocity);
            Assert.NotNull(GameObject.Find("BoostPanel/Boost1"));
            Assert.Null(GameObject.Find("BoostPanel/Boost2"));

            box.velocity = Vector2.zero;
            // Done must still be false after 45 frames at rest and true after 55. This brackets
            // the moment the game ends between them.
            Engine.Frames(45);
            Assert.False(game.Done);
            Engine.Frames(10);
            Assert.True(game.Done);
            // When the game has just ended, the last panel shows 0 and the stored count is still
            // 5, so the payout comes later, during the count.
            Assert.Equal("0", Find<BonusOverviewItem>("OverviewItemPanel6").Stars.text);
            Assert.Equal(5, ApplicationData.BonusGameStarCount);

            // Stars 2, 274 m / 25, 58 m / 6, 1 s / 3, 147 km/h / 10.
            Engine.Frames(200);
            // These are integer divisions: 274/25=10, 58/6=9, 1/3=0 and 147/10=14. With the 2
            // collected stars, the total is 2+10+9+0+14=35.
            string[] counted = { "2", "10", "9", "0", "14", "35" };
            for (int i = 0; i < counted.Length; i++)
            {
                Assert.Equal(counted[i], Find<BonusOverviewItem>("OverviewItemPanel" + (i + 1)).Stars.text);
            }
            // The payout shows on the next plus text after the star's.
            Assert.Equal("+35", Find<Text>("InfoPanel/PlusText2").text);
            // The payout lands on the stored count: 5 + 35 = 40.
            Assert.Equal(40, ApplicationData.BonusGameStarCount);
            Assert.Equal(40, PlayerPrefs.GetInt("BonusGameStarCount"));
            Assert.Equal(1, PlayerPrefs.GetInt("BonusGameAttempts"));
            Assert.Equal(274, PlayerPrefs.GetInt("BonusGameMaxDistance"));
            Assert.Equal(58, PlayerPrefs.GetInt("BonusGameMaxHeight"));
            Assert.Equal(1, PlayerPrefs.GetInt("BonusGameMaxDuration"));
            Assert.Equal(147, PlayerPrefs.GetInt("BonusGameMaxSpeed"));
            Assert.Equal(2, PlayerPrefs.GetInt("BonusGameMaxStarsCollected"));
        }

        [Fact]
        public void StarsAreWholeDivisionsOfTruncatedValuesAndARunPast5000mEndsOnTheWinPanelUnpaid()
        {
            BonusGame game = StartBonusLevel();
            Launch();
            // 1249.5 m, 83 + 18.5 = 101.5 m above the horizon, 59.5 km/h.
            Land(game, 1249.5f, 83.0f, 59.5f);
            // As a flight of 19.5 s leaves it; the second at rest adds about one more.
            game.Duration = 19.5f;
            Engine.Frames(55);
            // The divisions are done on ints before conversion to float: 1249/25=49, 101/6=16,
            // 20/3=6 and 59/10=5. These go to overview panels 2 to 5, since panel 1 holds the
            // collected stars.
            float[] stars = { 1249 / 25, 101 / 6, 20 / 3, 59 / 10 };
            for (int i = 0; i < stars.Length; i++)
            {
                Assert.Equal(stars[i], Find<BonusOverviewItem>("OverviewItemPanel" + (i + 2)).StarCount);
            }

            game = StartBonusLevel();
            Launch();
            // A distance just past 5000 m, so the run counts as won.
            Land(game, 5000.5f, 0.0f, 10.0f);
            Engine.Frames(255);
            // Won: no overview, no payout, no attempt or record counted.
            Assert.True(game.Done);
            Assert.True(game.Win);
            Assert.NotNull(GameObject.Find("WinPanel"));
            Assert.Null(GameObject.Find("OverviewPanel"));
            Assert.Equal(0, ApplicationData.BonusGameStarCount);
            Assert.Equal(0, ApplicationData.BonusGameAttempts);
            Assert.Equal(0, ApplicationData.BonusGameMaxDistance);
        }

        [Fact]
        public void BuyingTakesTheCostRaisesAndSavesTheLevelAndButtonsTheStarsDoNotReachAreDisabled()
        {
            PlayerPrefs.SetInt("BonusGameStarCount", 30);
            BonusGame game = StartBonusLevel();
            // The overview's OK button opens the shop.
            game.CloseOverview();
            // Of 30 stars, panel 1's cost can be paid and panel 7's cannot.
            Assert.True(BuyButton(1).interactable);
            Assert.False(BuyButton(7).interactable);

            game.BuyMaxPowerUpgrade();
            // The first power level cost 20 (30 leaves 10), and the next level shows a cost of 50.
            Assert.Equal(10, ApplicationData.BonusGameStarCount);
            Assert.Equal(1, ApplicationData.BonusGameMaxPowerLevel);
            Assert.Equal("Level 2", Find<Text>("BuyPanel1/Level").text);
            Assert.Equal("50", Find<Text>("BuyPanel1/Cost/Cost").text);
            Assert.False(BuyButton(1).interactable);
            // 10 stars reach the magnet distance's cost of 10.
            Assert.True(BuyButton(4).interactable);

            game.BuyMagnetDistanceUpgrade();
            Assert.Equal(0, ApplicationData.BonusGameStarCount);
            Assert.False(BuyButton(4).interactable);
            game.CloseShop();
            // One frame lets the scene load, asked for at the end of the frame, take place before
            // the active scene and saved values are read.
            Engine.Frame();
            Assert.Equal("BonusLevel", ActiveScene);
            Assert.Equal(0, PlayerPrefs.GetInt("BonusGameStarCount"));
            Assert.Equal(1, PlayerPrefs.GetInt("BonusGameMaxPowerLevel"));
            Assert.Equal(1, PlayerPrefs.GetInt("BonusGameMagnetDistanceLevel"));

            // The next run's stars draw from the range of the saved magnet level.
            StartBonusLevel();
            Assert.Equal(2.5f, Find<CircleCollider2D>("BonusStarPickup(Clone)").radius);
        }

        [Fact]
        public void MenuButtonsLoadMainMenuWorldSelectAndTheBonusLevelAgain()
        {
            StartBonusLevel().ReturnToMainMenu();
            // Each button's scene load only takes place at the end of a frame, hence the Frame
            // before each check.
            Engine.Frame();
            Assert.Equal("MainMenu", ActiveScene);

            StartBonusLevel().ReturnToWorldSelect();
            Engine.Frame();
            Assert.Equal("WorldSelect", ActiveScene);

            StartBonusLevel().Restart();
            Engine.Frame();
            Assert.Equal("BonusLevel", ActiveScene);
        }

        [Fact]
        public void APickedUpStarAddsItsValueOnceAndShowsThePlusText()
        {
            BonusGame game = StartBonusLevel();
            // The PowerBox body is not the tracker, so entering the star with it adds nothing.
            EnterStar(GameObject.Find("PowerBox/Body"), 3);
            Assert.Equal(0, game.StarsCollected);
            EnterStar(game.Tracker, 3);
            // A second entry into the same star is not counted again: the total stays 3.
            EnterStar(game.Tracker, 3);
            Assert.Equal(3, game.StarsCollected);

            // The plus text is read only after a frame has passed.
            Engine.Frame();
            Text plus = Find<Text>("InfoPanel/PlusText1");
            Assert.Equal("+3", plus.text);
            Assert.Equal(ApplicationData.Red.r, plus.color.r);
            Assert.True(plus.color.a > 0.9f);
        }

        /// <summary>
        /// The BonusLevel scene, built and faded in.
        /// </summary>
        static BonusGame StartBonusLevel()
        {
            Engine.NewScene("BonusLevel");
            BonusGame game = BonusScene.Build();
            Engine.Frames(15);
            return game;
        }

        /// <summary>
        /// A box drops onto a pad and sinks it, as the physics engine would.
        /// </summary>
        static void Press(string pad, string box)
        {
            // The box's collider goes to the pad as the trigger's other collider. The 35 frames
            // give the pad time to sink.
            GameObject.Find(pad).SendMessage("OnTriggerEnter2D", GameObject.Find(box + "/Body").GetComponent<Collider2D>());
            Engine.Frames(35);
        }

        static void Launch()
        {
            Press("ButtonPower", "PowerBox");
            Press("ButtonAngle", "AngleBox");
        }

        /// <summary>
        /// The box flies one frame at a speed through a point, then comes to rest.
        /// </summary>
        static void Land(BonusGame game, float x, float y, float speed)
        {
            // Setting a speed for one frame and then zero lets the run see the box moving through
            // the point before it rests.
            game.Tracker.transform.position = new Vector3(x, y);
            game.Tracker.GetComponent<Rigidbody2D>().velocity = new Vector2(speed, 0.0f);
            Engine.Frame();
            game.Tracker.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }

        /// <summary>
        /// A body enters the first placed star, given a value, as the physics engine would tell it.
        /// </summary>
        static void EnterStar(GameObject body, int value)
        {
            // GameObject.Find gives the first match in the engine's object list. The value is
            // written before the message so the pickup's worth is known.
            GameObject star = GameObject.Find("BonusStarPickup(Clone)/BonusStarPickup");
            star.GetComponent<BonusStarPickup>().Value = value;
            star.SendMessage("OnTriggerEnter2D", body.GetComponent<Collider2D>());
        }

        static UnityEngine.UI.Button BuyButton(int panel)
        {
            return Find<UnityEngine.UI.Button>("BuyPanel" + panel + "/Cost/Button");
        }
    }
}
