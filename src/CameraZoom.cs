/*
 * Keeps the main camera framed on Area; LateUpdate calls Set only when Area moves or rescales, and
 * Set sizes and centers the orthographic view.
 */
using UnityEngine;

public class CameraZoom : MonoBehaviour {
	public Transform Area;
	
	private Vector3 CurrentPosition;
	private Vector3 CurrentScale;
	
	public void Set()
	{
		float height =			Area.localScale.y * 100;
		float width =			Area.localScale.x * 100;
		float ScreenW =			Screen.width / width;
		float ScreenH =			Screen.height / height;
		float ScreenRatio =		ScreenW / ScreenH;
		float Size =			height / 2 / 100;
		
		// A screen narrower than the area widens the view to fit its width: a 10 by 10 area on a
		// 1000 by 2000 screen gives ratio 0.5 and size 10, a half-width of exactly 5.
		if(ScreenW < ScreenH) {
			Size /= ScreenRatio;
		}

		Camera.main.orthographicSize =	Size;
		
		Vector2	concretePoint =			Area.transform.position;
		Vector3 relativeP =				concretePoint;
		Vector3 screenP =				Camera.main.WorldToViewportPoint(relativeP);
		// The camera shifts by the gap between Area and the world point at the viewport center.
		Vector3 off =					relativeP - Camera.main.ViewportToWorldPoint(new Vector3(.5f,.5f, screenP.z));
		Vector3 pos =					transform.position + off;
		transform.position =	pos;
	}
	
	public void LateUpdate()
	{
		if (CurrentPosition != Area.transform.position || CurrentScale != Area.transform.localScale) {
			CurrentPosition = Area.transform.position;
			CurrentScale = Area.transform.localScale;
			Set();
		}
	}
}
