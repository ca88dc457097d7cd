// The start: does the engine's part for the game's first scene, Loading, and runs frames until
// Loading asks for the main menu. Other scenes are not built here.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

PlayerPrefs.FilePath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
Engine.NewScene("Loading");

// The scene holds the Loading object with its Fill bar and its Text.
GameObject loadingObject = new GameObject("Loading");
GameObject fill = new GameObject("Fill");
fill.transform.parent = loadingObject.transform;
fill.transform.localScale = new Vector3(6.0f, 0.5f, 1.0f);
Loading loading = loadingObject.AddComponent<Loading>();
loading.Fill = fill;
loading.Text = new GameObject("Text").AddComponent<TextMesh>();

for (int frame = 1; SceneManager.GetActiveScene().name == "Loading"; frame++)
{
    Engine.Frame();
    Console.WriteLine("Frame " + frame + ": " + loading.Text.text + " bar width " + fill.transform.localScale.x.ToString("0.00") + " of 6.00");
}

Console.WriteLine("Next scene: " + SceneManager.GetActiveScene().name);
Console.WriteLine("Levels: " + ApplicationData.LevelData.Count + ", worlds: " + ApplicationData.WorldData.Count);
Console.WriteLine("Sound clips: " + ApplicationData.AudioClips.Length + ", music clips: " + ApplicationData.MusicClips.Length);
Console.WriteLine("Settings: sound " + ApplicationData.SoundValue + ", music " + ApplicationData.MusicValue
    + ", world " + ApplicationData.CurrentWorld + ", page " + ApplicationData.CurrentPage);

AudioSource music = GameObject.Find("MusicPlayer").GetComponent<AudioSource>();
Console.WriteLine("MusicPlayer: " + (music.isPlaying ? "playing " : "stopped ") + music.clip.name
    + " at volume " + music.volume + (music.loop ? ", looped" : ""));

// The engine writes PlayerPrefs out when the application quits.
PlayerPrefs.Save();
