/*
 * Drives the level-select screen for the current world: it loads saved progress, shows six levels
 * per page, slides between pages, and fades to black before starting a level or returning to world
 * select. Awake finds the scene objects by name, counts completed and starred levels from
 * PlayerPrefs through CalculateStats, and builds the slide tweens. Start then fills the page
 * through RefreshLevels, which relies on the unlock indices CalculateStats left behind. Update
 * runs each frame as a small state machine: an initial fade-in, then tap handling that arms an
 * object on mouse down and acts only if the release lands on that same object.
 * ApplicationData.CurrentPage and CurrentWorld decide which slice of OrderedLevelIndex is shown.
 */
using UnityEngine;

public class LevelsViewer : MenuBase 
{
	/// <summary>
	/// Win panel; Awake hides it and Update shows it once every level of the world has saved
	/// completion data.
	/// </summary>
	GameObject Canvas;

	/// <summary>
	/// Same object as Levels, found under the same name; it is switched off while Canvas is up so
	/// the grid is hidden behind the panel.
	/// </summary>
	GameObject LevelViews;

	// How big the pages should be
	int LevelsPerPage = 6;
	// Is the page refreshing?
	bool AnimatingNext, AnimatingPrev, LevelSelected, BackPressed, Entering, RefreshedLevels;

	/// <summary>
	/// Full-screen sprite whose black alpha is recomputed from FadeTimer each frame during the
	/// fade-in and the fade-outs.
	/// </summary>
	SpriteRenderer Fader;

	// Color variables
	Color Blue = new Color( 1.0f / 3.0f, 11.0f / 15.0f, 202.0f / 255.0f );
	/// <summary>
	/// Gray tints a disabled page arrow and Blue an enabled one. The mouse-down check arms Next or
	/// Prev only when its background equals Blue exactly, so these tints double as the enabled
	/// state.
	/// </summary>
	Color Gray = new Color( 156.0f / 255.0f, 156.0f / 255.0f, 156.0f / 255.0f );
	Color Orange = new Color( 214.0f / 255.0f, 140.0f / 255.0f, 87.0f / 255.0f );

	// Loading state
	bool Loaded = false;

	/// <summary>
	/// Filled by CalculateStats from saved data; Update compares Completed with TotalLevels to
	/// decide whether to show the win panel.
	/// </summary>
	public int Completed, CompletedWithStar, TotalLevels;

	// Views
	GameObject Levels;
	/// <summary>
	/// The six reusable slots of one page; RefreshLevels relocks and refills each of them whenever
	/// the page changes.
	/// </summary>
	LevelButton LevelView1, LevelView2, LevelView3, LevelView4, LevelView5, LevelView6;

	// Buttons
	GameObject BackButton, NextButton, PrevButton;

	// The level view that was last pressed
	GameObject PressedButton, PressedLevelView;

	// Tweeners
	Tweener ExitLeftTween, EnterRightTween, ExitRightTween, EnterLeftTween;

	// Original positions
	Vector2 LevelsOriginalPosition;

	// Stars counter
	GameObject Stars;

	/// <summary>
	/// Level indices, not page positions. The first three hold the first three unfinished levels in
	/// the world's order, which RefreshLevels unlocks; UnlockMessageIDX holds the fourth, which
	/// gets the lock message. Each stays -1 when the world has fewer unfinished levels.
	/// </summary>
	int UnlockedIDX1, UnlockedIDX2, UnlockedIDX3, UnlockMessageIDX;

