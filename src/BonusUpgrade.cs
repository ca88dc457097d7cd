/*
 * Represents one upgrade row that can be bought. Set chooses per-type cost and value tables and
 * their top index MaxIndex, then loads the saved level from ApplicationData into Index. Set
 * touches no UI, so SetLevel or Refresh must run afterwards to update the cost label, level label
 * and meter. CurrentCost and CurrentValue read the tables at Index, and SetEnabled toggles the buy
 * button, which stays off once Index reaches MaxIndex.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusUpgrade : MonoBehaviour
{               
    /// <summary>
    /// Zero-based level; the level text shows Index + 1.
    /// </summary>
    private int Index;
    public int[] Cost;
    public float[] Value;
    public BonusType Type;
    private Image Meter;
    private Text CostText;
    private Text LevelText;
    private UnityEngine.UI.Button BuyButton;
    /// <summary>
    /// Highest valid table index; Set lowers it to 3 for the four-entry tables.
    /// </summary>
    private int MaxIndex = 6;

    public int CurrentCost
    {
        get
        {
            // Clamps a saved level above MaxIndex so the table read stays in range; the getter
            // itself writes the clamped value back to Index.
            if (Index > MaxIndex)
            {
                Index = MaxIndex;
            }
            return Cost[Index];
        }
    }
    public float CurrentValue
    {
        get
        {
            if (Index > MaxIndex)
            {
                Index = MaxIndex;
            }
            return Value[Index];
        }
    }

    public void Awake()
    {
        Meter = transform.Find("Meter").transform.Find("Value").GetComponent<Image>();
        CostText = transform.Find("Cost").transform.Find("Cost").GetComponent<Text>();
        LevelText = transform.Find("Level").GetComponent<Text>();
        LevelText.text = "Level 1";
        BuyButton = transform.Find("Cost").transform.Find("Button").GetComponent<UnityEngine.UI.Button>();
        // Meter width is Index / MaxIndex, so index 3 of 6 fills half the bar.
        Meter.rectTransform.localScale = new Vector2((float)Index / MaxIndex, 1);
    }

    public void Refresh()
    {
        SetLevel(this.Index);
    }

    public void SetLevel(int level)
    {
        Index = level;
        // For seven-entry tables this fires at index 6, which shows "Max" and "Level 7" instead of
        // a cost. Index 5 still shows Cost[5], with the meter at 5/6.
        if (Index >= Cost.Length - 1)
        {
            // Levels past the end of the table are pulled back to MaxIndex here too.
            Index = MaxIndex;
            CostText.text = "Max";
            LevelText.text = "Level " + (MaxIndex + 1).ToString();
            Meter.rectTransform.localScale = new Vector2(1, 1);
            // Buying is switched off here; the other branch leaves the button as it was.
            SetEnabled(false);
        }
        else
        {
            CostText.text = Cost[Index].ToString();
            LevelText.text = "Level " + (Index + 1).ToString();
            Meter.rectTransform.localScale = new Vector2((float)Index / MaxIndex, 1);
        }
    }

    public void SetEnabled(bool enabled)
    {
        // A maxed upgrade can never be enabled again, whatever is passed in.
        if(Index >= MaxIndex)
        {
            enabled = false;
        }
        BuyButton.interactable = enabled;
        // The Text label under Cost is shown or hidden together with the button's interactable
        // state.
        if (enabled)
        {
            transform.Find("Cost").transform.Find("Text").GetComponent<Text>().enabled = true;
        }
        else
        {
            transform.Find("Cost").transform.Find("Text").GetComponent<Text>().enabled = false;
        }
    }

    public void Set(BonusType type)
    {
        this.Type = type;  
        // Cost[i] is the price shown at level i + 1, and Value[i] is the stat that CurrentValue
        // returns there.
        if(this.Type == BonusType.Power)
        {
            MaxIndex = 6;
            Cost = new int[7];
            Value = new float[7];
            // Costs rise with level: index 0 shows 20, while the 2500 at index 6 is never
            // displayed because SetLevel treats index 6 as maxed.
            Cost[0] = 20;
            Cost[1] = 50;
            Cost[2] = 100;
            Cost[3] = 200;
            Cost[4] = 500;
            Cost[5] = 1000;
            Cost[6] = 2500;
            Value[0] = 100;
            Value[1] = 200;
            Value[2] = 300;
            Value[3] = 400;
            Value[4] = 500;
            Value[5] = 600;
            Value[6] = 700;
            Index = ApplicationData.BonusGameMaxPowerLevel;
        }
        else 
        if(Type == BonusType.PowerAccuracy)
        {
            MaxIndex = 6;
            Cost = new int[7];
            Value = new float[7];
            Cost[0] = 10;
            Cost[1] = 25;
            Cost[2] = 50;
            Cost[3] = 100;
            Cost[4] = 200;
            Cost[5] = 300;
            Cost[6] = 500;
            Value[0] = 8;
            Value[1] = 10;
            Value[2] = 14;
            Value[3] = 18;
            Value[4] = 22;
            Value[5] = 26;
            Value[6] = 30;
            Index = ApplicationData.BonusGamePowerAccuracyLevel;
        }
        else
        if (Type == BonusType.AngleAccuracy)
        {
            MaxIndex = 6;
            Cost = new int[7];
            Value = new float[7];
            Cost[0] = 10;
            Cost[1] = 25;
            Cost[2] = 50;
            Cost[3] = 100;
            Cost[4] = 200;
            Cost[5] = 300;
            Cost[6] = 500;
            Value[0] = 8;
            Value[1] = 10;
            Value[2] = 14;
            Value[3] = 18;
            Value[4] = 22;
            Value[5] = 26;
            Value[6] = 30;
            Index = ApplicationData.BonusGameAngleAccuracyLevel;
        }
        else
        if(Type == BonusType.MagnetDistance)
        {
            MaxIndex = 6;
            Cost = new int[7];
            Value = new float[7];
            Cost[0] = 10;
            Cost[1] = 20;
            Cost[2] = 50;
            Cost[3] = 100;
            Cost[4] = 150;
            Cost[5] = 200;
            Cost[6] = 300;
            Value[0] = 2;
            Value[1] = 2.5f;
            Value[2] = 3f;
            Value[3] = 3.5f;
            Value[4] = 4f;
            Value[5] = 4.5f;
            Value[6] = 5f;
            Index = ApplicationData.BonusGameMagnetDistanceLevel;
        }
        else
        if (Type == BonusType.MagnetPower)
        {
            MaxIndex = 6;
            Cost = new int[7];
            Value = new float[7];
            Cost[0] = 10;
            Cost[1] = 20;
            Cost[2] = 50;
            Cost[3] = 100;
            Cost[4] = 150;
            Cost[5] = 200;
            Cost[6] = 300;
            Value[0] = 25;
            Value[1] = 50;
            Value[2] = 75;
            Value[3] = 100;
            Value[4] = 150;
            Value[5] = 200;
            Value[6] = 250;
            Index = ApplicationData.BonusGameMagnetPowerLevel;
        }
        else
        if (Type == BonusType.LauncherSize)
        {
            // Launcher size and touch boost have four levels, so MaxIndex is 3 and index 3 is the
            // maxed state.
            MaxIndex = 3;
            Cost = new int[4];
            Value = new float[4];
            Cost[0] = 300;
            Cost[1] = 1000;
            Cost[2] = 2000;
            Cost[3] = 5000;
            Value[0] = 1;
            Value[1] = 2;
            Value[2] = 3;
            Value[3] = 4;
            Index = ApplicationData.BonusGameLauncherSizeLevel;
        }
        else
        if (Type == BonusType.TouchBoost)
        {
            MaxIndex = 3;
            Cost = new int[4];
            Value = new float[4];
            // Only three prices are set. The fourth entry keeps the array default of 0, and at
            // index 3 SetLevel shows "Max" instead of a cost.
            Cost[0] = 1000;
            Cost[1] = 2000;
            Cost[2] = 5000;
            Value[0] = 0;
            Value[1] = 1;
            Value[2] = 2;
            Value[3] = 3;
            Index = ApplicationData.BonusGameTouchBoostLevel;
        }
        else
        if (Type == BonusType.BounceForce)
        {
            MaxIndex = 6;
            Cost = new int[7];
            Value = new float[7];
            Cost[0] = 100;
            Cost[1] = 200;
            Cost[2] = 300;
            Cost[3] = 400;
            Cost[4] = 500;
            Cost[5] = 750;
            Cost[6] = 1000;
            Value[0] = 1;
            Value[1] = 2;
            Value[2] = 3;
            Value[3] = 4;
            Value[4] = 5;
            Value[5] = 6;
            Value[6] = 7;
            Index = ApplicationData.BonusGameBounceForceLevel;
        }   
    }
}
