/*
 * Slides the object along its local x axis toward a target offset at one unit per second, moving
 * by the same amount the offset changes. setSwitch sets the target to 0 or 1, except that 2
 * enables an Animator instead.
 */
using System;
using UnityEngine;

[Serializable]
public class kousi : MonoBehaviour
{
	public float TargetOffset;

	public float CurrentOffset;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		float step = 0f;
		if (TargetOffset != CurrentOffset)
		{
			step = !(TargetOffset > CurrentOffset) ? -Time.deltaTime : Time.deltaTime;
			// Clamps the last frame so the offset lands exactly on the target; with current 0.95,
			// target 1 and a step of 0.1, the step becomes 0.05.
			if (!(step >= 0f) && CurrentOffset + step < TargetOffset || !(step <= 0f) && CurrentOffset + step > TargetOffset)
			{
				step = TargetOffset - CurrentOffset;
			}
			CurrentOffset += step;
			transform.localPosition = new Vector3(transform.localPosition.x + step, transform.localPosition.y, transform.localPosition.z);
		}
	}

	public virtual void setSwitch(int n)
	{
		switch (n)
		{
		// Case 2 leaves the target unchanged.
		case 2:
		{
			Animator animator = GetComponent("Animator") as Animator;
			if (animator != null)
			{
				animator.enabled = true;
			}
			break;
		}
		case 0:
			TargetOffset = 0f;
			break;
		default:
			TargetOffset = 1f;
			break;
		}
	}
}