	private void Awake()
	{
		// Data is loaded before anything reads ApplicationData, since CalculateStats and
		// SetStarText below index LevelData, OrderedLevelIndex and WorldData.
		ApplicationData.LoadLevelData();
		ApplicationData.LoadWorldData();
		ApplicationData.LoadSettings();
		ApplicationData.LoadSounds();

		InitializeAudioSources();

		Init();

		// Find controllers.
		Stars = GameObject.Find( "Stars" );
		// GameObject.Find returns null for a missing or inactive name, so each of these objects
		// must exist and be active in the scene or the following GetComponent or transform call
		// throws.
		Fader = GameObject.Find( "Fader" ).GetComponent<SpriteRenderer>();
		Levels = GameObject.Find( "LevelViews" );
		NextButton = GameObject.Find( "NextButton" );
		PrevButton = GameObject.Find( "PrevButton" );
		BackButton = GameObject.Find( "BackButton" ).transform.Find( "Body" ).gameObject;
		LevelView1 = GameObject.Find( "LevelView1" ).GetComponent< LevelButton >();
		LevelView2 = GameObject.Find( "LevelView2" ).GetComponent< LevelButton >();
		LevelView3 = GameObject.Find( "LevelView3" ).GetComponent< LevelButton >();
		LevelView4 = GameObject.Find( "LevelView4" ).GetComponent< LevelButton >();
		LevelView5 = GameObject.Find( "LevelView5" ).GetComponent< LevelButton >();
		LevelView6 = GameObject.Find( "LevelView6" ).GetComponent< LevelButton >();

		// Kept so NextPage and PrevPage can snap the grid back home when a new slide interrupts
		// one still running.
		LevelsOriginalPosition = Levels.transform.position;

        ApplicationData.LoadLevelData();
        ApplicationData.LoadSettings();
        // Must run before Start calls RefreshLevels, which reads the unlock indices set here.
        CalculateStats();
        SetStarText();

		// Tweening setup.
		float TransitionTime = 0.12f;
		// Each slide moves 4 world units in 0.12 seconds; exits ease in and entries ease out. Next
		// slides the grid out to the left and brings it back from the right, and Prev does the
		// mirror. At x = 0 the Next pair runs from 0 to -4, then from 4 to 0.
		ExitLeftTween = new Tweener( Levels.transform.position.x, 
										Levels.transform.position.x - 4, 
										System.TimeSpan.FromSeconds( TransitionTime ), 
										Quintic.EaseIn );

		EnterRightTween = new Tweener( Levels.transform.position.x + 4, 
										Levels.transform.position.x, 
										System.TimeSpan.FromSeconds( TransitionTime ), 
										Quintic.EaseOut );

		ExitRightTween = new Tweener( Levels.transform.position.x, 
										Levels.transform.position.x + 4, 
										System.TimeSpan.FromSeconds( TransitionTime ), 
										Quintic.EaseIn );

		EnterLeftTween = new Tweener( Levels.transform.position.x - 4, 
										Levels.transform.position.x, 
										System.TimeSpan.FromSeconds( TransitionTime ), 
										Quintic.EaseOut );

        Canvas = GameObject.Find("Canvas");
        // Hidden at start so the grid is visible; Update shows it as the win message.
        Canvas.SetActive(false);

        LevelViews = GameObject.Find("LevelViews");
    }

	// Running functions
	void Start() 
	{
        // Fills the six slots for whatever page ApplicationData.CurrentPage holds on entry.
        RefreshLevels();
    }
					
	/// <summary>
	/// Counts, over the current world's 24 levels, how many have saved completion data and how many
	/// met par, and records which unfinished levels should be playable. It reads only PlayerPrefs
	/// and ApplicationData and does not touch the views.
	/// </summary>
	protected void CalculateStats()
	{
        Completed = 0;              // total complete 
		CompletedWithStar = 0;      // total complete with star
		TotalLevels = 24;
        
		// Check for unlocked and completed.
		UnlockedIDX1 = -1;
		UnlockedIDX2 = -1;
		UnlockedIDX3 = -1;
		UnlockMessageIDX = -1;

		// Walks the world's slice of OrderedLevelIndex: world 1 covers positions 0 to 23 and world
		// 2 covers positions 24 to 47. CurrentWorld must be at least 1, and the list must hold 24
		// entries per world up to the current one.
		for( int i = TotalLevels * (ApplicationData.CurrentWorld - 1); i < TotalLevels * (ApplicationData.CurrentWorld - 1) + TotalLevels; i ++ )
		{
			// Get the level we are sorting.
			// GET THE ORDER INDEX AND USE THAT TO GET THE CORRECT LEVEL FROM THERE
			int Index = ApplicationData.OrderedLevelIndex[ i ];

			// Has the level ben unlocked?
			bool Unlocked = false;

			// Do we have completion data?
			if( PlayerPrefs.HasKey( Index.ToString() ) )
			{
                // Saved progress is keyed by the level index as a string, so level 37 uses key
                // "37".
                string SavedData = PlayerPrefs.GetString(Index.ToString());
                
				// Split it up
				string[] Components = SavedData.Split( new char[] {','} );
                
				// Only a value with exactly two comma-separated parts counts as completed, such as
				// "5,1"; "5" or "5,1,0" leave the level unfinished.
				if( Components.Length == 2 )
				{
					Unlocked = true;
					Completed ++;
					// The first part must parse as an integer and is compared against par. With
					// Par 6, "5,1" and "6,1" earn a star, while "7,1" does not.
					if( int.Parse( Components[ 0 ] ) <= ApplicationData.LevelData[ Index ].Par )
					{
						CompletedWithStar ++;
					}
				}


			}
			if( !Unlocked ) // If we haven't unlocked the level, it is locked.
			{
				// Unfinished levels fill the slots in play order. If the first unfinished levels
				// are 4, 5, 6 and 7, levels 4 to 6 become unlockable and level 7 shows the lock
				// message; later unfinished ones stay locked.
				if( UnlockedIDX1 == -1 ) { UnlockedIDX1 = Index; }
				else if( UnlockedIDX2 == -1 ) { UnlockedIDX2 = Index; }
				else if( UnlockedIDX3 == -1 ) { UnlockedIDX3 = Index; }
				else if( UnlockMessageIDX == -1 ) { UnlockMessageIDX = Index; }
			}
		}
	}

