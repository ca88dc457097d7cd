/*
 * Drives a computer-controlled dispenser. Each frame, Update compares the local height of this
 * object's TouchDispenser child with the Player dispenser. While no action is pending, it counts
 * ThinkSpeed down and then calls Move to choose one. Move sets exactly one of MoveUp, MoveDown or
 * Fire, together with a Duration. Update then spends that Duration moving while driving the
 * Conveyor multiplier, or holding the button down, and clears the flag when the time runs out.
 */
using UnityEngine;

public class MachineAI : MonoBehaviour
{
    GameObject
        Player,
        TouchDispenser;
    Conveyor Conveyor;

    public bool MoveUp, MoveDown, Fire, InRange;

    /// <summary>
    /// MaxHeight and MinHeight bound the dispenser's local y; THINKSPEED is the value ThinkSpeed is
    /// reset to, giving 0.2 s between decisions.
    /// </summary>
    float MoveSpeed = 3.0f,
        MaxHeight = 2.2f,
        MinHeight = -7.0f,
        THINKSPEED = 0.2f, ThinkSpeed = 0.2f;

    float Duration = 2.0f;

	void Start ()
    {
        // Player is the dispenser under the object named "Machine", found by name; Start throws if
        // either object is missing.
        Player = GameObject.Find("Machine").transform.Find("TouchDispenser").gameObject;
        TouchDispenser = transform.Find("TouchDispenser").gameObject;
        Conveyor = transform.Find("Conveyor").GetComponent<Conveyor>();
        Conveyor.Speed = 1.0f;
    }

    void Move()
    {
        // All three flags are cleared first, so exactly one is set when Move returns.
        MoveUp = false;
        MoveDown = false;
        Fire = false;

        bool InFiringRange = false;

        float Y = TouchDispenser.transform.localPosition.y;
        float PlayerY = Player.transform.localPosition.y;

        // The firing window is asymmetric: with PlayerY = 0, Y must lie strictly between -1.0 and
        // 0.5.
        if ((PlayerY + 0.5f) > Y &&
            (PlayerY - 1.0f) < Y)
        {
            InFiringRange = true;
        }

        if(InFiringRange)
        {
            Fire = true;
            Duration = 1.4f;
        }
        else
        {
            // Within 1.0 of a limit the move is forced away from it: with MaxHeight 2.2, any Y of
            // 1.2 or more moves down, and with MinHeight -7.0, any Y of -6.0 or less moves up.
            if((Y + 1.0f) >= MaxHeight)
            {
                MoveDown = true;
            }
            else if((Y - 1.0f) <= MinHeight)
            {
                MoveUp = true;
            }
            else
            {
                // Integer Random.Range excludes the upper bound, so Choice is 0, 1 or 2 with equal
                // odds.
                int Choice = Random.Range(0, 3);

                if(Choice == 0)
                {
                    MoveUp = true;
                }
                else if(Choice == 1)
                {
                    MoveDown = true;
                }
                else if(Choice == 2)
                {
                    Fire = true;
                }
            }

            // Float Random.Range includes both ends, so a move or a random fire lasts from 0.2 to
            // 2.0 seconds.
            Duration = Random.Range(0.2f,2.0f);
        }
    }
	
	void Update ()
    {
        float Y = TouchDispenser.transform.localPosition.y;
        float PlayerY = Player.transform.localPosition.y;

        // InRange uses a wider window than Move's firing check: with PlayerY = 0, Y must lie
        // strictly between -0.4 and 3.5.
        if((PlayerY+3.5f) > Y &&
            (PlayerY - 0.4f) < Y)
        {
            InRange = true;
        }
        else
        {
            InRange = false;
        }

        // The think countdown runs only while idle, so the next decision comes 0.2 s after the
        // last action ends.
        if(!MoveUp && !MoveDown && !Fire)
        {
            ThinkSpeed -= Time.deltaTime;

            if(ThinkSpeed <= 0.0f)
            {
                Move();
                ThinkSpeed = THINKSPEED;
            }
        }

        // Reset every frame; only a frame that actually moves inside the limits sets 1 or -1, so
        // the conveyor stands still when idle, at a limit, or while firing.
        Conveyor.SetMultiplier(0.0f);

        if(MoveUp)
        {
            Duration -= Time.deltaTime;

            if (Duration > 0.0f)
            {
                // At 60 frames per second this is about 3.0 * 0.0167 ≈ 0.05 units per frame.
                Y += (MoveSpeed * Time.deltaTime);

                if (Y < MaxHeight)
                {
                    Conveyor.SetMultiplier(1.0f);
                }
                else
                {
                    Y = MaxHeight;
                }
            }
            else
            {
                MoveUp = false;
            }
        }
        else if(MoveDown)
        {
            Duration -= Time.deltaTime;

            if (Duration > 0.0f)
            {
                Y -= (MoveSpeed * Time.deltaTime);

                if (Y > MinHeight)
                {
                    Conveyor.SetMultiplier(-1.0f);
                }
                else
                {
                    Y = MinHeight;
                }
            }
            else
            {
                MoveDown = false;
            }
        }
        else if(Fire)
        {
            Duration -= Time.deltaTime;

            if(Duration > 0.0f)
            {
                // The button is held for the whole Duration (1.4 s when in range), and Fire is
                // called on the frame the Duration runs out.
                TouchDispenser.GetComponent<TouchDispenser>().SetPressed(true);
            }
            else
            {
                TouchDispenser.GetComponent<TouchDispenser>().Fire();
                Fire = false;
            }
        }

        // Writes Y back with x unchanged; the two-argument Vector3 constructor sets z to 0.
        TouchDispenser.transform.localPosition = 
            new Vector3(TouchDispenser.transform.localPosition.x, Y);
    }
}
