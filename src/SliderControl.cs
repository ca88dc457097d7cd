/*
 * Implements a draggable slider whose knob, filler, filler border and percentage label follow
 * Value, clamped to 0.5–9.5 local x units. Each frame it raycasts at the mouse. A press over the
 * knob starts a drag that sets Value from the mouse's x offset. The knob's face changes expression
 * and gaze depending on hover and drag. Releasing a drag on a sound slider plays its AudioSource
 * at the new volume.
 */
using UnityEngine;

public class SliderControl : MonoBehaviour
{
    public bool SoundSlider;
    public float Value;
    public float Normalized
    {
        get
        {
            // Maps Value onto 0–1 across the range. For example, Value 5 gives (5 − 0.5) / 9 =
            // 0.5.
            return Mathf.Clamp((Value - MinValue) / (MaxValue - MinValue), 0, 1);
        }
    }

    private float MaxValue = 9.5f;
    private float MinValue = 0.5f;
    private TextMesh Percentage;

    private bool Pressed;
    private Face Face;
    private GameObject Filler;
    private GameObject FillerBorder;
    private GameObject Knob;

    private void Awake()
    {
        Filler = transform.Find("Filler").gameObject;
        FillerBorder = transform.Find("FillerBorder").gameObject;
        Knob = transform.Find("Knob").gameObject;
        transform.Find("Percentage").gameObject.GetComponent<MeshRenderer>().sortingOrder = 12;
        Percentage = transform.Find("Percentage").gameObject.GetComponent<TextMesh>();
        Face = Knob.transform.Find("Face").GetComponent<Face>();
    }

    private void Update()
    {
        // A Value written by the drag in the previous frame is brought back into range here before
        // anything is drawn.
        Value = Mathf.Clamp(Value, MinValue, MaxValue);
        SetFiller();
        bool onKnob = false;

        Vector2 pos;

        pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        RaycastHit2D[] hits = Physics2D.RaycastAll(pos, new Vector2(0, 0), 0.01f);

        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider.gameObject == Knob)
            {
                onKnob = true;
            }
        }


        if (Input.GetMouseButtonDown(0))
        {
            if (onKnob)
            {
                Pressed = true;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            // Sound plays only when a drag ends, not on every frame of the drag.
            if (Pressed && (SoundSlider))
            {
                GetComponent<AudioSource>().volume = Normalized;
                GetComponent<AudioSource>().Play();
            }

            Pressed = false;
        }

        if (Pressed)
        {
            Face.SetEmotion(EmotionType.Scared, false);
            // The world x offset from the slider is used directly as the knob's local x. An offset
            // past either end is clamped on the next Update.
            Value = pos.x - transform.position.x;
        }
        else if (onKnob)
        {
            Face.SetEmotion(EmotionType.Worried, false);
            Face.SetPupilPosition(Vector2.zero);
        }
        else
        {
            Face.SetEmotion(EmotionType.Happy, false);
            Face.SetPupilPosition(pos);
        }
    }

    private void SetFiller()
    {
        // Reads "Muted" only when Value sits at the 0.5 minimum. Otherwise the label is truncated,
        // so 0.999 shows as 99%.
        if (Normalized <= 0)
        {
            Percentage.text = "Muted";
        }
        else
        {
            Percentage.text = ((int)(Normalized * 100)).ToString() + "%";
        }
        Knob.transform.localPosition = new Vector2(Value, 0);
        // The filler's x scale equals Value, so its width follows the knob position.
        Filler.transform.localScale = new Vector2(Value, 1.05f);
        FillerBorder.transform.localScale = new Vector2(Value + 0.06f, 1.11f);
    }
}
