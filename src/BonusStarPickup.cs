/*
 * Handles collection of one bonus star. The first trigger contact from a BonusBox-layer object
 * reports pitch and value to BonusGame, marks the star picked up and turns on its particles. From
 * then on, Update keeps firing the pickup animation and stops particle emission 0.4 s later.
 */
using UnityEngine;

public class BonusStarPickup : MonoBehaviour {
 
    public int ID;
    private BonusGame Game;
    public int Value = 1;
    public bool Pickedup;
    private Animator Animator;
    private ParticleSystem ParticleSystem;
    private float Emission = 0.4f;

    void Start()
    {
        // Needs a scene object named "Game" that carries a BonusGame.
        Game = GameObject.Find("Game").GetComponent<BonusGame>();
        Animator = transform.GetComponent<Animator>();
        ParticleSystem = transform.Find("Particles").GetComponent<ParticleSystem>();
        ParticleSystem.gameObject.SetActive(false);
    }

    void Update()
    {
        if (Pickedup)
        {
            Emission -= Time.deltaTime;
            // Emission counts down from 0.4 s. Once it runs out, the emission rate is set to zero
            // on every frame, so no new particles spawn.
            if (Emission <= 0)
            {
                var emission = ParticleSystem.emission;
                emission.rate = new ParticleSystem.MinMaxCurve() { constantMax = 0 };
            }
            Animator.SetTrigger("Pickup");
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // The Pickedup flag lets each star count only once, even if several contacts occur.
        if(other.gameObject.layer == LayerMask.NameToLayer("BonusBox") && Pickedup == false)
        {
            // Higher-value stars play the pickup sound at a higher pitch: 1 gives 0.8, 2 gives 1, 3
            // gives 1.2; other values keep 0.8.
            float pitch = 0.8f;
            if (Value == 1)
            {
                pitch = 0.8f;
            }
            if (Value == 2)
            {
                pitch = 1f;
            }
            if (Value == 3)
            {
                pitch = 1.2f;
            }
            Game.SetStarPickedUp(pitch, Value);
            Pickedup = true;
            ParticleSystem.gameObject.SetActive(true);
        }
    }
}
