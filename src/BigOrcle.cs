/*
 * Drives an enemy that stays pinned at its spawn point until the player comes near, then plays a
 * start animation, turns gravity on and keeps facing the player while randomly kicking or leaping
 * at it. Update reads the Animator state each frame, and the changeToKick_ and changeToJump_ flags
 * cover the gap between setting a trigger and the Animator entering that state. Defeat starts a
 * frame countdown that Update uses to destroy the object.
 */
using UnityEngine;

public class BigOrcle : BaseEnemy
{
	private bool isInitializeTime_ = true;
	private Animator anim_;
	private bool isFirstContact_ = true;
	private bool changeToKick_;
	private	bool changeToJump_;
	private	int destroyAnimationTime_;
	private Vector3 initializePosition_;

	protected override void Starts()
	{
		hp_ = 20;
	}

	void Update()
	{
        if (Application.loadedLevelName == "Create")
        {
            return;
        }
		if (dimension_ == "2d")
		{
			transform.position = new Vector3(transform.position.x, transform.position.y, 0);
		}
		// Setup runs on the first Update rather than in Starts. It records the spawn position and
		// turns gravity off so the enemy hovers there until first contact.
		if (isInitializeTime_)
		{
			isInitializeTime_ = false;
			initializePosition_ = transform.position;
			anim_ = GetComponent<Animator>();
			GetComponent<Rigidbody>().useGravity = false;
		}
		AnimatorStateInfo stateInfo = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
		// The collider is re-enabled every frame and switched off only while the Animator is in
		// "Start", so the enemy can neither be hit nor hit back during its intro.
		GetComponent<BoxCollider>().enabled  = true;
		if (stateInfo.IsName("Start"))
		{
			GetComponent<BoxCollider>().enabled  = false;
			return;
		}
		if (hp_ <= 0 || transform.position.y < GameController.fallLine)
		{
			// The counter drops by one per frame. After DefeatedAdd sets 36, the object is
			// destroyed on the 37th frame, while a fall below fallLine with the counter still at 0
			// destroys it at once.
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
		// 140 is a squared distance, so first contact happens within about 11.8 units.
		if ((player_.transform.position - transform.position).sqrMagnitude > 140)
		{
			if (isFirstContact_)
			{
				transform.position = initializePosition_;
			}
			return;
		}
		if (isFirstContact_)
		{
			isFirstContact_ = false;
			anim_.SetTrigger("Start");
			GetComponent<Rigidbody>().useGravity = true;
		}
		transform.rotation = Quaternion.LookRotation(new Vector3(player_.transform.position.x, 0, player_.transform.position.z) - new Vector3(transform.position.x, 0, transform.position.z));
		// The flag clears on the frame the Animator reaches Kick, and the next check keeps
		// returning until the kick ends, so no new action is rolled meanwhile.
		if (changeToKick_ && stateInfo.IsName("Kick"))
		{
			changeToKick_ = false;
			return;
		}
		if (stateInfo.IsName("Kick"))
		{
			return;
		}
		if (changeToJump_ && stateInfo.IsName("Jump"))
		{
			changeToJump_ = false;
			// The leap starts once, on entering Jump, toward a point 10 units above where the
			// player is at that moment, over 5 seconds.
			iTween.MoveTo(gameObject, player_.transform.position + new Vector3(0, 10, 0), 5);
			return;
		}
		if (stateInfo.IsName("Jump"))
		{
			return;
		}
        
		// Each frame rolls up to twice: a 0.2% chance to jump, otherwise a fresh roll with about a
		// 2% chance to kick.
		if (Random.value < 0.002f)
		{
			anim_.SetTrigger("Jump");
			changeToJump_ = true;
		}
		else if (Random.value < 0.02f)
		{
			anim_.SetTrigger("Kick");
			changeToKick_ = true;
		}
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
		// Checked again in case CollisionPlayerSpin left hp_ at zero or below; then Defeated runs
		// instead of any damage to the player.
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
			if (canDamageToPlayer_)
			{
				collision.gameObject.GetComponent<PlayerController>().hp_--;
				// Knocks the player along this enemy's forward plus straight up, doubled, over 0.2
				// seconds.
				iTween.MoveAdd(collision.gameObject, (transform.forward + new Vector3(0, 1, 0)) * 2, 0.2f);
				StartCoroutine(DamageEffect(false));
			}
		}
		else if (collision.gameObject.name == "Key")
		{
			GetTheKey(collision.gameObject);
		}
	}

	protected override void DefeatedAdd()
	{
		iTween.MoveAdd(gameObject, -gameObject.transform.forward * 9, 9); 
		iTween.RotateAdd(gameObject, new Vector3(270, 0, 0), 9); 
		destroyAnimationTime_ = 36;
	}
}
