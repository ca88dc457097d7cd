/*
 * Shows one level's entry, with its number, description, par, best move count and stars, and loads
 * that level's scene when submitted. SetData fills the button from a LevelData and the player's
 * saved record in PlayerPrefs, decides which star sprites are lit, and unlocks the button when a
 * record exists or a cheat flag is set; Awake must already have run, since SetData uses the child
 * references it looks up. While unlocked, Update shows the info texts and fades the lock and any
 * flash started by Flash. Unlock and LockLevel switch between the two states, and Submit acts only
 * when unlocked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelButton : MonoBehaviour
{
  /* <summary>
   * <para> This class stores information about the button and manages it's behaviour and state as well.
   * </para>
   */

    private bool StarCollected;                         //Variable for if star is collected.
    /// <summary>
    /// Best move count read from PlayerPrefs; 99 is the placeholder meaning no saved record, and
    /// SetData tests for it both to show '--' and to decide unlocking.
    /// </summary>
    private int Best;                                   //Best amount of moves.

    private LevelData Data;                             //Data of the level associated with this.
    private GameObject Lock;                            //Lock sprite component.
    private GameObject Star1;                           //Information for star 1.
    private GameObject Star2;                           //Information for star 2.
    private GameObject Star3;                           //Information for star 3.
    private GameObject ParText;                         //Par text component.
    private GameObject BestText;                        //Best text component.
    private GameObject LevelText;                       //Level number text component.
    private GameObject SubTitle;                        //Subtitle level component.
    private SpriteRenderer Background;                  //Background sprite component.
    /// <summary>
    /// Flash sets this colour at about 59 percent opacity; Update fades it towards FlashReset,
    /// which differs only in alpha, so only the opacity changes.
    /// </summary>
    private Color FlashColor =                          //Colour of the flash effect.
        new Color(85f/255f, 187f/255f, 202f/255f, 150f/255f);
    private Color FlashReset =                          //Transparent flash colour.
        new Color(85f/255f, 187f/255f, 202f/255f, 0.0f);
    private TextMesh LetterC;                           //Letter meshes.
    private TextMesh LetterP;                           //Letter meshes.
    private TextMesh LetterB;                           //Letter meshes.
    private TextMesh LetterBorderC;                     //Letter border meshes.
    private TextMesh LetterBorderP;                     //Letter border meshes.
    private TextMesh LetterBorderB;                     //Letter border meshes.
    private GameObject LockText;                        //Lock text component.
    private GameObject LockTextBorder;                  //Lock text border component.
    /// <summary>
    /// Scale and colours are captured in Awake, before any fade, so LockLevel can restore the
    /// full-size, opaque lock after Update or Unlock has shrunk and faded it.
    /// </summary>
    private Vector2 LockSize;                           //Size of the lock item.
    private Color LockBackgroundColor;                  //Colour of the lock background sprite component.
    private Color LockTextureColor;                     //Colour of the lock texture sprite component.
    private SpriteRenderer FillerTop;                   //Top filler sprite component.
    private SpriteRenderer FillerBottom;                //Bottom filler sprite component.

    /// <summary>
    /// Starts true; cleared by Unlock and set again by LockLevel. Update and Submit act only while
    /// it is false.
    /// </summary>
    public bool Locked                                  //Boolean for if the level is locked.
      = true;

  /* <summary>
   * <para> Function that is called when the level button object is loaded. This function initialises
   * a range of parameters that form the button.
   * </para>
   */
      
    private void Awake()
    {
        // Every info child starts inactive; Update or Unlock(false) shows them once the level is
        // unlocked, and SetData decides Star3 separately.
        Star1 = transform.Find("Star1").gameObject;
        Star2 = transform.Find("Star2").gameObject;
        Star3 = transform.Find("Star3").gameObject;
        ParText = transform.Find("ParText").gameObject;    
        BestText = transform.Find("BestText").gameObject;   
        LevelText = transform.Find("LevelText").gameObject;
        SubTitle = transform.Find("SubTitleText").gameObject;
        Star1.SetActive(false);
        Star2.SetActive(false);
        Star3.SetActive(false);
        ParText.SetActive(false);
        BestText.SetActive(false);
        LevelText.SetActive(false);
        SubTitle.SetActive(false);
        Lock = transform.Find("Lock").gameObject;
        LockSize = Lock.transform.localScale;
        LockText = Lock.transform.Find("Text").gameObject;
        LockTextBorder = LockText.transform.Find("Border").gameObject;
        // Each text sits one sorting step above its border copy: lock text 80 over 79, star
        // letters 55 over 54, titles 60 over 59, so the outlines draw behind the glyphs.
        LockText.GetComponent<MeshRenderer>().sortingOrder = 80;
        LockTextBorder.GetComponent<MeshRenderer>().sortingOrder = 79;
        LockBackgroundColor = Lock.transform.Find("Background")
        .GetComponent<SpriteRenderer>().color;
        LockTextureColor = Lock.transform.Find("Texture")
        .GetComponent<SpriteRenderer>().color;
        Star1.transform.Find("Letter").GetComponent<MeshRenderer>().sortingOrder = 55;
        Star1.transform.Find("LetterBorder").GetComponent<MeshRenderer>().sortingOrder = 54;
        Star2.transform.Find("Letter").GetComponent<MeshRenderer>().sortingOrder = 55;
        Star2.transform.Find("LetterBorder").GetComponent<MeshRenderer>().sortingOrder = 54;
        Star3.transform.Find("Letter").GetComponent<MeshRenderer>().sortingOrder = 55;
        Star3.transform.Find("LetterBorder").GetComponent<MeshRenderer>().sortingOrder = 54;
        LevelText.GetComponent<MeshRenderer>().sortingOrder = 60;
        SubTitle.GetComponent<MeshRenderer>().sortingOrder = 60;
        ParText.GetComponent<MeshRenderer>().sortingOrder = 60;
        BestText.GetComponent<MeshRenderer>().sortingOrder = 60;
        LevelText.transform.Find("Border1").GetComponent<MeshRenderer>().sortingOrder = 59;
        LevelText.transform.Find("Border2").GetComponent<MeshRenderer>().sortingOrder = 59;
        LevelText.transform.Find("Border3").GetComponent<MeshRenderer>().sortingOrder = 59;
        LevelText.transform.Find("Border4").GetComponent<MeshRenderer>().sortingOrder = 59;
        LevelText.transform.Find("Border5").GetComponent<MeshRenderer>().sortingOrder = 59;
        SubTitle.transform.Find("Border1").GetComponent<MeshRenderer>().sortingOrder = 59;
        SubTitle.transform.Find("Border2").GetComponent<MeshRenderer>().sortingOrder = 59;
        SubTitle.transform.Find("Border3").GetComponent<MeshRenderer>().sortingOrder = 59;
        SubTitle.transform.Find("Border4").GetComponent<MeshRenderer>().sortingOrder = 59;
        SubTitle.transform.Find("Border5").GetComponent<MeshRenderer>().sortingOrder = 59;
        // Letter meshes are cached because SetData recolours them for earned or missing stars.
        LetterC = Star1.transform.Find("Letter").GetComponent<TextMesh>();
        LetterP = Star2.transform.Find("Letter").GetComponent<TextMesh>();
        LetterB = Star3.transform.Find("Letter").GetComponent<TextMesh>();
        LetterBorderC = Star1.transform.Find("LetterBorder")
        .GetComponent<TextMesh>();
        LetterBorderP = Star2.transform.Find("LetterBorder")
        .GetComponent<TextMesh>();
        LetterBorderB = Star3.transform.Find("LetterBorder")
        .GetComponent<TextMesh>();
        Background = transform.Find("Level").GetComponent<SpriteRenderer>();
        FillerTop = transform.Find("FillerTop").GetComponent<SpriteRenderer>();
        FillerBottom = transform.Find("FillerBottom").GetComponent<SpriteRenderer>();
    }

  /* <summary>
   * <para> Function that triggers the flash animation associated with the button in order to show the
   * player that they are interacting with the proper element.
   * </para>
   */
    
    public void Flash()
    {
        // Sets the flash to full strength at once; the fade back is done by Update.
        transform.Find("Flash").GetComponent<SpriteRenderer>().color = FlashColor;
    }

  /* <summary>
   * <para> Called once per frame, this function performs the necessary behaviour specified by
   * the button object in order to manage the state this is in and perform checks.
   * </para>
   */

    private void Update()
    {
        // Show level information.
        if (Locked == false)
        {
            // Re-activated every frame while unlocked; Star3 is left out because SetData alone
            // shows it for levels with a bonus star.
            Star1.SetActive(true);
            Star2.SetActive(true);
            ParText.SetActive(true);
            BestText.SetActive(true);
            LevelText.SetActive(true);
            SubTitle.SetActive(true);
            Color lockColor = Lock.transform.Find("Texture")
            .GetComponent<SpriteRenderer>().color;

            // Runs until the lock texture is transparent. Each Lerp with 0.04 closes 4 percent of
            // the remaining gap per frame, so alpha goes 1, 0.96, 0.9216 and so on; the speed
            // therefore depends on frame rate, not elapsed time.
            if (lockColor.a > 0f)
            {
                Lock.transform.Find("Texture").GetComponent<SpriteRenderer>().color
                  = Color.Lerp(Lock.transform.Find("Texture")
                  .GetComponent<SpriteRenderer>().color,
                  new Color(Lock.transform.Find("Texture")
                  .GetComponent<SpriteRenderer>().color.r,
                  Lock.transform.Find("Texture").GetComponent<SpriteRenderer>().color.g,
                  Lock.transform.Find("Texture").GetComponent<SpriteRenderer>().color.b,
                  0f), 0.04f);
                Lock.transform.Find("Background").GetComponent<SpriteRenderer>().color
                  = Color.Lerp(Lock.transform.Find("Background")
                  .GetComponent<SpriteRenderer>().color,
                  new Color(Lock.transform.Find("Background")
                  .GetComponent<SpriteRenderer>().color.r,
                  Lock.transform.Find("Background").GetComponent<SpriteRenderer>().color.g,
                  Lock.transform.Find("Background").GetComponent<SpriteRenderer>().color.b,
                  0f), 0.04f);
                // The lock shrinks towards zero at the same per-frame rate as it fades.
                Lock.transform.localScale = Vector2.Lerp(Lock.transform.localScale,
                  Vector2.zero, 0.04f);
            }

            // The flash closes 5 percent of the gap per frame, from about 0.588 alpha to 0.559 on
            // the first frame.
            if (transform.Find("Flash").GetComponent<SpriteRenderer>().color.a > 0f)
            {
                transform.Find("Flash").GetComponent<SpriteRenderer>().color
                  = Color.Lerp(transform.Find("Flash")
                  .GetComponent<SpriteRenderer>().color, FlashReset, 0.05f);
            }
        }
    }

  /* <summary>
   * <para> This function sets the application data settings and changes the current level.
   * </para>
   */
    
    public void Submit()
    {
        // Locked buttons ignore submission.
        if(Locked == false)
        {
            // Settings are saved before the level switch.
            ApplicationData.SaveSettings();
            ApplicationData.CurrentLevel = Data.ID;
            // The fail count restarts for the newly entered level.
            ApplicationData.FailCount = 0;
            // The scene name is the level ID as text, so ID 7 loads the scene named '7'.
            SceneManager.LoadScene(ApplicationData.CurrentLevel.ToString());
        }
    }

  /* <summary>
   * <para> This function sets the lock text visibiility.
   * </para>
   */

    public void ToggleLockMessage(bool visible)
    {
        // Shows or hides only the lock text; its border is a child object and so follows the
        // parent's active state.
        LockText.SetActive(visible);
    }

  /* <summary>
   * <para> This function sets the level data parameter.
   * </para>
   */

    public void SetData(LevelData level)
    {
        // Resets Best to the 99 placeholder and clears the bonus flag and star sprites so a reused
        // button carries nothing over from its previous level.
        Data = level;
        Best = 99;
        StarCollected = false;
        Star1.GetComponent<SpriteRenderer>().enabled = false;
        Star2.GetComponent<SpriteRenderer>().enabled = false;
        Star3.GetComponent<SpriteRenderer>().enabled = false;
        Star1.SetActive(false);
        Star2.SetActive(false);
        Star3.SetActive(false);
        // Each text has a main mesh plus five border copies that must carry the same string.
        ParText.GetComponent<TextMesh>().text = "Par " + level.Par.ToString();
        ParText.transform.Find("Border1").GetComponent<TextMesh>().text = "Par " + level.Par.ToString();
        ParText.transform.Find("Border2").GetComponent<TextMesh>().text = "Par " + level.Par.ToString();
        ParText.transform.Find("Border3").GetComponent<TextMesh>().text = "Par " + level.Par.ToString();
        ParText.transform.Find("Border4").GetComponent<TextMesh>().text = "Par " + level.Par.ToString();
        ParText.transform.Find("Border5").GetComponent<TextMesh>().text = "Par " + level.Par.ToString();
        // The number shown is local to the current world, which spans 24 IDs: in world 2, ID 30
        // shows 'Level 2-6'.
        LevelText.GetComponent<TextMesh>().text = "Level " + ApplicationData.CurrentWorld.ToString() + "-" 
        + (level.ID - (ApplicationData.CurrentWorld-1) * 24).ToString();
        LevelText.transform.Find("Border1").GetComponent<TextMesh>().text = "Level " + ApplicationData.CurrentWorld.ToString() + "-" 
        + (level.ID - (ApplicationData.CurrentWorld-1) * 24).ToString();
        LevelText.transform.Find("Border2").GetComponent<TextMesh>().text = "Level " + ApplicationData.CurrentWorld.ToString() + "-" 
        + (level.ID - (ApplicationData.CurrentWorld-1) * 24).ToString();
        LevelText.transform.Find("Border3").GetComponent<TextMesh>().text = "Level " + ApplicationData.CurrentWorld.ToString() + "-" 
        + (level.ID - (ApplicationData.CurrentWorld-1) * 24).ToString();
        LevelText.transform.Find("Border4").GetComponent<TextMesh>().text = "Level " + ApplicationData.CurrentWorld.ToString() + "-" 
        + (level.ID - (ApplicationData.CurrentWorld-1) * 24).ToString();
        LevelText.transform.Find("Border5").GetComponent<TextMesh>().text = "Level " + ApplicationData.CurrentWorld.ToString() + "-" 
        + (level.ID - (ApplicationData.CurrentWorld-1) * 24).ToString();
        SubTitle.GetComponent<TextMesh>().text = level.Description;
        SubTitle.transform.Find("Border1").GetComponent<TextMesh>().text = level.Description;
        SubTitle.transform.Find("Border2").GetComponent<TextMesh>().text = level.Description;
        SubTitle.transform.Find("Border3").GetComponent<TextMesh>().text = level.Description;
        SubTitle.transform.Find("Border4").GetComponent<TextMesh>().text = level.Description;
        SubTitle.transform.Find("Border5").GetComponent<TextMesh>().text = level.Description;
        transform.Find("LevelTexture").GetComponent<SpriteRenderer>().sprite = level.Sprite;

        // The save key is the level Index as text and the value is 'best,bonus', e.g. '12,1' gives
        // Best 12 and a collected bonus star. A value with any other number of comma parts is
        // ignored; int.Parse throws if a part is not an integer.
        if (PlayerPrefs.HasKey(level.Index.ToString()) == true)
        {
            string savedData = PlayerPrefs.GetString(level.Index.ToString());
            string[] splits = savedData.Split(',');

            if (splits.Length == 2)
            {
                Best = int.Parse(splits[0]);
                int starBonus = int.Parse(splits[1]);

                if(starBonus == 1)
                {
                    StarCollected = true;
                }
            }
        }

        // At or under par: the first two stars are lit and the best count is shown in green on the
        // main mesh only, since the borders get plain text without the colour tag.
        if(Best <= level.Par)
        {
            BestText.GetComponent<TextMesh>().text = "Best: <color='#28B24E'>" + Best.ToString() + "</color>";
            BestText.transform.Find("Border1").GetComponent<TextMesh>().text = "Best: " + Best.ToString();
            BestText.transform.Find("Border2").GetComponent<TextMesh>().text = "Best: " + Best.ToString();
            BestText.transform.Find("Border3").GetComponent<TextMesh>().text = "Best: " + Best.ToString();
            BestText.transform.Find("Border4").GetComponent<TextMesh>().text = "Best: " + Best.ToString();
            BestText.transform.Find("Border5").GetComponent<TextMesh>().text = "Best: " + Best.ToString();
            Star1.GetComponent<SpriteRenderer>().enabled = true;
            Star2.GetComponent<SpriteRenderer>().enabled = true;
        }
        else
        {
            Star1.GetComponent<SpriteRenderer>().enabled = false;
            Star2.GetComponent<SpriteRenderer>().enabled = false;

            // 99 still means no record, so the text shows '--' and no star is lit.
            if(Best == 99)
            {
                BestText.GetComponent<TextMesh>().text = "Best: --";
                BestText.transform.Find("Border1").GetComponent<TextMesh>().text = "Best: --";
                BestText.transform.Find("Border2").GetComponent<TextMesh>().text = "Best: --";
                BestText.transform.Find("Border3").GetComponent<TextMesh>().text = "Best: --";
                BestText.transform.Find("Border4").GetComponent<TextMesh>().text = "Best: --";
                BestText.transform.Find("Border5").GetComponent<TextMesh>().text = "Best: --";
            }
            else
            {
                // Completed over par earns only the first star, with the count in red.
                Star1.GetComponent<SpriteRenderer>().enabled = true;
                BestText.GetComponent<TextMesh>().text = "Best: <color='#C76163'>" + Best.ToString() + "</color>";
                BestText.transform.Find("Border1").GetComponent<TextMesh>().text = "Best: " + Best.ToString();
                BestText.transform.Find("Border2").GetComponent<TextMesh>().text = "Best: " + Best.ToString();
                BestText.transform.Find("Border3").GetComponent<TextMesh>().text = "Best: " + Best.ToString();
                BestText.transform.Find("Border4").GetComponent<TextMesh>().text = "Best: " + Best.ToString();
                BestText.transform.Find("Border5").GetComponent<TextMesh>().text = "Best: " + Best.ToString();
            }
        }

        // Any saved best other than the 99 placeholder unlocks the button at once, without the
        // lock animation.
        if(Best != 99)
        {
            Unlock(false);
            Star1.SetActive(true);
            Star2.SetActive(true);
        }

        // The cheat flag unlocks every button the same way, whatever the save holds.
        if(ApplicationData.CheatUnlocked == true)
        {
            Unlock(false);
            Star1.SetActive(true);
            Star2.SetActive(true);
        }

        // Star3 is only shown for unlocked levels whose Stars value is 1, and its sprite lights
        // only when the save marked the bonus collected.
        if (Locked == false && Data.Stars == 1)
        {
            Star3.GetComponent<SpriteRenderer>().enabled = false;
            Star3.SetActive(true);

            if (StarCollected == true)
            {
                Star3.GetComponent<SpriteRenderer>().enabled = true;
            }
        }

        // Counts lit star sprites and colours each letter: gold with a white border when earned,
        // grey with a black border when not.
        int stars = 0;
        
        if(Star1.GetComponent<SpriteRenderer>().enabled == true)
        {
            stars++;
            LetterC.color = new Color(135f/255f, 125f/255f, 8f/255f, 1f);
            LetterBorderC.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            LetterC.color = new Color(130f/255f, 130f/255f, 130f/255f, 1f);
            LetterBorderC.color = new Color(0f, 0f, 0f, 1f);
        }

        if(Star2.GetComponent<SpriteRenderer>().enabled == true)
        {
            stars++;
            LetterP.color = new Color(135f/255f, 125f/255f, 8f/255f, 1f);
            LetterBorderP.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            LetterP.color = new Color(130f/255f, 130f/255f, 130f/255f, 1f);
            LetterBorderP.color = new Color(0f, 0f, 0f, 1f);
        }

        if(Star3.GetComponent<SpriteRenderer>().enabled == true)
        {
            stars++;
            LetterB.color = new Color(135f/255f, 125f/255f, 8f/255f, 1f);
            LetterBorderB.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            LetterB.color = new Color(130f/255f, 130f/255f, 130f/255f, 1f);
            LetterBorderB.color = new Color(0f, 0f, 0f, 1f);
        }

        // The bottom filler is the current colour with brightness lowered by 0.2 through an
        // HSBColor round trip, e.g. 0.8 becomes 0.6; a brightness under 0.2 goes negative and
        // ToColor's clamping then yields black.
        HSBColor hsb = new HSBColor(ApplicationData.CurrentColor);
        FillerTop.color = ApplicationData.CurrentColor;
        hsb.b -= 0.2f;
        FillerBottom.color = hsb.ToColor();
        // The background is reset to white first so a button reused for a lesser result loses the
        // highlight.
        Background.color = Color.white;

        // Highlighted pale yellow when every available star is earned: all three, or two when the
        // level has no bonus star.
        if (stars == 3 ||
          (stars == 2
          && Data.Stars == 0))
        {
            Background.color = new Color(251f/255f, 1f, 180f/255f, 1f);
        }
    }

  /* <summary>
   * <para> This function unlocks the level so that the procedures invloved in unlocking it are
   * triggered.
   * </para>
   */

    public void Unlock(bool animate)
    {
        // Animated unlocking only clears Locked; Update then shows the info texts and fades and
        // shrinks the lock over the following frames.
        if(animate == true)
        {
            Locked = false;
        }
        else
        {
            // The instant path shows the texts and collapses the lock to zero scale at once; the
            // lock colours are left as they are.
            Locked = false;
            Star1.SetActive(true);
            Star2.SetActive(true);
            ParText.SetActive(true);
            BestText.SetActive(true);
            LevelText.SetActive(true);
            SubTitle.SetActive(true);
            Lock.transform.localScale = Vector2.zero;
        }
    }

  /* <summary>
   * <para> This function locks the level so that the procedures invloved in locking it are
   * triggered.
   * </para>
   */

    public void LockLevel()
    {
        // Reverses both unlock paths, restoring the scale and colours captured in Awake so a later
        // animated unlock can fade the lock again.
        Locked = true;
        Star1.SetActive(false);
        Star2.SetActive(false);
        Star3.SetActive(false);
        ParText.SetActive(false);
        BestText.SetActive(false);
        LevelText.SetActive(false);
        SubTitle.SetActive(false);
        Lock.transform.localScale = LockSize;
        Lock.transform.Find("Texture")
        .GetComponent<SpriteRenderer>().color = LockTextureColor;
        Lock.transform.Find("Background")
        .GetComponent<SpriteRenderer>().color = LockBackgroundColor;
    }
}

/// <summary>
/// Plain data holder handed to LevelButton.SetData.
/// </summary>
public class LevelData
{
    /* <summary>
     * <para> This class constitutes the data used when the level data object is instantiated and when
     * a level is generated from it.
     * </para>
     */
    
    public int Index;                             //Index of the level, used as its save key.
    /// <summary>
    /// Names the scene Submit loads and, with the current world, gives the displayed level number.
    /// </summary>
    public int ID;                                //ID of the level.
    public int Par;                               //The fewest moves the level can be solved in.
    /// <summary>
    /// SetData treats 1 as a level offering a third, bonus star and 0 as one without.
    /// </summary>
    public int Stars;                             //The amount of stars rewarded for completion.
    public string Description;                    //Short description about the level.
    public Sprite Sprite;                         //Texture of the level model.
}
