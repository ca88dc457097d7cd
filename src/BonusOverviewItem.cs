/*
 * Animates one row of a bonus results list. Set picks a count-up time from the star count; while
 * Animating is on, Update counts the shown stars from 0 up to StarCount and sets Done at the end.
 * Non-Total rows also flash and grow while animating and ease back to blue and normal size
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusOverviewItem : MonoBehaviour
{
    public float Speed = 0.8f;
    public bool Total;
    private float Timer;
    public bool Animating;
    public float StarCount;
    private GameObject NewRecord;
    private Image Background;
    public Text Value;
    public Text Stars;
    private RectTransform Rect;
    public bool Done;

    void Awake()
    {
        Stars = transform.Find("Border2").transform.Find("Value").transform.Find("Text").GetComponent<Text>();
        if (!Total)
        {
            Value = transform.Find("Data").GetComponent<Text>();
            Background = transform.Find("Border2").GetComponent<Image>();
            Rect = GetComponent<RectTransform>();
            NewRecord = transform.Find("Record").gameObject;
            NewRecord.SetActive(false);
        }
    }

    public void Set(int starCount)
    {
        StarCount = starCount;
        // Fewer than 5 stars count up in 0.25 s, 5 to 9 in 0.5 s, and 10 or more in 0.75 s.
        if (StarCount < 5)
        {
            Speed = 0.25f;
        }
        else
        if (StarCount < 10)
        {
            Speed = 0.5f;
        }
        else
        {
            Speed = 0.75f;
        }
    }

    public void ShowRecord()
    {
        NewRecord.SetActive(true);
    }

    void Update()
    {
        if (!Total)
        {
            Background.color = Color.Lerp(Background.color, ApplicationData.Blue, 0.1f);
            Rect.localScale = Vector2.Lerp(Rect.localScale, new Vector2(1, 1), 0.1f);
        }
        if (Animating)
        {
            Timer += Time.deltaTime;
            // Clamping makes Timer land exactly on Speed, so the equality check below can fire.
            // For example, StarCount 8 with Speed 0.5 shows 4 when Timer is 0.25.
            Timer = Mathf.Min(Timer, Speed);
            Stars.text = ((int)(Mathf.Lerp(0, StarCount, Timer / Speed))).ToString();
            if (!Total)
            {
                Background.color = new Color(136f / 255f, 233f / 255f, 248f / 255f);
                Rect.localScale = Vector2.Lerp(Vector2.one, new Vector2(1.04f, 1.04f), Timer / 0.1f);
            }
            if (Timer == Speed)
            {
                Done = true;
            }
        }
    }
}
