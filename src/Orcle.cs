/*
 * A ground enemy that, within about 8.9 units, faces the player fully every frame and walks at
 * moveSpeed_ * 40 units per second. Touching the player hurts them unless they are spinning or
 * riding it, and touching the Key passes it to GetTheKey.
 */
using UnityEngine;

public class Orcle : BaseEnemy {

    [SerializeField] float moveSpeed_;

    int destroyAnimationTime_;
    public bool isRided;

	// Use this for initialization
    protected override void Starts () {
        hp_ = 1;
	}
	
	// Update is called once per frame
	void Update () {
        //createModeだったらなにもしない
        if (Application.loadedLevelName == "Create") { return; }

        // Falling below the fall line with no countdown set destroys it at once; after defeat, the
        // 12 frames from DefeatedAdd run out first.
        if (hp_ <= 0 || transform.position.y < GameController.fallLine) {
            if (destroyAnimationTime_ == 0) { Destroy(gameObject); }
            destroyAnimationTime_--;
            return;
        }
        if (player_ == null) { return; }

        if ((player_.transform.position - gameObject.transform.position).sqrMagnitude > 80) { return; } 

        gameObject.transform.LookAt(player_);
        gameObject.transform.position += gameObject.transform.forward * moveSpeed_ * Time.deltaTime * 40;
	}

    void OnCollisionEnter(Collision collision) {
        //createModeだったらなにもしない
        if (Application.loadedLevelName == "Create") { return; }

        if (hp_ <= 0) { return; }
        CollisionPlayerSpin(collision.gameObject.name);
        if (hp_ <= 0) { Defeated(); return; }

        if (collision.gameObject.name == "Player") {
            if (collision.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Spin")) { }
            else {
                if (!isRided && canDamageToPlayer_) {
                    collision.gameObject.GetComponent<PlayerController>().hp_--;
                    iTween.MoveAdd(collision.gameObject, (transform.forward + new Vector3(0, 1, 0)) * 2, 0.2f);
                    StartCoroutine(DamageEffect());
                }
            }
        }
        else if (collision.gameObject.name == "Key") {
            GetTheKey(collision.gameObject);
        }
        // Cleared after every collision; PlayerController's ground probe sets it true again each
        // frame the player stands on this enemy, so contact damage is skipped only while ridden.
        isRided = false;
    }

    protected override void DefeatedAdd() {
        iTween.MoveAdd(gameObject, -gameObject.transform.forward * 9, 3);
        iTween.RotateAdd(gameObject, new Vector3(270, 0, 0), 3);
        destroyAnimationTime_ = 12;
    }
}
