/*
 * A flying enemy that wakes up near the player. Just outside its range it turns to face them;
 * inside it, it drifts toward them, easing its height toward theirs. It hurts the player on
 * contact unless they are spinning or riding it. Once defeated it tumbles away and is destroyed a
 * few frames later.
 */
using UnityEngine;

public class Oiseau : BaseEnemy {

    int destroyAnimationTime_;
    public bool isRided;
    bool isMovingDown_;
    float moveSpeed_ = 0.06f;

	// Use this for initialization
    protected override void Starts () {
        hp_ = 1;
	}
	
	// Update is called once per frame
	void Update () {
        //createModeだったらなにもしない
        if (Application.loadedLevelName == "Create") { return; }

		// After defeat, counts frames down from the 12 set in DefeatedAdd and destroys the object
		// when the count reaches 0.
		if (hp_ <= 0) {
            if (destroyAnimationTime_ == 0) { Destroy(gameObject); }
            destroyAnimationTime_--;
            return;
        }
        if (player_ == null) { return; }

        // Squared distances: beyond 80 (about 8.9 units) it does not chase, and between that and
        // 100 (10 units) it only turns toward the player with pitch cleared.
        if ((player_.transform.position - gameObject.transform.position).sqrMagnitude > 80) {

            if ((player_.transform.position - gameObject.transform.position).sqrMagnitude < 100) {
                gameObject.transform.LookAt(player_);
                gameObject.transform.localEulerAngles = new Vector3(0, gameObject.transform.localEulerAngles.y, gameObject.transform.localEulerAngles.z);
            }
            return;
        }

        if(Random.value < 0.01){ gameObject.transform.LookAt(player_); }
        gameObject.transform.localEulerAngles = new Vector3(0, gameObject.transform.localEulerAngles.y, gameObject.transform.localEulerAngles.z);

        // Moves 0.06 * 40 = 2.4 units per second along its facing, which is re-aimed at the player
        // on only 1% of frames, so it drifts.
        gameObject.transform.position += gameObject.transform.forward * moveSpeed_ * Time.deltaTime * 40;
        // Beyond squared distance 40 (about 6.3 units), one 1-second tween sets its height to 1
        // above the player's; the flag holds off new tweens until it comes back within that
        // radius.
        if ((player_.transform.position - gameObject.transform.position).sqrMagnitude > 40) {
            if (!isMovingDown_) {
                iTween.MoveAdd(gameObject, iTween.Hash("y", player_.transform.position.y + 1.0f - gameObject.transform.position.y, "time", 1));
                isMovingDown_ = true;
            }
        }
        else {
            isMovingDown_ = false;
            
        }
	}

    void OnCollisionEnter(Collision collision) {
        //createModeだったらなにもしない
        if (Application.loadedLevelName == "Create") { return; }

        if (hp_ <= 0) { return; }
        CollisionPlayerSpin(collision.gameObject.name);
        if (hp_ <= 0) { Defeated(); return; }

        if (collision.gameObject.name == "Player") {
            if (collision.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Spin")) { }
            else if (!isRided && canDamageToPlayer_) {
                collision.gameObject.GetComponent<PlayerController>().hp_--;
                iTween.MoveAdd(collision.gameObject, (transform.forward + new Vector3(0, 1, 0)) * 2, 0.2f);
                StartCoroutine(DamageEffect());
            }
            
        }
        isRided = false;
    }

    protected override void DefeatedAdd() {
        iTween.MoveAdd(gameObject, -gameObject.transform.forward * 9, 3);
        iTween.RotateAdd(gameObject, new Vector3(270, 0, 0), 3);
        destroyAnimationTime_ = 12;
    }
}
