/*
 * Pulls a star toward the first BonusBox-layer object it touches after launch, until BonusGame
 * reports it is done.
 */
using UnityEngine;

public class BonusVaccuum : MonoBehaviour {

    public GameObject Tracker;
    public float Speed = 200;
    public BonusGame Game;

    private void Awake()
    {
        Game = GameObject.Find("Game").GetComponent<BonusGame>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Only the first qualifying contact is kept; later ones are ignored while Tracker is set.
        if (Game.Launched && Tracker == null && other.gameObject.layer == LayerMask.NameToLayer("BonusBox"))
        {
            Tracker = other.gameObject;
        }
    }
        
    void Update()
    {
        if(Game.Done == false && Tracker != null)
        {
            Vector3 offset = Tracker.transform.position - transform.position;
            Vector3 direction = offset;                                
            float magnitude = offset.magnitude;
            direction.Normalize();
            if (magnitude <= 1)
            {
                transform.position = Tracker.transform.position;
            }
            else
            {
                // Speed is inversely proportional to distance: Speed 200 at 4 units moves 50 units
                // per second, faster as it closes in. Within 1 unit the star snaps onto the
                // target.
                float mult = Speed / magnitude;
                transform.position += direction * Time.deltaTime * mult;
            }
        } 
    }
}
