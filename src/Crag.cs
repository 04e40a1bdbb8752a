/*
 * Drives a small enemy that waits until the player is near, then turns toward it and slides
 * straight at it each frame. Its eye children are pushed back on start and returned on first
 * contact. The public isRided flag spares the player damage from one touch and is cleared after
 * every collision. Defeat starts a frame countdown that Update uses to destroy the object.
 */
using UnityEngine;

public class Crag : BaseEnemy
{
	private float moveSpeed_ = 0.03f;
	private bool isFirstContact_ = true;
	private	int destroyAnimationTime_;
	public bool isRided;

	protected override void Starts()
	{
		hp_ = 10;
		if (Application.loadedLevelName == "Create")
		{
			return;
		}
		foreach (Transform child in transform)
		{
			if (!child.name.Contains("eye"))
			{
				continue;
			}
			child.transform.localPosition += new Vector3(0, 0, -0.1f);
		}
	}

	void Update()
	{
		if (Application.loadedLevelName == "Create")
		{
			return;
		}
		if (hp_ <= 0 || transform.position.y < GameController.fallLine)
		{
			if (destroyAnimationTime_ == 0)
			{
				Destroy(gameObject);
			}
			destroyAnimationTime_--;
			return;
		}
		if (player_ == null)
		{
			return;
		}
		// 40 is a squared distance, so the chase starts within about 6.3 units.
		if ((player_.transform.position - transform.position).sqrMagnitude > 40)
		{
			return;
		}
		if (isFirstContact_)
		{
			foreach (Transform child in transform)
			{
				if (!child.name.Contains("eye"))
				{
					continue;
				}
				child.transform.localPosition += new Vector3(0, 0, 0.1f);
			}
			isFirstContact_ = false;
		}
		transform.LookAt(player_);
		// 0.03 × 40 gives 1.2 units per second along the facing, independent of frame rate. LookAt
		// also tilts the enemy when the player is above or below it.
		transform.position += transform.forward * moveSpeed_ * Time.deltaTime * 40;
	}

	void OnCollisionEnter(Collision collision)
	{
		if (Application.loadedLevelName == "Create")
		{
			return;
		}
		if (hp_ <= 0)
		{
			return;
		}
		CollisionPlayerSpin(collision.gameObject.name);
		if (hp_ <= 0)
		{
			Defeated();
			return;
		}
		if (collision.gameObject.name == "Player")
		{
			if (collision.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Spin"))
			{
				return;
			}
			if (!isRided && canDamageToPlayer_)
			{
				collision.gameObject.GetComponent<PlayerController>().hp_--;
				iTween.MoveAdd(collision.gameObject, (transform.forward + new Vector3(0, 1, 0)) * 2, 0.2f);
				StartCoroutine(DamageEffect(false));
			}
		}
		else if (collision.gameObject.name == "Key")
		{
			GetTheKey(collision.gameObject);
		}
		isRided = false;
	}

	protected override void DefeatedAdd()
	{
		iTween.MoveAdd(gameObject, -gameObject.transform.forward * 9, 3); 
		iTween.RotateAdd(gameObject, new Vector3(270, 0, 0), 3); 
		// With 12 frames, the object is destroyed on the 13th Update after defeat, while its
		// 3-second tween is still running.
		destroyAnimationTime_ = 12;
	}
}
