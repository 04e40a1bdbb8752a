/*
 * Enemy that faces a nearby player, sometimes hops backward, and charges then launches fireballs.
 * Update drives two frame counters: preFireCount_ for the charge delay, destroyAnimationTime_ for
 * the defeat animation before removal.
 */
using UnityEngine;

public class Wizad : BaseEnemy {
  [SerializeField] private GameObject preFirePrefab_;
  [SerializeField] private GameObject fireBallPrefab_;
  private GameObject preFire_ = null;
  private int preFireCount_ = 0;
  private float moveSpeed_;
  /// <summary>
  /// DefeatedAdd sets it to 12 frames; a fall leaves it at 0, so removal is immediate.
  /// </summary>
  private int destroyAnimationTime_ = 0;

  protected override void Starts(){
    hp_ = 1;
  }
  void Update () {
    // いつもと違ったゲーム画面の時に発動したくないメソッド
    if (Application.loadedLevelName == "Create") return;
    // 2DならZ座標を0に固定
    if (dimension_ == "2d") {
      transform.position = new Vector3(transform.position.x, transform.position.y, 0);
    }
    // hp0以下または落下したら
    if (hp_ <= 0 || transform.position.y < GameController.fallLine) {
      if (destroyAnimationTime_ == 0) {
        Destroy(gameObject);
        if (preFire_ != null) Destroy(preFire_);
      }
      destroyAnimationTime_--;
      return;
    }
    // プレイヤーを見失っていたら
    if (player_ == null) return;
    // プレイヤーが遠すぎたら
    if ((player_.transform.position - transform.position).sqrMagnitude > 80) {
      return;
    }
    // プレイヤーに向かう
    transform.LookAt(player_);
    // About 0.2% chance per frame, skipped while charging; moves back and 3 units up over 3
    // seconds.
    if (Random.value < 0.002f && preFire_ == null) {
      iTween.MoveAdd(gameObject, new Vector3(-transform.forward.x, 1.0f, -transform.forward.z) * 3, 3.0f);
    }
    if (preFireCount_ > 0) {
      preFireCount_--;
      // Fires on the 20th frame after the charge object appeared, using the current position and
      // facing.
      if (preFireCount_ == 0) {
        Destroy(preFire_);
        Instantiate(fireBallPrefab_, transform.position, transform.rotation);
      }
    }
    // Unity reports a destroyed object as null, so a new charge can start once the previous one is
    // gone.
    if (Random.value < 0.01f && preFire_ == null) {
      preFire_ = Instantiate(preFirePrefab_, transform.position, preFirePrefab_.transform.rotation) as GameObject;
      preFireCount_ = 20;
    }
  }
  private void OnCollisionEnter(Collision collision) {
    // いつもと違ったゲーム画面の時に発動したくないメソッド
    if (Application.loadedLevelName == "Create") return;
    // Keeps Defeated from running twice; the later check catches hp lowered by
    // CollisionPlayerSpin.
    if (hp_ <= 0) return;
    // 全ての敵共通のダメージ処理
    CollisionPlayerSpin(collision.gameObject.name);
    // hp0以下なら
    if (hp_ <= 0) {
      Defeated();
      return;
    }
    if (collision.gameObject.name == "Player") {
      // プレイヤーのアニメーション名がSpinだとダメージを与えず、Player側も何も処理をしない
      if (collision.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Spin")) {
        return;
      }
      // プレイヤーとのダメージ処理
      if (canDamageToPlayer_) {
        collision.gameObject.GetComponent<PlayerController>().hp_--;
        iTween.MoveAdd(collision.gameObject, (transform.forward + new Vector3(0, 1.0f, 0)) * 2, 0.2f);
        StartCoroutine(DamageEffect(false));
      }
    } else if (collision.gameObject.name == "Key") {
      GetTheKey(collision.gameObject);
    }
    return;
  }
  protected override void DefeatedAdd() {
    iTween.MoveAdd(gameObject, -gameObject.transform.forward * 9, 3.0f);
    iTween.RotateAdd(gameObject, new Vector3(270, 0, 0), 3.0f);
    destroyAnimationTime_ = 12;
  }
}
