/*
 * Shared base for menu scenes. It holds the tag-gathered lists of boxes, walls and box buttons,
 * two sound sources, the fade timer and the last removal point. Subclasses call Init so the sounds
 * exist, and LoadBoxes to fill the lists. RemoveBox and RemoveWall take objects out of those
 * lists, and removing a box also flags every tracked box with a good or bad removal and its own
 * random timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuBase : MonoBehaviour
{
    AudioSource[] AudioSources;

    public List<GameObject> Walls, Boxes, BoxButtons;
    public GameObject Touched, Selection, EditorRefresh;

    /// <summary>
    /// MainMenu.Update counts this down; RemoveBox sets it to 0.2.
    /// </summary>
    protected float LastRemovedTimer = 0.4f;
    public Vector3 RemovedLocation = Vector3.zero;

    /// <summary>
    /// Starts at 0.25, matching the 0.25 divisor that subclasses use in their fade lerps.
    /// </summary>
    public float FadeTimer = 0.25f;

    protected void Init()
    {
        ApplicationData.LoadSounds();

        InitializeAudioSources();
    }

    /// <summary>
    /// Adds two new sources to this object: index 0 is played by PlayPopSound and index 1 by
    /// PlayClickSound. ApplicationData.AudioClips must already be loaded, which is why Init calls
    /// LoadSounds first.
    /// </summary>
    protected void InitializeAudioSources()
    {
        AudioSources = GetComponents<AudioSource>();
        AudioSources = new AudioSource[2];
        
        AudioSource Temp = gameObject.AddComponent<AudioSource>();
        Temp.clip = ApplicationData.AudioClips[0];
        Temp.playOnAwake = false;
        AudioSources[0] = Temp;

        Temp = gameObject.AddComponent<AudioSource>();
        Temp.clip = ApplicationData.AudioClips[11];
        Temp.playOnAwake = false;
        AudioSources[1] = Temp;
    }

    public void PlayPopSound()
    {
        // Volume is re-read from SoundValue on each play, so a settings change takes effect
        // without rebuilding the sources.
        AudioSources[0].volume = ApplicationData.SoundValue;
        AudioSources[0].Play();
    }

    public void PlayClickSound()
    {
        AudioSources[1].volume = ApplicationData.SoundValue;
        AudioSources[1].Play();
    }

    void Start()
    {
        LoadBoxes();
    }

    /// <summary>
    /// Objects that are not tracked are ignored, so removing the same box twice notifies the boxes
    /// only once.
    /// </summary>
    public void RemoveBox(GameObject go)
    {
        if(Boxes.Contains(go))
        {
            // The removal point is 1.5 units below the box's world position.
            RemovedLocation = go.transform.position + new Vector3(0.0f, -1.5f);

            // Good and Neutral boxes set GoodRemoved, and any other type sets BadRemoved. The loop
            // runs before Remove, so the removed box is flagged too.
            if (go.GetComponent<BoxBase>().Type == BoxType.Good ||
                go.GetComponent<BoxBase>().Type == BoxType.Neutral)
            {
                for (int i = 0; i < Boxes.Count; i++)
                {
                    Boxes[i].GetComponent<BoxBase>().GoodRemoved = true;
                    Boxes[i].GetComponent<BoxBase>().GoodRemovedTimer = 
                        Random.Range(1.0f, 3.0f);
                }
            }
            else
            {
                for (int i = 0; i < Boxes.Count; i++)
                {
                    Boxes[i].GetComponent<BoxBase>().BadRemoved = true;
                    Boxes[i].GetComponent<BoxBase>().BadRemovedTimer = 
                        Random.Range(1.0f, 3.0f);
                }
            }

            Boxes.Remove(go);

            LastRemovedTimer = 0.2f;
        }
    }

    public void RemoveWall(GameObject go)
    {
        if (Walls.Contains(go))
        {
            Walls.Remove(go);
        }
    }

    protected void LoadBoxes()
    {
        //Box
        GameObject[] Temp = GameObject.FindGameObjectsWithTag("Box");

        // The lists are rebuilt rather than appended, and the Contains checks skip any repeats in
        // the search results.
        Boxes = new List<GameObject>();

        for (int i = 0; i < Temp.Length; i++)
        {
            if (!Boxes.Contains(Temp[i]))
            {
                Boxes.Add(Temp[i]);
            }
        }

        //Wall
        Temp = GameObject.FindGameObjectsWithTag("Wall");

        Walls = new List<GameObject>();

        for (int i = 0; i < Temp.Length; i++)
        {
            if (!Walls.Contains(Temp[i]))
            {
                Walls.Add(Temp[i]);
            }
        }

        //Box Button
        Temp = GameObject.FindGameObjectsWithTag("BoxButton");

        BoxButtons = new List<GameObject>();

        for (int i = 0; i < Temp.Length; i++)
        {
            if (!BoxButtons.Contains(Temp[i]))
            {
                BoxButtons.Add(Temp[i]);
            }
        }
    }
}
