using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The menu scenes (main menu, options, about, world select, level select): each one built as
    /// the engine would hold it, run and tapped.
    /// </summary>
    public class MenuScenesTest : SceneTest
    {
        const int FadeFrames = 15;

        [Fact]
        public void MainMenuPopsARedBoxAndPlayFadesOutToWorldSelect()
        {
            MainMenu menu = MenuScenes.MainMenu("PlayButton");
            GameObject box = GameObject.Find("Box(Clone)");
            Box green = LevelScene.Box(BoxType.Good, 6.0f, 0.0f);
            Engine.Frames(FadeFrames);

            // The faces follow the fastest box and the runner-up, wherever each comes in the list.
            LevelScene.Body(box.transform).velocity = new Vector2(1.0f, 0.0f);
            LevelScene.Body(green).velocity = new Vector2(2.0f, 0.0f);
            Engine.Frame();
            Assert.Equal((green.gameObject, box), (menu.FastestBox, menu.SecondFastestBox));
            LevelScene.Body(box.transform).velocity = Vector2.zero;
            LevelScene.Body(green).velocity = Vector2.zero;

            Tap(4.0f, 0.0f); // the red box: it shrinks, poofs and goes
            Engine.Frames(45);
            Assert.True(box == null);
            Assert.Equal(new[] { green.gameObject }, menu.Boxes);

            SpriteRenderer fader = Find<SpriteRenderer>("Fader");
            Tap(0.0f, 0.0f); // Play: a 1.2 s pause, then the fade out
            Engine.Frames(60);
            Assert.Equal("MainMenu", ActiveScene);
            Engine.Frames(FadeFrames);
            Assert.Equal(1.0f, fader.color.a);
            Assert.Equal("WorldSelect", ActiveScene);
        }

        [Theory]
        [InlineData("OptionsButton", "Options")]
        [InlineData("AboutButton", "About")]
        [InlineData("ExitButton", "MainMenu")]
        public void MainMenuBoxButtonsLoadTheirSceneOrQuit(string buttonTag, string scene)
        {
            MenuScenes.MainMenu(buttonTag);
            Engine.Frames(FadeFrames);
            Tap(0.0f, 0.0f);
            Engine.Frames(80);
            Assert.Equal(scene, ActiveScene);
            Assert.Equal(buttonTag == "ExitButton", Application.QuitRequested);
        }

        [Fact]
        public void OptionsSetsTheMusicVolumeClearsDataOnYesOnlyAndSavesOnBack()
        {
            PlayerPrefs.SetString("1", "1,0");
            MenuScenes.Options();
            Engine.Frames(FadeFrames);

            // The music knob sits at 0.7 * 9 + 0.5 = 6.8 along the slider; dragged to 5.0 is 50%.
            Drag(-5.0f + 6.8f, 2.0f, 0.0f);
            Assert.Equal(0.5f, ApplicationData.MusicValue);
            Assert.Equal(0.5f, Find<AudioSource>("MusicPlayer").volume);
            Assert.Equal("50%", Find<TextMesh>("MusicSlider/Percentage").text);

            TapAndWait(0.0f, -2.0f, FadeFrames); // Clear data
            Assert.NotNull(GameObject.Find("Warning"));
            TapAndWait(2.0f, -2.0f, FadeFrames); // No
            Assert.Null(GameObject.Find("Warning"));
            Assert.True(PlayerPrefs.HasKey("1"));

            TapAndWait(0.0f, -2.0f, FadeFrames);
            TapAndWait(-2.0f, -2.0f, 30); // Yes
            Assert.False(PlayerPrefs.HasKey("1"));
            Assert.NotNull(GameObject.Find("Frame/ClearDataDisabled"));
            Assert.Null(GameObject.Find("Frame/ClearData"));

            TapAndWait(-6.0f, -4.0f, FadeFrames); // Back
            Assert.Equal("MainMenu", ActiveScene);
            Assert.Equal(0.5f, PlayerPrefs.GetFloat("Music"));
        }

        [Fact]
        public void AboutShowsTheVersionAndTheSecretOnceThenBackLoadsTheMainMenu()
        {
            ApplicationData.CheatPerformed = true;
            MenuScenes.About();
            Engine.Frame();
            Assert.Equal("Demo version 1.0", Find<TextMesh>("VersionNumber").text);
            Assert.NotNull(GameObject.Find("Secret"));
            Assert.Null(GameObject.Find("About"));
            Assert.Equal(1, PlayerPrefs.GetInt("LevelLock"));
            Assert.False(ApplicationData.CheatPerformed);

            Engine.Frames(FadeFrames);
            TapAndWait(0.0f, -2.0f, 20); // OK
            Assert.Null(GameObject.Find("Secret"));
            Assert.NotNull(GameObject.Find("About"));

            TapAndWait(-6.0f, -4.0f, FadeFrames);
            Assert.Equal("MainMenu", ActiveScene);
        }

        [Fact]
        public void WorldSelectShowsStarsKeepsWorld2LockedOpensTheStoreForItAndPlaysWorld1()
        {
            PlayerPrefs.SetString("1", "1,0");
            PlayerPrefs.SetString("2", "3,1");
            MenuScenes.WorldSelect();
            Engine.Frames(FadeFrames);
            Assert.Equal("4/336", Find<TextMesh>("Stars/Text").text);
            Assert.Equal("4/48", Find<TextMesh>("WorldView1/StarText").text);
            WorldButton world2 = Find<WorldButton>("WorldView2");
            Assert.True(world2.Locked);
            // An animated unlock shows the labels and the full bar at once while the lock fades.
            world2.Unlock(true);
            Engine.Frame();
            Assert.True(world2.transform.Find("WorldText").gameObject.activeSelf);
            Assert.Equal(1.0f, world2.transform.Find("FillerLight").localScale.x);
            Assert.True(world2.transform.Find("Lock").localScale.x > 0.9f);

            TapAndWait(4.0f, 0.0f, FadeFrames); // world 2
            Assert.Equal("market://details?id=com.example.gorb", Application.OpenedURL);
            Assert.Equal("WorldSelect", ActiveScene);

            TapAndWait(2.0f, 0.0f, FadeFrames); // world 1
            Assert.Equal("LevelSelect", ActiveScene);
        }

        [Fact]
        public void LevelSelectShowsScoresSlidesToTheNextPageAndLoadsAnOpenLevel()
        {
            for (int level = 1; level <= 8; level++)
            {
                PlayerPrefs.SetString(level.ToString(), level == 2 ? "3,0" : "1,0");
            }
            MenuScenes.LevelSelect();
            Engine.Frames(FadeFrames);
            Assert.Equal("15/48", Find<TextMesh>("Stars/Text").text);
            Assert.Equal("Best: <color='#28B24E'>1</color>", Part<TextMesh>(1, "BestText").text);
            Assert.Equal("Par 1", Part<TextMesh>(1, "ParText").text);
            Assert.True(Part<SpriteRenderer>(1, "Star2").enabled);
            Assert.Equal("Best: <color='#C76163'>3</color>", Part<TextMesh>(2, "BestText").text);
            Assert.True(Part<SpriteRenderer>(2, "Star1").enabled);
            Assert.False(Part<SpriteRenderer>(2, "Star2").enabled);

            // A level starts only when both the press and the release land on its view.
            Drag(2.0f, 0.0f, 30.0f);
            Drag(30.0f, 0.0f, 2.0f);
            Engine.Frames(FadeFrames);
            Assert.Equal("LevelSelect", ActiveScene);

            Transform levels = GameObject.Find("LevelViews").transform;
            Tap(4.0f, -3.0f); // Next: the page eases out to the left, then in from the right
            Engine.Frames(3);
            Assert.Equal(-0.125f, levels.position.x, 3);
            Engine.Frames(4);
            Assert.True(levels.position.x > 0.0f);
            Engine.Frames(5);
            Assert.Equal(0.0f, levels.position.x);
            Assert.Equal("Level 1-7", Part<TextMesh>(1, "LevelText").text);
            Assert.Equal("Level 1-12", Part<TextMesh>(6, "LevelText").text);
            Assert.False(Part<LevelButton>(5, "").Locked);
            Assert.True(Part<LevelButton>(6, "").Locked);

            Tap(6.0f, 0.0f); // the third view: level 9, open
            TapAndWait(12.0f, 0.0f, FadeFrames); // the locked level 12, during the fade out
            Assert.Equal("9", ActiveScene);

            MenuScenes.LevelSelect();
            Engine.Frames(FadeFrames);
            TapAndWait(-6.0f, -4.0f, FadeFrames);
            Assert.Equal("WorldSelect", ActiveScene);
        }

        static void TapAndWait(float x, float y, int frames)
        {
            Tap(x, y);
            Engine.Frames(frames);
        }

        /// <summary>
        /// Presses at a point, moves to x while held, and releases there.
        /// </summary>
        static void Drag(float fromX, float y, float toX)
        {
            Input.mousePosition = new Vector3(fromX, y);
            Input.MouseHeld = true;
            Engine.Frame();
            Input.mousePosition = new Vector3(toX, y);
            Engine.Frame();
            Input.MouseHeld = false;
            Engine.Frames(2);
        }

        /// <summary>
        /// A component of level view n or of one of its children, shown or hidden.
        /// </summary>
        static T Part<T>(int view, string child)
        {
            Transform levelView = GameObject.Find("LevelView" + view).transform;
            return (child == "" ? levelView : levelView.Find(child)).GetComponent<T>();
        }
    }
}