	/// <summary>
	/// Writes the current world's "collected/total" star count, such as "12/72", into the Text mesh
	/// and five border copies, so all six show the same string. WorldData is indexed from zero, so
	/// world 1 reads entry 0.
	/// </summary>
	private void SetStarText()
    {
        Stars.transform.Find("Text").GetComponent<TextMesh>().text = ApplicationData.WorldData[ApplicationData.CurrentWorld - 1].TotalStarsCollected.ToString() + "/" + ApplicationData.WorldData[ApplicationData.CurrentWorld - 1].TotalStars.ToString();
        Stars.transform.Find("BorderText1").GetComponent<TextMesh>().text = ApplicationData.WorldData[ApplicationData.CurrentWorld - 1].TotalStarsCollected.ToString() + "/" + ApplicationData.WorldData[ApplicationData.CurrentWorld - 1].TotalStars.ToString();
        Stars.transform.Find("BorderText2").GetComponent<TextMesh>().text = ApplicationData.WorldData[ApplicationData.CurrentWorld - 1].TotalStarsCollected.ToString() + "/" + ApplicationData.WorldData[ApplicationData.CurrentWorld - 1].TotalStars.ToString();
        Stars.transform.Find("BorderText3").GetComponent<TextMesh>().text = ApplicationData.WorldData[ApplicationData.CurrentWorld - 1].TotalStarsCollected.ToString() + "/" + ApplicationData.WorldData[ApplicationData.CurrentWorld - 1].TotalStars.ToString();
        Stars.transform.Find("BorderText4").GetComponent<TextMesh>().text = ApplicationData.WorldData[ApplicationData.CurrentWorld - 1].TotalStarsCollected.ToString() + "/" + ApplicationData.WorldData[ApplicationData.CurrentWorld - 1].TotalStars.ToString();
        Stars.transform.Find("BorderText5").GetComponent<TextMesh>().text = ApplicationData.WorldData[ApplicationData.CurrentWorld - 1].TotalStarsCollected.ToString() + "/" + ApplicationData.WorldData[ApplicationData.CurrentWorld - 1].TotalStars.ToString();
    }

    /// <summary>
    /// Restores the level grid and hides the win panel before handing the store address to the
    /// platform through Application.OpenURL.
    /// </summary>
    public void OpenStore()
    {
        LevelViews.SetActive(true);
        Canvas.SetActive(false);

        Application.OpenURL("market://details?id=com.example.puzzlegame");
    }

	void Update()
	{
        // Completed only changes in CalculateStats, so this reflects progress at scene load. The
        // flag is re-read from saved settings before the panel is shown, then set and saved at
        // once, so the panel appears a single time rather than every frame or every visit.
        if (ApplicationData.WinMessageShown == 0 && Completed == TotalLevels)
        {
            ApplicationData.LoadSettings();
            if (ApplicationData.WinMessageShown == 0)
            {
                Canvas.SetActive(true);
                LevelViews.SetActive(false);
                ApplicationData.WinMessageShown = 1;
                ApplicationData.SaveSettings();
            }
        }

        if (Canvas.activeSelf)
        {
            // Escape dismisses the win panel and brings the grid back.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                LevelViews.SetActive(true);
                Canvas.SetActive(false);
            }
        }

