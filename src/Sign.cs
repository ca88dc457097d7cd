/*
 * Displays a string on the child TextMesh named "Text", which is drawn at sorting order 120.
 */
using UnityEngine;

public class Sign : MonoBehaviour
{
    private TextMesh Text;

    void Awake() {
        Text = transform.Find("Text").gameObject.GetComponent<TextMesh>();
        transform.Find("Text").gameObject.GetComponent<MeshRenderer>().sortingOrder = 120;
    }

    public void SetSign(string text)
    {
        Text.text = text;
    }
}
