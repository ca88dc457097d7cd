/*
 * Implements a collectible star. When a collider on the "Boxes" layer enters its trigger, it
 * reports the pickup to Game once and shows its particle child. After that, Update sets the
 * "Pickup" trigger every frame.
 */
using UnityEngine;


public class StarPickup : MonoBehaviour
{
    public int ID;
    private Game Game;
    public bool Pickedup;
    private float Emission = 0.4f;
    private Animator Animator;
    private ParticleSystem ParticleSystem;

    void Start()
    {
        Game = GameObject.Find("Game").GetComponent<Game>();
        Animator = transform.GetComponent<Animator>();
        ParticleSystem = transform.Find("Particles").GetComponent<ParticleSystem>();
        ParticleSystem.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Pickedup)
        {
            // Emission counts down from 0.4 seconds after pickup. At zero the particle rate is set
            // to 0, which stops new particles but lets existing ones finish.
            Emission -= Time.deltaTime;
            if (Emission <= 0)
            {
                ParticleSystem.EmissionModule Module = ParticleSystem.emission;
                Module.rate = new ParticleSystem.MinMaxCurve(0);
            }

            Animator.SetTrigger("Pickup");
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Boxes"))
        {
            // Pickedup guards against a second box, or the same box re-entering, reporting the
            // star twice.
            if (!Pickedup)
            {
                Game.SetStarPickedUp();
                Pickedup = true;
                ParticleSystem.gameObject.SetActive(true);
            }
        }
    }
}
