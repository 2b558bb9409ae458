/*
 * Moves the attached object at a constant velocity each frame while keeping it aimed at a target,
 * until the component removes itself.
 */
using UnityEngine;

public class CamCinematicFollow : MonoBehaviour 
{
	//===========================================================
	// PRIVATE MEMBERS
	//===========================================================
	private Transform target = null;
	private Vector3 moveDir = Vector3.zero;

	//===========================================================
	// MONOBEHAVIOUR METHODS
	//===========================================================
	public void Initialize(Transform inTarget, Vector3 inMoveDir)
	{
		target = inTarget;
		moveDir = inMoveDir;
	}
		
	/// <summary>
	/// Runs after Update, so the aim uses the target's final position for the frame; moveDir is
	/// scaled by deltaTime, so it is in units per second.
	/// </summary>
	void LateUpdate() 
	{
		if(target==null)return;
		transform.position += moveDir * Time.deltaTime;
		transform.LookAt(target);
	}
	
	/// <summary>
	/// Removes only this component, not its game object.
	/// </summary>
	public void DestroyMe()
	{
		Destroy(this);
	}
}