		// Fade in.
		if( !Loaded )
		{
			// During the fade-in, t = FadeTimer / 0.25 runs from opaque black at 0.25 down to
			// clear at 0; FadeTimer 0.1 gives alpha 0.4. Color.Lerp clamps t to the 0 to 1 range.
			// Taps are not handled until this finishes and Loaded is set.
			FadeTimer -= Time.deltaTime;
			if( FadeTimer <= 0.0f )
			{
				Loaded = true;
				FadeTimer = 0.0f;
			}

			Fader.color = Color.Lerp( new Color( 0.0f, 0.0f, 0.0f, 0.0f ), new Color( 0.0f, 0.0f, 0.0f, 1.0f ), FadeTimer / 0.25f );
		}
		else
		{
			// Level has been pressed.
			if( LevelSelected )
			{
				// Fade-out before starting a level: the Lerp endpoints are swapped. With FadeTimer
				// set to 0.25 on release, the screen goes from clear to black, and 0.05 left gives
				// alpha 0.8.
				FadeTimer -= Time.deltaTime;
				if( FadeTimer <= 0.0f )
				{
					FadeTimer = 0.0f;
				}

				Fader.color = Color.Lerp( new Color( 0.0f, 0.0f, 0.0f, 1.0f ), new Color( 0.0f, 0.0f, 0.0f, 0.0f ), FadeTimer / 0.25f );

				// Start level.
				if( FadeTimer <= 0.0f )
				{
					// Reached once FadeTimer hits zero and the screen is fully black.
					PressedLevelView.GetComponent<LevelButton>().Submit();
				}
			}

			// Back was pressed
			if( BackPressed )
			{
				// Same 0.25 second fade to black as for a level, ending in Back, which saves
				// settings and loads the world select scene.
				FadeTimer -= Time.deltaTime;
				if( FadeTimer <= 0.0f )
				{
					FadeTimer = 0.0f;
				}
				
				Fader.color = Color.Lerp( new Color( 0.0f, 0.0f, 0.0f, 1.0f ), new Color( 0.0f, 0.0f, 0.0f, 0.0f ), FadeTimer / 0.25f );
				
				// Go back.
				if( FadeTimer <= 0.0f )
				{
					Back();
				}
			}
			
			if( AnimatingNext || AnimatingPrev )
			{
				// Page content is swapped on the frame after the exit tween finishes, while the
				// grid sits about 4 units off to the side. RefreshedLevels limits this to one
				// RefreshLevels call per slide.
				if(Entering && !RefreshedLevels)
				{
					RefreshLevels();
					RefreshedLevels = true;
				}
			}
			if( AnimatingNext )
			{
				// Runs in two phases: the exit tween runs until it stops, then the entry tween
				// runs from the opposite side. Entering marks the second phase, and both flags are
				// cleared when the entry ends.
				ExitLeftTween.Update();
				Levels.transform.position = new Vector2( ExitLeftTween.Position, Levels.transform.position.y );
				if( !ExitLeftTween.Running )
				{
					Entering = true;
					EnterRightTween.Update();
					Levels.transform.position = new Vector2( EnterRightTween.Position, Levels.transform.position.y );
					if( !EnterRightTween.Running )
					{
						Entering = false;
						AnimatingNext = false;
						RefreshedLevels = false;
					}
				}
			}
			if( AnimatingPrev )
			{
				// Mirror of the Next slide: out to the right, then in from the left.
				ExitRightTween.Update();
				Levels.transform.position = new Vector2( ExitRightTween.Position, Levels.transform.position.y );
				if( !ExitRightTween.Running )
				{

					Entering = true;
					EnterLeftTween.Update();
					Levels.transform.position = new Vector2( EnterLeftTween.Position, Levels.transform.position.y );
					if( !EnterLeftTween.Running )
					{
						Entering = false;
						AnimatingPrev = false;
						RefreshedLevels = false;
					}
				}
			}

			// Run button color checker functions.
			RefreshButtons();

			// Set colors.
			if( PressedButton != null ) 
			{
				// Applied after RefreshButtons each frame, so the armed button shows orange over
				// its blue tint until the release clears PressedButton.
				PressedButton.transform.Find( "Background" ).GetComponent< SpriteRenderer >().color = Orange;
			}

			if( PressedLevelView != null )
			{
				// The armed level view flashes every frame while held and keeps flashing during
				// the fade to that level.
				PressedLevelView.GetComponent< LevelButton >().Flash();
			}

			// Raycasting. Taps during the fade out to a level or back change nothing.
			if( !LevelSelected && !BackPressed && Input.GetMouseButtonDown( 0 ) )
			{
				// RaycastAll with a zero direction and a 0.01 length acts as a point test under
				// the tap, returning every 2D collider there.
				Vector2 ClickPos = Camera.main.ScreenToWorldPoint( Input.mousePosition );
				RaycastHit2D[] Hits = Physics2D.RaycastAll( ClickPos, new Vector2( 0.0f, 0.0f ), 0.01f );
				for( int i = 0; i < Hits.Length; i ++ )
				{
					// Hit Next button
					if( Hits[ i ].collider.gameObject == NextButton )
					{
						// A gray arrow is disabled: the loop still stops, but nothing is armed, so
						// the release does nothing. Next is gray on the world's last page and Prev
						// on its first.
						if( NextButton.transform.Find( "Background" ).GetComponent<SpriteRenderer>().color == Blue )
						{
							PressedButton = NextButton;
						}
						break;
					}
					else if( Hits[ i ].collider.gameObject == PrevButton )
					{
						if( PrevButton.transform.Find( "Background" ).GetComponent<SpriteRenderer>().color == Blue )
						{
							PressedButton = PrevButton;
						}
						break;
					}
					else if( Hits[ i ].collider.gameObject == BackButton )
					{
						PressedButton = BackButton;
						break;
					}
					
					// Hit collider anywhere on a level view.
					else if( Hits[ i ].collider.tag == "LevelView" )
					{
						PressedLevelView = Hits[ i ].collider.gameObject;
						// Locked levels cannot be armed. The loop does not break here, so later
						// hits under the same point are still checked.
						if( PressedLevelView.GetComponent< LevelButton >().Locked )
						{
							PressedLevelView = null;
						}
					}
				}
			}

			// Button action.
			if( !LevelSelected && !BackPressed && Input.GetMouseButtonUp( 0 ) )
			{
				// Actions happen only on release, and only when the release lands on the same
				// object that was armed on press, so dragging off a button cancels it.
				Vector2 ClickPos = Camera.main.ScreenToWorldPoint( Input.mousePosition );
				RaycastHit2D[] Hits = Physics2D.RaycastAll( ClickPos, new Vector2( 0.0f, 0.0f ), 0.01f );
				for( int i = 0; i < Hits.Length; i ++ )
				{
					// Hit Next button
					if( Hits[ i ].collider.gameObject == NextButton &&
						PressedButton == NextButton )
					{
						NextPage();                  
                        PlayClickSound();
						break;
					}
					// Hit Prev Button
					else if( Hits[ i ].collider.gameObject == PrevButton &&
								PressedButton == PrevButton )
					{
						PrevPage();                                
                        PlayClickSound();
						break;
					}
					// Hit Back Button
					else if( Hits[ i ].collider.gameObject == BackButton &&
								PressedButton == BackButton )
					{
						// Back does not leave at once: it starts the 0.25 second fade, and Update
						// calls Back when the fade ends.
						FadeTimer = 0.25f;
						BackPressed = true;
						break;
					}

					// Hit collider anywhere on a level view.
					if( Hits[ i ].collider.tag == "LevelView" &&
								PressedLevelView == Hits[ i ].collider.gameObject )
					{
						FadeTimer = 0.25f;
						LevelSelected = true;
                        PlayClickSound();
						break;
					}
					// Reached only when this hit started nothing, so the armed level view is
					// cleared and later hits in the array cannot start it.
					PressedLevelView = null;
				}

				// A release that starts no level, over nothing too, disarms the pressed level view.
				if( !LevelSelected )
				{
					PressedLevelView = null;
				}
				// PressedButton is disarmed on every release, whether or not an action ran.
				PressedButton = null;
			}				
		}
	}

	/// <summary>
	/// Moves one page forward within the current world and starts the slide left; Update refreshes
	/// the grid later, mid-slide.
	/// </summary>
	void NextPage()
	{
		// Set the page.
		ApplicationData.CurrentPage ++;

		// The upper cap is TotalLevels * CurrentWorld / LevelsPerPage with integer division, which
		// gives 4 in world 1 and 8 in world 2.
		if( ApplicationData.CurrentPage >= TotalLevels * ApplicationData.CurrentWorld / LevelsPerPage )
		{
			ApplicationData.CurrentPage = TotalLevels * ApplicationData.CurrentWorld / LevelsPerPage;
		}

		// A press during a running slide snaps the grid home and resets the slide phase. The new
		// slide then starts from the original position and refreshes the slots again for the new
		// page.
		if( AnimatingNext || AnimatingPrev )
		{
			Levels.transform.position = LevelsOriginalPosition;
			Entering = false;
			RefreshedLevels = false;
		}

		// Refresh all of the things.
		RefreshButtons();

		// Animation play
		AnimatingPrev = false;
		AnimatingNext = true;
		// Start positions follow the grid's current x, so x = 0 sets the exit start to 0 and the
		// entry start to 4.
		ExitLeftTween.Position = Levels.transform.position.x;
		EnterRightTween.Position = Levels.transform.position.x + 4;
		ExitLeftTween.Reset();
		EnterRightTween.Reset();
		ExitLeftTween.Start();
		EnterRightTween.Start();
	}
	
	void PrevPage()
	{
		// Set the page.
		ApplicationData.CurrentPage --;

		// The lower floor is the world's first page, 4 * (CurrentWorld - 1): page 0 in world 1 and
		// page 4 in world 2. Values at or below it are set to it.
		if( ApplicationData.CurrentPage <= (TotalLevels * ApplicationData.CurrentWorld / LevelsPerPage) - (TotalLevels / LevelsPerPage) )
		{
			ApplicationData.CurrentPage = (TotalLevels * ApplicationData.CurrentWorld / LevelsPerPage) - (TotalLevels / LevelsPerPage);
		}

		if( AnimatingNext || AnimatingPrev )
		{
			Levels.transform.position = LevelsOriginalPosition;
			Entering = false;
			RefreshedLevels = false;
		}

		// Refresh all of the things.
		RefreshButtons();

		// Animation play
		AnimatingNext = false;
		AnimatingPrev = true;
		ExitRightTween.Position = Levels.transform.position.x;
		EnterLeftTween.Position = Levels.transform.position.x - 4;
		ExitRightTween.Reset();
		EnterLeftTween.Reset();
		ExitRightTween.Start();
		EnterLeftTween.Start();
	}

	/// <summary>
	/// Saves settings before leaving for the WorldSelect scene.
	/// </summary>
	void Back()
	{
		ApplicationData.SaveSettings();
        UnityEngine.SceneManagement.SceneManager.LoadScene("WorldSelect");
	}

	// This function handles the tinting of the buttons
	void RefreshButtons()
	{
		// Prev is disabled on the world's first page, the same page PrevPage floors to.
		if( ApplicationData.CurrentPage == TotalLevels * ApplicationData.CurrentWorld / LevelsPerPage - (TotalLevels / LevelsPerPage) )
		{
			PrevButton.transform.Find( "Background" ).GetComponent<SpriteRenderer>().color = Gray;
		}
		else
		{
			PrevButton.transform.Find( "Background" ).GetComponent<SpriteRenderer>().color = Blue;
		}

        // Next is disabled on the world's last page. The general test uses (23 * CurrentWorld) / 6
        // with integer division. That gives the last page for worlds 1 to 6 (3, 7, 11, 15, 19,
        // 23), but 26 for world 7, whose last page is 27; the two literal checks handle that
        // world.
        if (ApplicationData.CurrentPage == 27)
        {
            NextButton.transform.Find("Background").GetComponent<SpriteRenderer>().color = Gray;
        }
        else if (ApplicationData.CurrentPage != 26 && ApplicationData.CurrentPage == Mathf.RoundToInt((TotalLevels - 1) * ApplicationData.CurrentWorld / LevelsPerPage))
		{
			NextButton.transform.Find( "Background" ).GetComponent<SpriteRenderer>().color = Gray;
		}
		else
		{
			NextButton.transform.Find( "Background" ).GetComponent<SpriteRenderer>().color = Blue;
		}
	}

	/// <summary>
	/// Rebuilds the six slots for CurrentPage. Every view is first relocked with its lock message
	/// hidden, so nothing carries over from the previous page. Each slot inside the world then gets
	/// its level data and is unlocked when its level is one of the three indices CalculateStats
	/// picked.
	/// </summary>
	void RefreshLevels()
	{
		TotalLevels = 24; // By feature.

		// Default
		if( ApplicationData.CurrentPage < 0 )
		{
			ApplicationData.CurrentPage = 0;
		}
		if( ApplicationData.CurrentWorld < 1)
		{
			ApplicationData.CurrentWorld = 1;
		}
		// Page 5, for example, covers positions 30 to 35 of OrderedLevelIndex.
		int CurrentIndex = ApplicationData.CurrentPage * LevelsPerPage;

		// Get index for current level.
		int Level1 = 0, Level2 = 0, Level3 = 0, Level4 = 0, Level5 = 0, Level6 = 0; // Use the level order index array

		// So we can hide levels that don't exist.
		LevelView1.LockLevel();
		LevelView2.LockLevel();
		LevelView3.LockLevel();
		LevelView4.LockLevel();
		LevelView5.LockLevel();
		LevelView6.LockLevel();
		LevelView1.ToggleLockMessage( false );
		LevelView2.ToggleLockMessage( false );
		LevelView3.ToggleLockMessage( false );
		LevelView4.ToggleLockMessage( false );
		LevelView5.ToggleLockMessage( false );
		LevelView6.ToggleLockMessage( false );

        // IF WE HAVE LEVELS MORE THAN THE CURRENT INDEX, THEN GET THE APPROPRIATE INDEX
        if (CurrentIndex < ApplicationData.OrderedLevelIndex.Count)
        {
            // Positions past the end of OrderedLevelIndex leave the level index at 0.
            Level1 = ApplicationData.OrderedLevelIndex[CurrentIndex];
        }

        if (CurrentIndex + 1 < ApplicationData.OrderedLevelIndex.Count)
        {
            Level2 = ApplicationData.OrderedLevelIndex[CurrentIndex + 1];
        }
        if (CurrentIndex + 2 < ApplicationData.OrderedLevelIndex.Count)
        {
            Level3 = ApplicationData.OrderedLevelIndex[CurrentIndex + 2];
        }
        if (CurrentIndex + 3 < ApplicationData.OrderedLevelIndex.Count)
        {
            Level4 = ApplicationData.OrderedLevelIndex[CurrentIndex + 3];
        }
        if (CurrentIndex + 4 < ApplicationData.OrderedLevelIndex.Count)
        {
            Level5 = ApplicationData.OrderedLevelIndex[CurrentIndex + 4];
        }
        if (CurrentIndex + 5 < ApplicationData.OrderedLevelIndex.Count)
        {
            Level6 = ApplicationData.OrderedLevelIndex[CurrentIndex + 5];
        }

		// Unlock first 3 levels.
		if( CurrentIndex == 0 )
		{
			// Since CurrentIndex is page * 6, this branch is the first page of world 1, whose
			// first three slots are always playable.
			LevelView1.Unlock( false );
			LevelView2.Unlock( false );
			LevelView3.Unlock( false );
		}
		else if( CurrentIndex == 1 ) 
		{
			LevelView2.Unlock( false );
			LevelView3.Unlock( false );
		}
		else if( CurrentIndex == 2 ) 
		{
			LevelView3.Unlock( false );
		}

		// Test for last world
		if( CurrentIndex < ApplicationData.CurrentWorld * TotalLevels )
		{ 
			// A slot is filled only while its position is below CurrentWorld * 24, the end of this
			// world.
			LevelView1.SetData( ApplicationData.LevelData[ Level1 ] );
			LevelView1.gameObject.SetActive( true );
			
			// Unlock levels.
			if( LevelView1.Locked )
			{
				// Only a view still locked after SetData is checked. Matching any of the three
				// unlock indices opens it, and matching the fourth shows its lock message instead.
				if( UnlockedIDX1 == Level1 )
				{
					LevelView1.Unlock( false );
				}
				if( UnlockedIDX2 == Level1 )
				{
					LevelView1.Unlock( false );
				}
				if( UnlockedIDX3 == Level1 )
				{
					LevelView1.Unlock( false );
				}
				if( UnlockMessageIDX == Level1 )
				{
					LevelView1.ToggleLockMessage( true );
				}
			}
		}
		
		
		// Test for last world
		if( CurrentIndex + 1 < ApplicationData.CurrentWorld * TotalLevels )
		{
			// From slot 2 onward, a slot past the end of the world is hidden. In world 1 with
			// CurrentIndex 24, this slot's position is 25, which is not below 24, so it is hidden.
			LevelView2.SetData( ApplicationData.LevelData[ Level2 ] );
			LevelView2.gameObject.SetActive( true );
			
			// Unlock levels.
			if( LevelView2.Locked )
			{
				if( UnlockedIDX1 == Level2 )
				{
					LevelView2.Unlock( false );
				}
				if( UnlockedIDX2 == Level2 )
				{
					LevelView2.Unlock( false );
				}
				if( UnlockedIDX3 == Level2 )
				{
					LevelView2.Unlock( false );
				}
				if( UnlockMessageIDX == Level2 )
				{
					LevelView2.ToggleLockMessage( true );
				}
			}
		}
		else
		{
			LevelView2.gameObject.SetActive( false );
		}
		
		// Test for last world
		if( CurrentIndex + 2 < ApplicationData.CurrentWorld * TotalLevels )
		{
			LevelView3.SetData( ApplicationData.LevelData[ Level3 ] );
			LevelView3.gameObject.SetActive( true );
			
			// Unlock levels.
			if( LevelView3.Locked )
			{
				if( UnlockedIDX1 == Level3 )
				{
					LevelView3.Unlock( false );
				}
				if( UnlockedIDX2 == Level3 )
				{
					LevelView3.Unlock( false );
				}
				if( UnlockedIDX3 == Level3 )
				{
					LevelView3.Unlock( false );
				}
				if( UnlockMessageIDX == Level3 )
				{
					LevelView3.ToggleLockMessage( true );
				}
			}
		}
		else
		{
			LevelView3.gameObject.SetActive( false );
		}
		
		// Test for last world
		if( CurrentIndex + 3 < ApplicationData.CurrentWorld * TotalLevels )
		{
			LevelView4.SetData( ApplicationData.LevelData[ Level4 ] );
			LevelView4.gameObject.SetActive( true );
			
			// Unlock levels.
			if( LevelView4.Locked )
			{
				if( UnlockedIDX1 == Level4 )
				{
					LevelView4.Unlock( false );
				}
				if( UnlockedIDX2 == Level4 )
				{
					LevelView4.Unlock( false );
				}
				if( UnlockedIDX3 == Level4 )
				{
					LevelView4.Unlock( false );
				}
				if( UnlockMessageIDX == Level4 )
				{
					LevelView4.ToggleLockMessage( true );
				}
			}
		}
		else
		{
			LevelView4.gameObject.SetActive( false );
		}
		
		// Test for last world
		if( CurrentIndex + 4 < ApplicationData.CurrentWorld * TotalLevels )
		{
			LevelView5.SetData( ApplicationData.LevelData[ Level5 ] );
			LevelView5.gameObject.SetActive( true );
			
			// Unlock levels.
			if( LevelView5.Locked )
			{
				if( UnlockedIDX1 == Level5 )
				{
					LevelView5.Unlock( false );
				}
				if( UnlockedIDX2 == Level5 )
				{
					LevelView5.Unlock( false );
				}
				if( UnlockedIDX3 == Level5 )
				{
					LevelView5.Unlock( false );
				}
				if( UnlockMessageIDX == Level5 )
				{
					LevelView5.ToggleLockMessage( true );
				}
			}
		}
		else
		{
			LevelView5.gameObject.SetActive( false );
		}

		// Test for last world
		if( CurrentIndex + 5 < ApplicationData.CurrentWorld * TotalLevels )
		{
			LevelView6.SetData( ApplicationData.LevelData[ Level6 ] );
			LevelView6.gameObject.SetActive( true );
			
			// Unlock levels.
			if( LevelView6.Locked )
			{
				if( UnlockedIDX1 == Level6 )
				{
					LevelView6.Unlock( false );
				}
				if( UnlockedIDX2 == Level6 )
				{
					LevelView6.Unlock( false );
				}
				if( UnlockedIDX3 == Level6 )
				{
					LevelView6.Unlock( false );
				}
				if( UnlockMessageIDX == Level6 )
				{
					LevelView6.ToggleLockMessage( true );
				}
			}
		}
		else
		{
			LevelView6.gameObject.SetActive( false );
		}

		// Unlock all levels for cheaters.
		if( ApplicationData.CheatUnlocked )
		{
			// Only visible slots are unlocked, so slots hidden for lying past the world's end stay
			// hidden and untouched.
			if( LevelView1.gameObject.activeSelf ) { LevelView1.Unlock( false ); }
			if( LevelView2.gameObject.activeSelf ) { LevelView2.Unlock( false ); }
			if( LevelView3.gameObject.activeSelf ) { LevelView3.Unlock( false ); }
			if( LevelView4.gameObject.activeSelf ) { LevelView4.Unlock( false ); }
			if( LevelView5.gameObject.activeSelf ) { LevelView5.Unlock( false ); }
			if( LevelView6.gameObject.activeSelf ) { LevelView6.Unlock( false ); }
		}

	}
}
