/*
 * Closes a dialog: Closed is set only when a mouse press and the following release both land on
 * the OK button's body.
 */
using UnityEngine;

public class Secret : MonoBehaviour {

    private GameObject OKButton;

    private bool Pressed;

    public bool Closed;

    void Awake()
    {
		OKButton = transform.Find("OKButton").transform.Find("Body").gameObject;
    }

    void Update()
    {
        Vector2 mouse;
        
        mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        if (Input.GetMouseButtonDown(0))
        {
			// A zero-direction ray of length 0.01 acts as a point test that returns every collider
			// under the cursor.
			RaycastHit2D[] hit = Physics2D.RaycastAll(mouse, new Vector2(0, 0), 0.01f);

			for (int i = 0; i < hit.Length; i++)
			{
				if (hit[i].collider.gameObject == OKButton)
				{
					Pressed = true;
				}
			}
        }

        if (Input.GetMouseButtonUp(0))
        {
			RaycastHit2D[] hit = Physics2D.RaycastAll(mouse, new Vector2(0, 0), 0.01f);

			for (int i = 0; i < hit.Length; i++)
			{
                if (hit[i].collider.gameObject == OKButton && Pressed)
				{
					Closed = true;
				}
			}

            // Cleared on every release, so a press that ends off the button has to start over.
            Pressed = false;
        }
    }
}
