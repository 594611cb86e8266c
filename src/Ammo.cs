/*
 * A pickup that keeps two hovering signs turned toward the player and scaled with distance. It
 * passes itself to gameLogic for collection once the player is within 1.8 units and the current
 * weapon's magazine is not full. The signs bob on a shared timer and are hidden at game over,
 * while setVisible switches the signs and the pickup's two child meshes together.
 */
using UnityEngine;

public class Ammo : GameLogicObject, IGameOverCallback {
	
	protected Player player;
	protected Transform ammoSign;
	protected Transform ballSign;
	protected Vector3 vecPlane;
	protected float timer;
	
	protected override void Start() {
		base.Start();
		
		player = playerObject.GetComponent<Player>();
		ammoSign = transform.Find("AmmoSign");
		ballSign = transform.Find("BallSign");
		timer = 0;
	}
	
	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
		
		timer += Time.deltaTime;
		
		// Позиция
		Vector3 vec = playerObject.transform.position - transform.position;
		vecPlane.Set(vec.x, 0, vec.z);
		float dist = vecPlane.magnitude;
		vecPlane.Normalize();
		// The heading comes from acos of the normalized horizontal x, with the sign taken from z
		// so the full circle is covered; direction (0,0,-1) gives +π/2, which becomes 180° of yaw,
		// and (0,0,1) gives -π/2, which becomes 0°.
		float ang;
		if (vecPlane.z < 0)
			ang = Mathf.Acos(vecPlane.x);
		else
			ang = -Mathf.Acos(vecPlane.x);
		// Scale grows more slowly than distance, so the signs shrink on screen but stay readable
		// far away; at 10 units the scale is 10^0.8 × 0.08 ≈ 0.50.
		float scale = Mathf.Pow(dist, 0.8f) * 0.08f;
		ammoSign.rotation = Quaternion.Euler(90, ang/Mathf.PI*180+90, 0);
		ammoSign.position = new Vector3(
			ammoSign.position.x,
			transform.position.y + (5.8f + Mathf.Sin(timer*2)*0.3f) * scale,
			ammoSign.position.z);
		ammoSign.localScale = new Vector3(scale, scale, scale);
		ballSign.rotation = Quaternion.Euler(90, ang/Mathf.PI*180+90, 0);
		ballSign.position = new Vector3(
			ballSign.position.x,
			transform.position.y + (5.8f + Mathf.Abs(Mathf.Sin(timer*4))*0.45f) * scale,
			ballSign.position.z);
		ballSign.localScale = new Vector3(scale*0.8f, scale, scale);
		
		if (dist < 1.8 && player.curWeapon.getMagazine() < player.curWeapon.getMagazineSize()) {
			gameLogic.collectAmmo(this.gameObject);
		}
	}
	
	public void setVisible(bool visible) {
		ammoSign.renderer.enabled = visible;
		ballSign.renderer.enabled = visible;
		transform.FindChild("rifle_magazine/rifle_edit").renderer.enabled = visible;
		transform.FindChild("balls").renderer.enabled = visible;
	}
	
	public void onStartGame(int visualMode) {
		
	}
	
	public void onGameOver(int visualMode) {
		ammoSign.renderer.enabled = false;
		ballSign.renderer.enabled = false;
	}
}
