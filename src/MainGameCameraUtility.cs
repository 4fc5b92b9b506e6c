/*
 * On Awake, letterboxes the camera to a fixed height/width ratio of 1.5 and then removes this
 * component.
 */
using UnityEngine;

public class MainGameCameraUtility : MonoBehaviour
{
	private void Awake()
	{
		Camera camera = gameObject.GetComponent<Camera>();
		
		float baseAspect = 1.5f;
		
		float scrAspect = (float)Screen.height / (float)Screen.width;
		float camAspect;
		
		// A 1080x1920 portrait screen gives 1.78, so the else branch keeps the full width and uses
		// 0.84 of the height, offset 0.08.
		if( baseAspect > scrAspect )
		{
			camAspect = scrAspect / baseAspect;
			camera.rect = new Rect( ( 1.0f - camAspect) * 0.5f, 0, camAspect, 1 );
			
		}
		else
		{
			camAspect = baseAspect / scrAspect;
			camera.rect = new Rect( 0, ( 1.0f - camAspect) * 0.5f, 1, camAspect );
		}
		Destroy(this);
	}
}
