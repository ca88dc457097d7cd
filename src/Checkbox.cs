/*
 * Shows a checkmark that grows or shrinks with Enabled; SetEnabled and Toggle only change the
 * flag, and Update animates the Selected child's scale to match.
 */
using UnityEngine;

public class Checkbox : MonoBehaviour {
	GameObject	Selected;
	float Size = 1;

	public bool Enabled = true;

	void Awake()
	{
		Selected =				transform.Find("Selected").gameObject;
		
		Selected.SetActive(true);
	
		// Label text draws at 11, above its outlines and shadow at 10.
		transform.Find("Text").GetComponent<MeshRenderer>().sortingOrder = 11;
		transform.Find("Text").transform.Find("Outline1").GetComponent<MeshRenderer>().sortingOrder = 10;
		transform.Find("Text").transform.Find("Outline2").GetComponent<MeshRenderer>().sortingOrder = 10;
		transform.Find("Text").transform.Find("Outline3").GetComponent<MeshRenderer>().sortingOrder = 10;
		transform.Find("Text").transform.Find("Outline4").GetComponent<MeshRenderer>().sortingOrder = 10;
		transform.Find("Text").transform.Find("Shadow").GetComponent<MeshRenderer>().sortingOrder = 10;
	}

	public void SetEnabled(bool enabled)
	{
		Enabled = enabled;
	}

	public void Toggle()
	{
		Enabled = !Enabled;
	}

	void Start () {
	}

	void Update () {
		if(Enabled && Size < 1)
		{
			// At 15 per second a full change between 0 and 1 takes about a fifteenth of a second,
			// clamped at both ends.
			Size += Time.deltaTime * 15;
			if(Size > 1)
				Size = 1;
		}
		if(!Enabled && Size > 0)
		{
			Size -= Time.deltaTime * 15;
			if(Size < 0)
				Size = 0;
		}
		
		Selected.transform.localScale = new Vector2(Size, Size);
	}
}
