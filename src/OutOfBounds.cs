/*
 * Tracks whether a box body has left every region it counts, meaning triggers not tagged Conveyor,
 * Button or Star. After 1 s outside it sets Expired, and entering any such region first restores
 * the timer. It sets Touching while in contact with a wall, clearing it each physics step. It also
 * plays a hit sound scaled by impact speed when striking a wall that is not being removed, spaced
 * out by HitTimer.
 */
using UnityEngine;

public class OutOfBounds : MonoBehaviour
{
    public bool Touching, Expired, Out;
    Rigidbody2D RB;

    BoxBase BoxBase;

    float Timer = 1.0f;

    float HitTimer = 0.5f, HITTIMER = 0.5f;

    void Awake()
    {
        RB = GetComponent<Rigidbody2D>();
        // The box script lives on this body's parent.
        BoxBase = transform.parent.GetComponent<BoxBase>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Entering any counted trigger restores the full 1 s and clears Out.
        if(other.tag != "Conveyor" && other.tag != "Button" && other.tag != "Star")
        {
            Timer = 1.0f;
            Out = false;
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // Any "Wall"-tagged collider must carry a Wall component, or this line throws.
        if(coll.collider.tag == "Wall" &&
            !coll.collider.GetComponent<Wall>().BeingRemoved &&
            !coll.collider.GetComponent<Wall>().IsRemoved)
        {
            Vector2 Velocity = Vector2.zero;
            Velocity = RB.velocity;

            if(HitTimer <= 0.0f)
            {
                HitTimer -= Time.deltaTime;

                if(Velocity.magnitude > 1.0f)
                {
                    // Volume is speed / 8, clamped to 0..1: a hit at 4 units/s plays at 0.5, and 8
                    // or faster plays at full volume.
                    float Vol = Velocity.magnitude;
                    Vol /= 8.0f;
                    Vol = Mathf.Clamp(Vol, 0.0f, 1.0f);

                    BoxBase.PlayHitSound(Vol);
                    HitTimer = HITTIMER;
                }
                
            }
        }
    }

    void OnCollisionStay2D(Collision2D coll)
    {
        if (coll.collider.gameObject.tag == "Wall")
        {
            Touching = true;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag != "Conveyor" && other.tag != "Button" && other.tag != "Star")
        {
            Out = true;
        }
    }

    /// <summary>
    /// Cleared here and set again by OnCollisionStay2D during the same physics step, so Touching
    /// reflects current contact only.
    /// </summary>
    void FixedUpdate()
    {
        Touching = false;
    }

    void Update()
    {
        if(Out)
        {
            Timer -= Time.deltaTime;

            // Expired is never cleared in this class, so it stays true even if the body returns.
            if(Timer <= 0.0f)
            {
                Expired = true;
            }
        }

        if(HitTimer > 0.0f)
        {
            HitTimer -= Time.deltaTime;
        }
    }
}
