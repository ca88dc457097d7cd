/*
 * Shows a floating "+N" label. Set restarts a one-second fade and picks a colour by value; Update
 * fades the text out while moving its top edge up each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusPlusText : MonoBehaviour
{
    public float Timer;
    public Text Text;
    public Vector2 StartPosition;
    private Color Color;

    void Start()
    {
        Text = GetComponent<Text>();
        StartPosition = transform.position;
        this.Text.color = new Color(0, 0, 0, 0);
    }

    public void Set(int value)
    {
        Timer = 1;
        transform.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        Text.text = "+" + value.ToString();
        Color = new Color(255f / 255f, 227f / 255f, 0f, 1f);
        // Values 3 and 2 get red and blue; any other value keeps the default colour.
        if(value == 3)
        {
            Color = ApplicationData.Red;
        }
        else
        if(value == 2)
        {
            Color = ApplicationData.Blue;
        }

    }

    void Update()
    {
        Timer -= Time.deltaTime;
        Timer = Mathf.Max(0, Timer);
        if (Timer > 0)
        {
            // Alpha follows the time left, so 0.25 s left gives quarter opacity. The rise is 2
            // units per frame, so its speed depends on frame rate.
            this.Text.color = Color.Lerp(new Color(Color.r, Color.g, Color.b, 0), Color, Timer / 1f);
            transform.GetComponent<RectTransform>().offsetMax += new Vector2(0, 2);
        }
        else
        {
            this.Text.color = new Color(Color.r, Color.g, Color.b, 0);
        }
    }
}
