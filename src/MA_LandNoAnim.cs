/*
 * Moves a ground monster along its move direction every physics step while keeping it on the
 * ground. A repeating DownRayCast, run every 0.1 s, either snaps the monster onto the ground it
 * hits or sets isFalling when no ground is found. While isFalling is set, FixedUpdate drops the
 * monster 6 units per step until a ray hits ground again. Once hp reaches zero, the repeating cast
 * stops and dying begins.
 */
using UnityEngine;

public class MA_LandNoAnim : MonsterLiteAI
{
	public const float	RAYCAST_FRENQUENCY	= 0.1f;	
		
	protected bool isFalling;
	
	public MA_LandNoAnim()
	{
	}

	protected void OnEnable()
	{
		base.OnEnable();
		// The first cast runs 0.1 s after enabling and then every 0.1 s. Both DestroySelf and
		// death cancel it, so each enable has to start it again.
		InvokeRepeating("DownRayCast", MA_LandNoAnim.RAYCAST_FRENQUENCY, MA_LandNoAnim.RAYCAST_FRENQUENCY);
	}

	public override void SetMonsterStats(MonsterStats ms)
	{
		base.SetMonsterStats(ms);
	}

	public override void DestroySelf()
	{
		FxAnimation.PutExplosion(this.myTransform.localPosition + Vector3.up * 3f, "ExplosionAirBig", default(Vector3));
		CancelInvoke();
		base.DestroySelf();
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		if (this.hp <= 0)
		{
			CancelInvoke();
			this.DoDying();
			return;
		}
		if (this.isFalling)
		{
			RaycastHit raycastHit;
			// The ray starts 2 units above the pivot and reaches 15 down, so it finds ground up to
			// 13 below the pivot. A hit closer than 0.2 along the ray, meaning ground about 1.8 or
			// more above the pivot, leaves the position unchanged.
			if (Physics.Raycast(this.myTransform.position + Vector3.up * 2f, Vector3.down, out raycastHit, 15f, LayerCacher.autoGround))
			{
				if (raycastHit.distance > 0.2f)
				{
					this.myTransform.position = raycastHit.point;
				}
				this.isFalling = false;
			}
			else
			{
				// With no ground in reach, the monster keeps falling 6 units per physics step.
				this.myTransform.localPosition -= Vector3.up * 6f;
			}
		}
		// Steering and movement run on every step, whether or not the monster is falling.
		this.SetChangeDirPos();
		this.DoMove();
		this.ChangeDirectionOncollision();
	}

	private void DoMove()
	{
		this.myTransform.position += this.moveDirection * this.stats.walkSpeed * Time.deltaTime;
	}

	private void DownRayCast()
	{
		RaycastHit raycastHit;
		if (Physics.Raycast(this.myTransform.position + Vector3.up * 2f, Vector3.down, out raycastHit, 15f, LayerCacher.autoGround))
		{
			if (raycastHit.distance > 0.2f)
			{
				this.myTransform.position = raycastHit.point;
			}
		}
		else
		{
			this.isFalling = true;
		}
	}
}
