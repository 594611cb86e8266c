/*
 * Base for hittable characters: Body tracks hit points, a slowdown factor that recovers over time
 * and scales the CharacterMotor speeds, and a push velocity applied through the
 * CharacterController and damped each frame. TargetArea and BodyPart components on child objects
 * find their Body by walking up the parent chain in Start. TargetArea scales incoming damage by
 * its multiplier and forwards it to Body.hit. DefaultSwitcher shows its renderer in one visual
 * mode only.
 */
using UnityEngine;

public abstract class Body : GameLogicObject
{  
	protected bool dead;

	protected CharacterMotor motor;
	protected CharacterController controller;

	/// <summary>
	/// External push velocity; Update moves the controller by it and shrinks it each frame.
	/// </summary>
	protected Vector3 metaVelo;

	protected float hitPoints;

	/// <summary>
	/// Rate at which curSlowdown climbs back toward 1, per second.
	/// </summary>
	protected float slowDownDelay = 0.5f;
	protected float curSlowdown;

	protected float motorSpeed;
	
	public virtual void Start()
	{
		base.Start();

		dead = false;
		motor = GetComponent<CharacterMotor>();
		controller = GetComponent<CharacterController>();

		metaVelo = new Vector3(0,0,0);

		curSlowdown = 1;

		motorSpeed = 8f;
	}

	public void    setMotorSpeed(float speed)
	{
		motor.movement.maxBackwardsSpeed = speed;
		motor.movement.maxForwardSpeed = speed;
		motor.movement.maxSidewaysSpeed = speed;
	}




	public abstract void hit(TargetArea bodyPart, float damage, Vector3 force);


	public virtual void Update()
	{
		base.Update();

		// Recovery is linear: with slowDownDelay 0.5, a factor set to 0.2 reaches 1 after 1.6
		// seconds and is then clamped.
		curSlowdown += slowDownDelay * Time.deltaTime;

		if(curSlowdown > 1)
			curSlowdown = 1;


		// Forward, backward and sideways limits all get the same value, e.g. 8 * 0.5 = 4 while
		// half slowed.
		setMotorSpeed(motorSpeed * curSlowdown);


		// Tiny leftover pushes are skipped rather than moved.
		if(metaVelo.magnitude > 0.01f)
			controller.Move(metaVelo * Time.deltaTime);
		
		// The 6% cut happens per frame, so how fast a push fades depends on frame rate.
		metaVelo *= 0.94f;
	}

	public void setSlowDown(float factor)
	{
		curSlowdown = factor;
	}


	/// <summary>
	/// Reads hitPoints rather than the dead flag, so a body at zero health counts as dead here.
	/// </summary>
	public bool    isDead()
	{
		return hitPoints <= 0;
	}

	public float   getHealth()
	{
		return hitPoints;
	}
}

public class BodyPart : MonoBehaviour
{
	Body body=null;

	protected string deathAnimKey;

	protected float damageMultiplier = 1.0f; 
	protected float scoreMultiplier = 1.0f;

	public virtual void Start()
	{
		body = null;

		deathAnimKey = "Death";

		// The search starts at this transform, so a Body on the same object wins; body stays null
		// if no ancestor has one.
		for(Transform tr = transform; tr != null; tr = tr.parent)
		{
			body = tr.GetComponent<Body>();

			if(body)
				break;
		}
	}

	public string getDeathAnimKey()
	{
		return deathAnimKey;
	}

	public virtual void Update() 
	{
		
	}

	public void hit(float damage, Vector3 force)
	{
		print(body);
		if(body == null)
			return;
	}

	public float getScoreMultiplier()
	{
		return scoreMultiplier;
	}
}

public class BodyPartArm : BodyPart
{
	public override void Start()
	{
		base.Start();

		damageMultiplier = 0.4f;
	}

	public override void Update()
	{

	}
}

public class BodyPartLeg : BodyPart
{
	public override void Start()
	{
		base.Start();

		damageMultiplier = 0.4f;
	}
	
	public override void Update()
	{
		
	}
}

public class BodyPartHead : BodyPart
{
	public override void Start()
	{
		base.Start();

		damageMultiplier = 100f;
		scoreMultiplier = 4f;
	}

	
	public override void Update()
	{
		
	}
}

public class BodyPartMain : BodyPart
{
	public override void Start()
	{
		base.Start();

		damageMultiplier = 1f;

		deathAnimKey = "Death_back";
	}
	
	public override void Update()
	{

	}
}

public class TargetArea : MonoBehaviour
{
	Body body = null;
	
	public float damageMultiplier = 1f;

	public float scoreMultiplier = 1f; 

	public string animKey = "Death";

	public string hitCuteKey = "Jump_miss";
	public string catchCuteKey = "Jump";
		
	public virtual void Start()	
	{
		body = null;
		
		// Same upward search as BodyPart; with no Body found, hit does nothing.
		for(Transform tr = transform; tr != null; tr = tr.parent)
		{
			body = tr.GetComponent<Body>();
			
			if(body)
				break;
		}
	}
	
	public string getAnimKey()
	{
		return animKey;
	}
	
	public virtual void Update() 
	{
		
	}
	
	public void hit(float damage, Vector3 force)
	{
		if(body == null)
			return;
		
		// Damage reaches the Body already scaled, e.g. 30 damage on an area with multiplier 4
		// arrives as 120.
		body.hit(this,damage * damageMultiplier,force);
	}
	
	public float getScoreMultiplier()
	{
		return scoreMultiplier;
	}
}


public class DefaultSwitcher : MonoBehaviour, ISwitchable
{
	public int visibleMode = GameLogic.WAR_MODE;

	
	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}
	
	public void setVisualMode(int mode)
	{
		// The renderer is shown only when the current mode equals visibleMode.
		transform.renderer.enabled = mode == visibleMode;
	}

}
