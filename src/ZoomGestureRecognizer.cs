/*
 * Claims two-finger frames to report pinch zoom. The change in finger distance from a baseline is
 * divided by half the screen height, and zoom is raised when the result exceeds 0.05. For example,
 * on a 1000-pixel screen, fingers closing from 300 to 260 apart give dz 0.08.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class ZoomGestureRecognizer : GestureRecognizer
{

	public static event Action<float> zoom;
	float oldDelta;
	public override bool DoRecognition()
	{
		if (Input.touches.Length == 2)
		{
			if (Input.touches[0].phase == TouchPhase.Began || Input.touches[1].phase == TouchPhase.Began)
			{
				oldDelta = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
				return true;
			}
			float delta = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
			float dz = oldDelta - delta;

			dz /= (Screen.height / 2);
			
			if(zoom != null && Mathf.Abs(dz) > 0.05f)
				zoom(dz);
			
			// The baseline moves only once a zoom is reported, so a slow pinch adds up.
			if (Mathf.Abs(dz) > 0.05f)
				oldDelta = delta;
				
			// Frames where a touch begins return true. Otherwise only a closing pinch above the
			// threshold claims the frame, while a spreading pinch returns false.
			return dz > 0.05f;
		}
		
		return false;
	}
}
