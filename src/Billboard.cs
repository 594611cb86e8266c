/*
 * Each frame rotates this object so its local up axis points straight at the player.
 */
using UnityEngine;

public class Billboard : GameLogicObject 
{
	Vector3 playerDir;
	
	protected override void  Update ()
	{
		base.Update();

		playerDir = playerObject.transform.position - transform.position;
		playerDir.Normalize();
		
		transform.rotation = Quaternion.FromToRotation(Vector3.up, playerDir);
	}
}
