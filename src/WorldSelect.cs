/*
 * Runs the world selection screen. Awake loads saved sounds, settings, level, world and music data
 * and finds its scene objects by name. Start then totals stars over the seven worlds, gives each
 * world button its data, unlocks the worlds whose star requirement is met and may show the win
 * canvas. Update first fades the screen in. After that it treats a press and release on the same
 * object as a choice: world one fades out and is entered, other worlds open the store page, and
 * the back button fades out to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldSelect : MenuBase {

	/// <summary>
	/// Set on releasing over world one; it starts the fade out that ends by submitting that world's
	/// button.
	/// </summary>
	private bool WorldSelected;
	/// <summary>
	/// Set on releasing over the back button; it starts the fade out that ends in Back.
	/// </summary>
	private bool BackPressed;

	/// <summary>
	/// Full-screen sprite whose alpha Update animates for both the fade in and the fade outs.
	/// </summary>
	private SpriteRenderer Fader;

	/// <summary>
	/// False until the opening fade reaches zero; while it is false, Update ignores taps.
	/// </summary>
	private bool Loaded;
	/// <summary>
	/// Sums over the first seven worlds, filled by RefreshTotalStarCount and shown as
	/// collected/total text.
	/// </summary>
	public int TotalStarsCollected;
	public int TotalStars;

	private GameObject BackButton;
    /// <summary>
    /// Set when a press starts on the back button, and cleared on every release.
    /// </summary>
    private GameObject PressedButton;

	/// <summary>
	/// Win message canvas, hidden in Awake and shown only by CheckForWin.
	/// </summary>
	private GameObject Canvas;

	private Color Orange = ApplicationData.Orange;



	private GameObject WorldViewer;
	/// <summary>
	/// World view that the current press started on; Update makes it flash while it is set.
	/// </summary>
	private GameObject PressedWorldView;
	private GameObject WorldView1;
	private GameObject WorldView2;
	private GameObject WorldView3;
	private GameObject WorldView4;
	private GameObject WorldView5;
	private GameObject WorldView6;
	private GameObject WorldView7;
	private GameObject WorldView8;

	private GameObject Stars;


	private void Awake()
	{
		// Data is loaded here so that Start can read ApplicationData.WorldData when it totals
		// stars and unlocks worlds.
		ApplicationData.LoadSounds ();
		ApplicationData.LoadSettings ();
		ApplicationData.LoadLevelData ();
		ApplicationData.LoadWorldData ();
		ApplicationData.LoadMusic ();

		InitializeAudioSources ();

		Init ();

		Stars = GameObject.Find ("Stars").gameObject;

		Fader = GameObject.Find ("Fader").GetComponent<SpriteRenderer> ();

		WorldViewer = GameObject.Find ("WorldViews").gameObject;

		WorldView1 = WorldViewer.transform.Find ("WorldView1").gameObject;
		WorldView2 = WorldViewer.transform.Find ("WorldView2").gameObject;
		WorldView3 = WorldViewer.transform.Find ("WorldView3").gameObject;
		WorldView4 = WorldViewer.transform.Find ("WorldView4").gameObject;
		WorldView5 = WorldViewer.transform.Find ("WorldView5").gameObject;
		WorldView6 = WorldViewer.transform.Find ("WorldView6").gameObject;
		WorldView7 = WorldViewer.transform.Find ("WorldView7").gameObject;
		WorldView8 = WorldViewer.transform.Find ("WorldView8").gameObject;

		// The eighth world view is hidden, and RefreshWorlds gives it no data or unlock.
		WorldView8.SetActive (false);

		// Taps are matched against this Body child, so its collider is what counts as the back
		// button.
		BackButton = GameObject.Find ("BackButton").transform.Find ("Body").gameObject;

		Canvas = GameObject.Find ("Canvas");
		Canvas.SetActive (false);
	}

	void Start()
	{
		// Totals come first because RefreshWorlds and CheckForWin both read them.
		RefreshTotalStarCount ();

		RefreshWorlds ();

		CheckForWin ();
	}

	public void CheckForWin()
	{
		// Shows the message when every star is collected and the saved flag is still 0;
		// CloseCanvas sets the flag to 1.
		if (ApplicationData.WinMessageShown == 0 && TotalStars == TotalStarsCollected) 
		{
			Canvas.SetActive (true);
		}
	}

	public void CloseCanvas()
	{
		// Setting the flag to 1 stops CheckForWin from showing the canvas again, and SaveSettings
		// stores it.
		ApplicationData.WinMessageShown = 1;
		ApplicationData.SaveSettings ();

		Canvas.SetActive (false);
	}

	private void RefreshTotalStarCount()
	{
		// These locals shadow the fields, hence this.TotalStars below. For example, seven worlds
		// of 30 stars each give 210.
		int TotalStars = 0;
		int StarsCollected = 0;
		for (int i = 0; i < 7; i++) 
		{
			TotalStars += ApplicationData.WorldData[i].TotalStars;
			StarsCollected += ApplicationData.WorldData [i].TotalStarsCollected;
		}

		this.TotalStars = TotalStars;
		TotalStarsCollected = StarsCollected;

		SetStarText ();
	}

	private void RefreshWorlds()
	{
		// The eighth world requires every star, for example 210 when seven worlds hold 30 each.
		ApplicationData.WorldData [7].RequiredStarsForUnlock = TotalStars;

		WorldView1.GetComponent<WorldButton> ().SetData (ApplicationData.WorldData [0], TotalStarsCollected);
		WorldView2.GetComponent<WorldButton> ().SetData (ApplicationData.WorldData [1], TotalStarsCollected);
		WorldView3.GetComponent<WorldButton> ().SetData (ApplicationData.WorldData [2], TotalStarsCollected);
		WorldView4.GetComponent<WorldButton> ().SetData (ApplicationData.WorldData [3], TotalStarsCollected);
		WorldView5.GetComponent<WorldButton> ().SetData (ApplicationData.WorldData [4], TotalStarsCollected);
		WorldView6.GetComponent<WorldButton> ().SetData (ApplicationData.WorldData [5], TotalStarsCollected);
		WorldView7.GetComponent<WorldButton> ().SetData (ApplicationData.WorldData [6], TotalStarsCollected);

		// World one always unlocks. Each other world unlocks once the collected total reaches its
		// RequiredStarsForUnlock, so 25 collected against 20 required unlocks it.
		WorldView1.GetComponent<WorldButton> ().Unlock (false);

		if (TotalStarsCollected >= ApplicationData.WorldData [1].RequiredStarsForUnlock) 
		{
			WorldView2.GetComponent<WorldButton> ().Unlock (false);
		}

		if (TotalStarsCollected >= ApplicationData.WorldData [2].RequiredStarsForUnlock) 
		{
			WorldView3.GetComponent<WorldButton> ().Unlock (false);
		}

		if (TotalStarsCollected >= ApplicationData.WorldData [3].RequiredStarsForUnlock) 
		{
			WorldView4.GetComponent<WorldButton> ().Unlock (false);
		}

		if (TotalStarsCollected >= ApplicationData.WorldData [4].RequiredStarsForUnlock) 
		{
			WorldView5.GetComponent<WorldButton> ().Unlock (false);
		}

		if (TotalStarsCollected >= ApplicationData.WorldData [5].RequiredStarsForUnlock) 
		{
			WorldView6.GetComponent<WorldButton> ().Unlock (false);
		}

		if (TotalStarsCollected >= ApplicationData.WorldData [6].RequiredStarsForUnlock) 
		{
			WorldView7.GetComponent<WorldButton> ().Unlock (false);
		}

		// The cheat unlocks worlds two to seven whatever the star count.
		if (ApplicationData.CheatUnlocked) 
		{
			WorldView2.GetComponent<WorldButton> ().Unlock (false);
			WorldView3.GetComponent<WorldButton> ().Unlock (false);
			WorldView4.GetComponent<WorldButton> ().Unlock (false);
			WorldView5.GetComponent<WorldButton> ().Unlock (false);
			WorldView6.GetComponent<WorldButton> ().Unlock (false);
			WorldView7.GetComponent<WorldButton> ().Unlock (false);
		}
	}

	private void SetStarText()
	{
		// The same collected/total text, for example 45/210, goes on the main text and on the five
		// border copies.
		Stars.transform.Find ("Text").GetComponent<TextMesh> ().text = TotalStarsCollected.ToString () + "/" + TotalStars.ToString ();
		Stars.transform.Find ("BorderText1").GetComponent<TextMesh> ().text = TotalStarsCollected.ToString () + "/" + TotalStars.ToString ();
		Stars.transform.Find ("BorderText2").GetComponent<TextMesh> ().text = TotalStarsCollected.ToString () + "/" + TotalStars.ToString ();
		Stars.transform.Find ("BorderText3").GetComponent<TextMesh> ().text = TotalStarsCollected.ToString () + "/" + TotalStars.ToString ();
		Stars.transform.Find ("BorderText4").GetComponent<TextMesh> ().text = TotalStarsCollected.ToString () + "/" + TotalStars.ToString ();
		Stars.transform.Find ("BorderText5").GetComponent<TextMesh> ().text = TotalStarsCollected.ToString () + "/" + TotalStars.ToString ();
	}
    void Update()
    {
		if (!Loaded) 
		{
			// During the fade in, alpha equals FadeTimer / 0.25: with 0.125 left the screen is
			// half black, and at 0 it is clear.
			FadeTimer -= Time.deltaTime;
			if (FadeTimer <= 0) 
			{
				Loaded = true;
				FadeTimer = 0;
			}

			Fader.color = Color.Lerp (new Color (0, 0, 0, 0), new Color (0, 0, 0, 1), FadeTimer / 0.25f);
		}
		else 
		{
			if (WorldSelected) 
			{
				// Here the lerp runs the other way, so the screen reaches full black as the timer
				// hits zero.
				FadeTimer -= Time.deltaTime;
				if (FadeTimer <= 0) 
				{
					FadeTimer = 0;
				}

				Fader.color = Color.Lerp (new Color (0, 0, 0, 1), new Color (0, 0, 0, 0), FadeTimer / 0.25f);

				if (FadeTimer <= 0)
				{
					// The world is entered only once the screen is fully black.
					PressedWorldView.GetComponent<WorldButton> ().Submit ();
				}
			}

			if (BackPressed) 
			{
				FadeTimer -= Time.deltaTime;
				if (FadeTimer <= 0) 
				{
					FadeTimer = 0;
				}

				Fader.color = Color.Lerp (new Color (0, 0, 0, 1), new Color (0, 0, 0, 0), FadeTimer / 0.25f);

				if (FadeTimer <= 0)
				{
					// Back runs only once the screen is fully black.
					Back ();
				}
			}

			if (PressedButton != null)
			{
				// The pressed back button is tinted orange every frame while it is held.
				PressedButton.transform.Find ("Background").GetComponent<SpriteRenderer> ().color = Orange;
			}

			if (PressedWorldView != null)
			{
				PressedWorldView.GetComponent<WorldButton>().Flash();
			}

			// Taps during the fade out to a world or back change nothing.
	        if (!WorldSelected && !BackPressed && Input.GetMouseButtonDown(0))
	        {
				// A zero direction with a 0.01 distance makes RaycastAll a point test of every
				// collider under the tap.
				Vector2 Position = Camera.main.ScreenToWorldPoint(Input.mousePosition);

				RaycastHit2D[] hits = Physics2D.RaycastAll(Position, new Vector2(0, 0), 0.01f);
				for (int i = 0; i < hits.Length; i++)
				{
					// The back button wins over any world view under the same point.
					if (hits[i].collider.gameObject == BackButton)
					{
						PressedButton = BackButton;
						break;
					}
					else if (hits[i].collider.tag == "WorldView")
                    {
						PressedWorldView = hits[i].collider.gameObject;
                    }
				}
			}

	        if (!WorldSelected && !BackPressed && Input.GetMouseButtonUp(0))
	        {
				Vector2 Position = Camera.main.ScreenToWorldPoint(Input.mousePosition);

				RaycastHit2D [] hits = Physics2D.RaycastAll(Position, new Vector2 (0, 0), 0.01f);
				for (int i = 0; i < hits.Length; i++) 
				{
					// A release counts only on the same object that the press started on.
					if(hits[i].collider.gameObject == BackButton && PressedButton == BackButton)
					{
						FadeTimer = 0.25f;
						BackPressed = true;
						break;
					}
					else if (hits[i].collider.tag == "WorldView" && PressedWorldView == hits[i].collider.gameObject)
					{
						// Only world number 1 is entered from here; releasing on any other world
						// opens the store page instead.
						if (PressedWorldView.GetComponent<WorldButton>().Data.Number == 1)
						{
							FadeTimer = 0.25f;
							WorldSelected = true;

							PlayClickSound ();
							break;
						}
						else
						{
							OpenStore ();
						}
					}
					else
					{
						// Any other collider under the release drops the pressed world view, so it
						// stops flashing and is not entered.
						PressedWorldView = null;
					}
				}

				// Cleared on every release, wherever the release lands.
				PressedButton = null;
	        }
	    }
    }

	public void OpenStore()
	{
		// Hands a market URL to the platform so it opens the store listing.
		Application.OpenURL("market://details?id=com.example.gorb");
	}

    private void Back()
	{
		// Settings are saved before MainMenu replaces this scene.
		ApplicationData.SaveSettings ();
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
		
    }
}
