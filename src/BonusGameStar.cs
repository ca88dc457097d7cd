/*
 * Wraps one pooled star pickup. Initialize must run first: it loads the prefab hidden and caches
 * its child's renderer and BonusStarPickup. Set then applies the value, tint, trigger radius and
 * pull speed before showing the star, and Return hides it.
 */
using UnityEngine;

public class BonusGameStar {

    public GameObject GO;
    public int Value;
    public Color Color;
    private BonusStarPickup BonusStarPickup;
    private SpriteRenderer SpriteRenderer;

    public void Initialize()
    {
        GO = GameObject.Instantiate(Resources.Load("BonusStarPickup")) as GameObject;
        SpriteRenderer = GO.transform.Find("BonusStarPickup").GetComponent<SpriteRenderer>();
        BonusStarPickup = GO.transform.Find("BonusStarPickup").GetComponent<BonusStarPickup>();
        GO.SetActive(false);
    }

    public void Set(Vector2 position, int value, Color color, float radius, float speed)
    {
        GO.transform.position = position;
        Value = value;
        SpriteRenderer.color = color;
        // The pickup component keeps its own copy of the value and passes it on when the star is
        // collected.
        BonusStarPickup.Value = value;
        GO.GetComponent<CircleCollider2D>().radius = radius;
        GO.GetComponent<BonusVaccuum>().Speed = speed;
        GO.SetActive(true);
    }

    public void Return()
    {
        GO.transform.position = new Vector2(9999, 9999);
        GO.SetActive(false);
    }
}
