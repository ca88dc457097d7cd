using UnityEngine;

public class Hand : MonoBehaviour
{
  /* <summary>
   * <para> This class controls what is shown on the screen when the button is pushed down or up.
   * </para>
   * <para> You can set if you want to see the button pushed down or is released.
   * </para>
   */

    public bool Show = false;                      // Boolean to show either pushed down or released button.
    public bool PreviousState = false;             // Stores the state of the button.
    
    private SpriteRenderer Hand1;                  // Sprite of the first hand image.
    private SpriteRenderer Hand2;                  // Sprite of the second hand image.
    private SpriteRenderer Particles;              // Particle effect that appears around the buttons.
    private Color RingColor;                       // Initial colour of the particles.
    private Animator Animator;                     // Button animator component.
    private float Timer = 0;                       // Timer to be able to tween between particle states.

  /* <summary>
   * <para> Function called when the script is initially loaded. The role of this function is to
   * prepare the hand, particle and animation components and adjust their visuals in order to be
   * ready to use during the main game loop.
   * </para>
   */

    private void Awake()
    {
        Hand1 = transform.Find("Hand1").GetComponent<SpriteRenderer>();
        Hand2 = transform.Find("Hand2").GetComponent<SpriteRenderer>();
        Particles = transform.Find("Particles").GetComponent<SpriteRenderer>();
        // Captured before alpha is cleared, so the original ring alpha is the target when shown.
        RingColor = Particles.color;
        Hand1.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        Hand2.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        Particles.color = new Color(RingColor.r, RingColor.g, RingColor.b, 0.0f);

        Animator = GetComponent<Animator>();
        // Speed 0 freezes the animation until Show is set.
        Animator.speed = 0.0f;
    }

  /* <summary>
   * <para> Called once per frame, this function performs the necessary computations for
   * loading and unloading the hand button animation. This is done based on the value of the Show
   * parameter from Unity. Until the value is TRUE, the button is simulated as being released.
   * </para>
   */

    private void Update()
    {
        // Simulate lerp between particle states.
        if(PreviousState != Show)
        {
            // Every change of Show restarts a 0.7 second fade. Timer/0.7 falls from 1 to 0, so
            // each Lerp moves from its second colour to its first.
            Timer = 0.7f;
            PreviousState = Show;
        }

        // Button pushed state.
        if(Show == true)
        {
            Animator.speed = 1.0f;
            Particles.gameObject.SetActive(true);

            // Interpolate between show and hide for hand images.
            Timer -= Time.deltaTime;
            // Holds the fade at its end instead of letting Timer run negative.
            Timer = Mathf.Max(Timer, 0.0f);
            // Hands fade in to alpha 0.9. Example: 0.35 seconds after Show turns on, they are at
            // 0.45.
            Hand1.color = Color.Lerp(new Color(1.0f, 1.0f, 1.0f, 0.9f), new Color(1.0f, 1.0f, 1.0f, 0.0f), Timer / 0.7f);
            Hand2.color = Color.Lerp(new Color(1.0f, 1.0f, 1.0f, 0.9f), new Color(1.0f, 1.0f, 1.0f, 0.0f), Timer / 0.7f);
            Particles.color = Color.Lerp(RingColor, new Color(RingColor.r, RingColor.g, RingColor.b, 0.0f), Timer / 0.7f);
        }
        // Button released state.
        else
        {
            Animator.speed = 0.0f;
            // The ring object is turned off at once, while the hands fade from 0.9 to 0 over 0.7
            // seconds.
            Particles.gameObject.SetActive(false);

            // Interpolate between show and hide for hand images.
            Timer -= Time.deltaTime;
            Timer = Mathf.Max(Timer, 0.0f);
            Hand1.color = Color.Lerp(new Color(1.0f, 1.0f, 1.0f, 0.0f), new Color(1.0f, 1.0f, 1.0f, 0.9f), Timer / 0.7f);
            Hand2.color = Color.Lerp(new Color(1.0f, 1.0f, 1.0f, 0.0f), new Color(1.0f, 1.0f, 1.0f, 0.9f), Timer / 0.7f);
            Particles.color = Color.Lerp(new Color(RingColor.r, RingColor.g, RingColor.b, 0.0f), RingColor, Timer / 0.7f);
        }
    }
}
