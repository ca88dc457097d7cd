/*
 * A Wall variant that pushes a body touching it upward and then removes itself. Start caches its
 * child parts and calls Init.
 */
using UnityEngine;

public class BouncyPlatform : Wall {

	// Use this for initialization
	void Start () {
        Background = transform.Find("Background").gameObject;
        Border = transform.Find("Border").gameObject;
        Border2 = transform.Find("Border2").gameObject;
        Border3 = transform.Find("Border3").gameObject;
        White = transform.Find("White").gameObject;
        BorderSprite = transform.Find("Border").GetComponent<SpriteRenderer>();
        Border2Sprite = transform.Find("Border2").GetComponent<SpriteRenderer>();
        Border3Sprite = transform.Find("Border3").GetComponent<SpriteRenderer>();
        SpriteRenderer = transform.Find("Background").GetComponent<SpriteRenderer>();
        Init();
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // Only a body moving vertically faster than 0.2 gets the push, but the platform is
        // destroyed on every collision.
        if(Mathf.Abs(coll.gameObject.GetComponent<Rigidbody2D>().velocity.y) > 0.2f)
        {
            coll.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(100, 4500));
        }      
        Destroy(this.gameObject);
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
       Vector2 velocity = coll.gameObject.GetComponent<Rigidbody2D>().velocity;
        // Falling, still or slowly rising bodies have their vertical speed zeroed, so the 5500
        // upward force gives the same jump each time. Bodies rising faster pass through, and the
        // platform stays.
        if(velocity.y < 0.2f)
        {
            coll.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(coll.gameObject.GetComponent<Rigidbody2D>().velocity.x, 0);
            coll.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(100, 5500));
            Destroy(this.gameObject);
        }
        
    }
	
}
