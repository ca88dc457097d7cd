/*
 * Drives one world tile on the world-select screen. Awake caches the child objects, remembers the
 * lock's starting scale and colours, sets text sorting orders and records the full width of the
 * light progress bar. SetData then fills in star counts, the world's name and colour, and either
 * hides the labels behind the lock with a partial progress bar or shows them. Unlock and LockLevel
 * switch the tile between states later, and Update fades the lock and the flash overlay only while
 * the tile is unlocked. Submit opens the level-select scene for world 1 only.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;

public class WorldButton : MonoBehaviour 
{
	public WorldData Data;

    public bool Locked = true;

    private GameObject Lock;
	private GameObject Star;
	private GameObject WorldText;
	private GameObject StarText;
	private GameObject SubText;

	/// <summary>
	/// Captured in Awake so that LockLevel can restore the lock after Update has faded and shrunk
	/// it.
	/// </summary>
	private Vector2 LockSize;
	private Color LockBorderColor;
    private Color LockBackgroundColor;
	private Color LockTextureColor;

	/// <summary>
	/// FillerLight shows unlock progress; FillerDark sits behind it and is always set 0.056 wider
	/// than it.
	/// </summary>
	private GameObject FillerDark;
	private GameObject FillerLight;

    /// <summary>
    /// Full FillerLight width as set in the scene, read in Awake before SetData can shrink it.
    /// Unlock(false) puts the bar back to this width.
    /// </summary>
    private float MaxFiller;
    	
	/// <summary>
	/// Flash sets the overlay to FlashColor; Update then lerps it 5% per frame toward FlashReset,
	/// which has the same RGB and zero alpha.
	/// </summary>
	Color FlashColor = new Color(0.33333334f,0.73333335f,0.7921569f,0.5882353f);
	Color FlashReset = new Color(0.33333334f,0.73333335f,0.7921569f,0.0f);

	void Awake()
	{
		Star = transform.Find("Star").gameObject;
		WorldText = transform.Find("WorldText").gameObject;
		SubText = transform.Find("SubTitleText").gameObject;
		StarText = transform.Find("StarText").gameObject;

		Lock = transform.Find("Lock").gameObject;
		LockSize = Lock.transform.localScale;
		LockBorderColor = Lock.transform.Find("Border").GetComponent<SpriteRenderer>().color;
		LockBackgroundColor = Lock.transform.Find("Background").GetComponent<SpriteRenderer>().color;
		LockTextureColor = Lock.transform.Find("Texture").GetComponent<SpriteRenderer>().color;

		FillerDark = transform.Find("FillerDark").gameObject;
		FillerLight = transform.Find("FillerLight").gameObject;

        // SetTextOrder needs the text and lock objects found above, so it runs after those
        // lookups.
        SetTextOrder();
        MaxFiller = FillerLight.transform.localScale.x;
	}

	void SetTextOrder()
	{
		// Each label draws over its five Border copies (100 over 99), and the lock text over its
		// own border (105 over 104).
		WorldText.GetComponent<MeshRenderer>().sortingOrder = 100;
		WorldText.transform.Find("Border1").GetComponent<MeshRenderer>().sortingOrder = 99;
		WorldText.transform.Find("Border2").GetComponent<MeshRenderer>().sortingOrder = 99;
		WorldText.transform.Find("Border3").GetComponent<MeshRenderer>().sortingOrder = 99;
		WorldText.transform.Find("Border4").GetComponent<MeshRenderer>().sortingOrder = 99;
		WorldText.transform.Find("Border5").GetComponent<MeshRenderer>().sortingOrder = 99;

		// Star Text
		StarText.GetComponent<MeshRenderer>().sortingOrder = 100;
		StarText.transform.Find("Border1").GetComponent<MeshRenderer>().sortingOrder = 99;
		StarText.transform.Find("Border2").GetComponent<MeshRenderer>().sortingOrder = 99;
		StarText.transform.Find("Border3").GetComponent<MeshRenderer>().sortingOrder = 99;
		StarText.transform.Find("Border4").GetComponent<MeshRenderer>().sortingOrder = 99;
		StarText.transform.Find("Border5").GetComponent<MeshRenderer>().sortingOrder = 99;

        // Sub Text
        SubText.GetComponent<MeshRenderer>().sortingOrder = 99;
		
        // Lock Text
		Lock.transform.Find("Text").GetComponent<MeshRenderer>().sortingOrder = 105;
		Lock.transform.Find("TextBorder").GetComponent<MeshRenderer>().sortingOrder = 104;
	}

	/// <summary>
	/// The main text and all five copies get the same string so the outline layers line up with the
	/// label.
	/// </summary>
	void SetWorldText(string text)
	{
		WorldText.GetComponent<TextMesh>().text = text;
		WorldText.transform.Find("Border1").GetComponent<TextMesh>().text = text;
		WorldText.transform.Find("Border2").GetComponent<TextMesh>().text = text;
		WorldText.transform.Find("Border3").GetComponent<TextMesh>().text = text;
		WorldText.transform.Find("Border4").GetComponent<TextMesh>().text = text;
		WorldText.transform.Find("Border5").GetComponent<TextMesh>().text = text;
	}
	
	void SetSubText(string text)
	{
		SubText.GetComponent<TextMesh>().text = text;
	}

	/// <summary>
	/// While the tile is locked the overlay is set but stays, because Update fades it only in the
	/// unlocked branch.
	/// </summary>
	public void Flash()
	{
		transform.Find("Flash").GetComponent<SpriteRenderer>().color = FlashColor;
	}	

    void Update()
    {
        // Only an unlocked tile fades its lock. Each frame the lock's alpha and scale move 4%
        // closer to zero, and the lock is hidden once the texture alpha is down to 0.01.
        if (!Locked)
        {
            // Lerp approaches zero without ever reaching it, so the fade stops at 0.01.
            if (Lock.transform.Find("Texture").GetComponent<SpriteRenderer>().color.a > 0.01f)
            {
                Lock.transform.Find("Texture").GetComponent<SpriteRenderer>().color = Color.Lerp(Lock.transform.Find("Texture").GetComponent<SpriteRenderer>().color, new Color(Lock.transform.Find("Texture").GetComponent<SpriteRenderer>().color.r,
                    Lock.transform.Find("Texture").GetComponent<SpriteRenderer>().color.g,
                        Lock.transform.Find("Texture").GetComponent<SpriteRenderer>().color.b, 0f), 0.04f);

                Lock.transform.Find("Background").GetComponent<SpriteRenderer>().color = Color.Lerp(Lock.transform.Find("Background").GetComponent<SpriteRenderer>().color,
                    new Color(Lock.transform.Find("Background").GetComponent<SpriteRenderer>().color.r,
                    Lock.transform.Find("Background").GetComponent<SpriteRenderer>().color.g,
                    Lock.transform.Find("Background").GetComponent<SpriteRenderer>().color.b, 0f), 0.04f);

                Lock.transform.Find("Border").GetComponent<SpriteRenderer>().color = Color.Lerp(Lock.transform.Find("Border").GetComponent<SpriteRenderer>().color, new Color(Lock.transform.Find("Border").GetComponent<SpriteRenderer>().color.r,
                    Lock.transform.Find("Border").GetComponent<SpriteRenderer>().color.g,
                    Lock.transform.Find("Border").GetComponent<SpriteRenderer>().color.b, 0f), 0.04f);

                Lock.transform.localScale = Vector2.Lerp(Lock.transform.localScale, Vector2.zero, 0.04f);
            }
            else
            {
                Lock.SetActive(false);
            }

            if (transform.Find("Flash").GetComponent<SpriteRenderer>().color.a > 0.0f)
            {
                transform.Find("Flash").GetComponent<SpriteRenderer>().color = Color.Lerp(transform.Find("Flash").GetComponent<SpriteRenderer>().color, FlashReset, 0.05f);
            }
        }
    }

    public void Submit()
    {
        // Only world 1 can be entered; any other Number makes this a no-op. For world 1 the page
        // is (1 - 1) * 24 / 6 = 0 in integer arithmetic.
        if (Data.Number == 1)
        {
            ApplicationData.CurrentWorld = Data.Number;
            ApplicationData.CurrentPage = (ApplicationData.CurrentWorld - 1) * 24 / 6; // Hard coding to constant values... Bad, bad, bad programming
            // The chosen world and page are saved before the scene is replaced.
            ApplicationData.SaveSettings();
            SceneManager.LoadScene("LevelSelect");
        }        
    }

	/// <summary>
	/// The star label uses the counts stored in world; the totalStarsCollected parameter only feeds
	/// the unlock progress bar. Locked must already hold the intended state, because it decides
	/// which branch runs below.
	/// </summary>
	public void SetData(WorldData world, int totalStarsCollected)
	{
		Data = world;
		StarText.GetComponent<TextMesh>().text = world.TotalStarsCollected.ToString() + "/" + world.TotalStars.ToString();
		StarText.transform.Find("Border1").GetComponent<TextMesh>().text = world.TotalStarsCollected.ToString() + "/" + world.TotalStars.ToString();
		StarText.transform.Find("Border2").GetComponent<TextMesh>().text = world.TotalStarsCollected.ToString() + "/" + world.TotalStars.ToString();
		StarText.transform.Find("Border3").GetComponent<TextMesh>().text = world.TotalStarsCollected.ToString() + "/" + world.TotalStars.ToString();
		StarText.transform.Find("Border4").GetComponent<TextMesh>().text = world.TotalStarsCollected.ToString() + "/" + world.TotalStars.ToString();
		StarText.transform.Find("Border5").GetComponent<TextMesh>().text = world.TotalStarsCollected.ToString() + "/" + world.TotalStars.ToString();

		// Numbers 1 to 8 choose a name and colour; any other number keeps these Breezy Blue
		// defaults.
		string worldName = "Breezy Blue";
        Color color = ApplicationData.WorldBlue;
        if (Data.Number == 1)
        {
            worldName = "Breezy Blue";
            color = ApplicationData.WorldBlue;
        }
        else if (Data.Number == 2)
        {
            worldName = "Gallant Green";
            color = ApplicationData.WorldGreen;
        }
        else if (Data.Number == 3)
        {
            worldName = "Yippee Yellow";
            color = ApplicationData.WorldYellow;
        }
        else if (Data.Number == 4)
        {
            worldName = "Original Orange";
            color = ApplicationData.WorldOrange;
        }
        else if (Data.Number == 5)
        {
            worldName = "Ridiculous Red";
            color = ApplicationData.WorldRed;
        }
        else if (Data.Number == 6)
        {
            worldName = "Painful Purple";
            color = ApplicationData.WorldPurple;
        }
        else if (Data.Number == 7)
        {
            worldName = "Grim Gray";
            color = ApplicationData.WorldGray;
        }

        else if (Data.Number == 8)
        {
            worldName = "Bonus World";
            color = new Color(0.3f, 0.3f, 0.3f ,1.0f);
        }

        if (Locked)
        {
            Lock.transform.Find("Text").GetComponent<TextMesh>().text =  "Buy full game to unlock";
            Lock.transform.Find("TextBorder").GetComponent<TextMesh>().text = "Buy full game to unlock";
            Star.SetActive(false);
            WorldText.SetActive(false);
            SubText.SetActive(false);
            StarText.SetActive(false);
            // Unlock progress bar
            if (world.RequiredStarsForUnlock > 0) // We need to grab a value from somewhere or else bad things will happen
            {
                // Example: 30 stars against 60 required gives 0.5, so a light bar 1.0 wide becomes
                // 0.5 and the dark bar 0.556. Ratios above 1 clamp to a full bar. The light bar's
                // current width is scaled, not MaxFiller. When RequiredStarsForUnlock is 0 the
                // bars are left untouched.
                var progress = (float)totalStarsCollected / world.RequiredStarsForUnlock;
                // Zero progress collapses both bars to zero width, rather than leaving the dark
                // bar 0.056 wide.
                if (progress <= 0)
                {
                    FillerLight.transform.localScale = new Vector2(0, FillerLight.transform.localScale.y);
                    FillerDark.transform.localScale = new Vector2(0,FillerDark.transform.localScale.y);
                }
                else
                {
                    progress = Mathf.Clamp(progress, 0, 1);
                    FillerLight.transform.localScale = new Vector2(FillerLight.transform.localScale.x * progress, FillerLight.transform.localScale.y);
                    FillerDark.transform.localScale = new Vector2(FillerLight.transform.localScale.x + 0.056f, FillerDark.transform.localScale.y);
                }
            }
        }

        else
        {
            // This branch only shows the labels; Locked, the lock's scale and the bars stay as
            // they were.
            Star.SetActive(true);
            WorldText.SetActive(true);
            SubText.SetActive(true);
            StarText.SetActive(true);
        }

        // Set colors and stuff
        HSBColor hsb = new HSBColor(color);
        // The light bar takes the world colour unchanged; the dark bar, title and subtitle use HSB
        // variants of it.
        FillerLight.GetComponent<SpriteRenderer>().color = color;
        hsb.b = 0.6f;
        hsb.b = 0.75f;
        // Worlds 7 and 8 go grey (saturation 0, brightness 0.6). Worlds 6, 5 and 4 get saturation
        // 0.4, 0.5 and 0.6, all others 0.7, each at brightness 0.75. Example: world 5 colours the
        // dark bar and title at s 0.5, b 0.75.
        if (Data.Number == 8)
        {
            hsb.s = 0;
            hsb.b = 0.6f;
        }   
        else if (Data.Number == 7)
        {
            hsb.s = 0;
            hsb.b = 0.6f;
        }   
        else if (Data.Number == 6)
        {
            
            hsb.s = 0.4f;
        }   
        else if (Data.Number == 5)
        {
            hsb.s = 0.5f;
        }      
        else if (Data.Number == 4)
        {
            hsb.s = 0.6f;
        }
        else
        {
            hsb.s = 0.7f;
        }
        FillerDark.GetComponent<SpriteRenderer>().color = hsb.ToColor();

        // The bonus title is brightened to 0.9 while its saturation stays 0.
        if (Data.Number == 8)
        {
            hsb.b = 0.9f;
        }

        WorldText.GetComponent<TextMesh>().color = hsb.ToColor();
        SetWorldText("World " + Data.Number.ToString());

        // The subtitle keeps the same hue and saturation at brightness 0.2, much darker than the
        // title.
        hsb.b = 0.2f;
        SubText.GetComponent<TextMesh>().color = hsb.ToColor();
        SetSubText(worldName);

        // World 8 hides its star and subtitle and replaces the "World 8" title set above. This
        // runs whether the tile is locked or not.
        if (Data.Number == 8)
        {
            Star.SetActive(false);
            SubText.SetActive(false);
            SetWorldText( "Bonus World");
        }

    }

    public void Unlock(bool animate)
    {
        // With animate set, the labels and bars show as without it, but the lock keeps its size
        // so that Update fades it out.
        if (animate)
        {
            // The scale is read before the recursive call, because Unlock(false) sets it to zero.
            Vector3 lockSize = Lock.transform.localScale;
            Unlock(false);
            Lock.transform.localScale = lockSize;
        }

        else
        {
            Locked = false;
            Star.SetActive(true);
            WorldText.SetActive(true);
            StarText.SetActive(true);
            SubText.SetActive(true);

            // The bonus world shows only its title, as in SetData.
            if (Data.Number == 8)
            {
                Star.SetActive(false);
                WorldText.SetActive(true);
                StarText.SetActive(false);
                SubText.SetActive(false);
            }

            // Without animation the lock vanishes at once and both bars jump to full width, the
            // dark one 0.056 wider.
            Lock.transform.localScale = Vector2.zero;
            FillerLight.transform.localScale = new Vector2(MaxFiller, FillerLight.transform.localScale.y);
            FillerDark.transform.localScale = new Vector2(FillerLight.transform.localScale.x + 0.056f, FillerDark.transform.localScale.y);
        }
    }

    /// <summary>
    /// Reverses Unlock: hides the labels and restores the lock's size and colours saved in Awake.
    /// The progress bars are not changed.
    /// </summary>
    public void LockLevel()
    {
        Locked = true;
        Star.SetActive(false);
        WorldText.SetActive(false);
        StarText.SetActive(false);
        SubText.SetActive(false);
        Lock.transform.localScale = LockSize;
        Lock.transform.Find("Texture").GetComponent<SpriteRenderer>().color = LockTextureColor;
        Lock.transform.Find("Background").GetComponent<SpriteRenderer>().color = LockBackgroundColor;
        Lock.transform.Find("Border").GetComponent<SpriteRenderer>().color = LockBorderColor;
    }

}

/// <summary>
/// Plain record for one world. The constructor sets only Number, so the counts start at 0 and
/// Locked at false until filled in. With RequiredStarsForUnlock left at 0, SetData draws no
/// progress bar.
/// </summary>
public class WorldData
{
	public int Number;
    public int TotalStars;
    public int TotalStarsCollected;
    public int RequiredStarsForUnlock;
    public bool Locked;

	public WorldData(int number)
	{
		Number = number;
	}
}
