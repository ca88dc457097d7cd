/*
 * Plays the star's "LightUp" animation trigger only on its first LightUp call. Every call,
 * including repeats, emits ten particles.
 */
using UnityEngine;


public class StarAward : MonoBehaviour
{
    private Animator Animator;
    private ParticleSystem Particles;

    private bool LitUp;

    private void Awake()
    {
        Animator = GetComponent<Animator>();
        Particles = transform.Find("Particles").GetComponent<ParticleSystem>();
    }

    public void LightUp()
    {
        if (!LitUp)
        {
            Animator.SetTrigger("LightUp");
            Particles.Emit(10);
            LitUp = true;
        }
        else
        {
            Particles.Emit(10);
        }
    }
}
