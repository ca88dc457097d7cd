/*
 * Pools one platform object: Initialize loads and hides the "BouncyPlatform" resource, Set places
 * and shows it, and Return hides it again.
 */
using UnityEngine;

public class BonusGameBouncyPlatform
{
    public GameObject GO;

    public void Initialize()
    {
        GO = GameObject.Instantiate(Resources.Load("BouncyPlatform")) as GameObject;
        GO.SetActive(false);
    }

    public void Set(Vector2 position)
    {
        GO.transform.position = position;
        GO.SetActive(true);
    }

    public void Return()
    {
        GO.SetActive(false);
    }
}
