/*
 * Claims the frame when exactly two touches are both moving or stationary. It raises pan with the
 * average of their per-frame deltas, so (4,0) and (2,2) give (3,1).
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class PanGestureRecognizer : GestureRecognizer
{

	public static event Action<Vector2> pan;
	
	public override bool DoRecognition()
	{
		if (Input.touches.Length == 2 && (Input.touches[0].phase == TouchPhase.Moved || Input.touches[0].phase == TouchPhase.Stationary) && (Input.touches[1].phase == TouchPhase.Moved || Input.touches[1].phase == TouchPhase.Stationary))
		{
			if(pan != null)
				pan((Input.touches[0].deltaPosition + Input.touches[1].deltaPosition) * 0.5f);
			
			return true;
		}
		
		return false;
	}
}
