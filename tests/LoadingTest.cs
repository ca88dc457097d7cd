/*
 * Builds a Loading object by hand with its Fill and Text, then steps frames to check that loading
 * goes one step per frame. Music loads first, then the sounds and the level and world data. Last
 * comes the main menu, with music playing at the default volume of 0.7.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LoadingTest : SceneTest
    {
        [Fact]
        public void LoadsOneStepAFrameThenStartsTheMusicAndLoadsTheMainMenu()
        {
            Engine.NewScene("Loading");
            GameObject fill = Build("Fill:");
            // The fill starts wide at 6, so the first frame's shrink to 1 shows.
            fill.transform.localScale = new Vector3(6.0f, 1.0f, 1.0f);
            Loading loading = Build("Loading: Loading").GetComponent<Loading>();
            loading.Fill = fill;
            loading.Text = Build("Text: TextMesh").GetComponent<TextMesh>();

            Engine.Frame();
            Assert.Equal("Loading Music...", loading.Text.text);
            Assert.Equal(1.0f, fill.transform.localScale.x, 3);
            Assert.Single(ApplicationData.MusicClips);
            Assert.Null(ApplicationData.AudioClips);

            // Five frames in, 29 sound clips, 192 levels and 8 worlds are loaded.
            Engine.Frames(4);
            Assert.Equal("Loading World Data...", loading.Text.text);
            Assert.Equal(29, ApplicationData.AudioClips.Length);
            Assert.Equal(192, ApplicationData.LevelData.Count);
            Assert.Equal(8, ApplicationData.WorldData.Count);
            Assert.Equal(0.7f, ApplicationData.MusicValue);

            // Eight frames in, MainMenu is active and the Loading object is gone.
            Engine.Frames(3);
            Assert.Equal("MainMenu", ActiveScene);
            Assert.Null(GameObject.Find("Loading"));
            AudioSource music = Find<AudioSource>("MusicPlayer");
            Assert.True(music.isPlaying);
            Assert.Same(ApplicationData.MusicClips[0], music.clip);
            Assert.Equal(0.7f, music.volume);
        }
    }
}
