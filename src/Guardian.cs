/*
 * Runs a boss enemy built on BaseEnemy, and the same script also runs on its sword object. For the
 * sword, isSword_ makes Starts and Update return early, so only the collision code runs. For the
 * body, Update aims at the player each frame and reads animator layer 0. It fires the "Beam"
 * trigger when the player is far and the "Hit" or "Hit2" triggers at random when the player is
 * near. The change* flags let the one-shot work of each animator state run on the first frame that
 * state is reached. When hp_ first drops to 60 or below, the body moves into a sword phase. On
 * defeat, DefeatedAdd starts a frame countdown that Update uses to destroy the object.
 */
using UnityEngine;
using System.Collections;

public class Guardian : BaseEnemy
{

	/// <summary>
	/// When true, this component is on the sword: it skips its own AI, and players it hits are
	/// thrown farther (see OnCollisionEnter).
	/// </summary>
	[SerializeField]
	bool isSword_;
	[SerializeField]
	GameObject beam_;

	Animator anim_;
	/// <summary>
	/// Frames left before Destroy after defeat. It stays 0 unless DefeatedAdd sets it to 24, so a
	/// Guardian that falls below fallLine with hp_ left is destroyed on the next Update.
	/// </summary>
	int destroyAnimationTime_;
	/// <summary>
	/// Each flag is set together with its animator trigger and cleared on the first frame the
	/// matching state is active, so that state's effect starts once per trigger.
	/// </summary>
	bool changeToHit_, changeToHit2_, changeToBeam_;
	bool isSwordTime_;
	/// <summary>
	/// isHitNow_ is set by Hit 1.5 s into a Hit. wasHit_ delays the restoring of the collider by
	/// one frame after the Hit state ends.
	/// </summary>
	bool isHitNow_, wasHit_;
	/// <summary>
	/// Stays true until the player has come within distance 10 once, so a player who starts far
	/// away does not set off a beam.
	/// </summary>
	bool isInitializeTime_=true;

	protected override void Starts ()
	{
		if (isSword_) {
			return;
		}

		// 120 gives the sword phase in Update (hp_ <= 60) the second half of the health bar.
		hp_ = 120;
		anim_=GetComponent<Animator>();
	}

	/// <summary>
	/// Before the sword phase, moves the "円柱" child 1 unit along world z for the shot, then moves
	/// it back. Between those steps it waits 0.4 s, aims fully at the player (pitch included) so
	/// the beam copies that rotation, and then flattens the body back to yaw only.
	/// </summary>
	IEnumerator Beam ()
	{
		if (!isSwordTime_) {
			Transform sword=transform.FindChild("円柱");
			sword.position+=new Vector3(0,0,1);
		}

		yield return new WaitForSeconds(0.4f);
		transform.LookAt(player_);
		Instantiate(beam_,transform.position,transform.rotation);
		transform.eulerAngles=new Vector3(0,transform.eulerAngles.y,0);

		if (!isSwordTime_) {
			Transform sword=transform.FindChild("円柱");
			sword.position+=new Vector3(0,0,-1);
		}
	}

	/// <summary>
	/// Fires 1.5 s after the Hit state is reached; from then Update turns the body 45° and swaps
	/// its large collider.
	/// </summary>
	IEnumerator Hit ()
	{
		yield return new WaitForSeconds(1.5f);
		isHitNow_ = true;
	}

	// Update is called once per frame
	void Update ()
	{
		//武器なら
		if (isSword_) {
			return;
		}

		//ステージ編集中なら
		if (Application.loadedLevelName == "Create") {
			return;
		}

		//２Dなら
		if (dimension_ == "2d") {
			// In 2D mode the z position is pinned to 0 each frame.
			transform.position=new Vector3(transform.position.x,transform.position.y,0);
		}

		//自分のHPが0以下もしくは死んでいたら
		if (hp_ <= 0 || transform.position.y < GameController.fallLine) {
			
			//最初なら
			if (destroyAnimationTime_ == 0) {
			
				//自分を消す
				Destroy(this.gameObject);
			}
			
			//カウントを引く
			destroyAnimationTime_--;
			return;
		}

		//プレイヤーを見つけていないなら
		if (player_ == null) {
			return;
		}

		//プレイヤーを見続ける
		transform.LookAt(player_);
		// Clears the x rotation that LookAt gave, so a player above or below does not tilt the
		// body.
		transform.localEulerAngles=new Vector3(0,transform.localEulerAngles.y,transform.localEulerAngles.z);

		//もしもヒットに切り替わったことがあるならば
		if (isHitNow_) {
			// Added after the LookAt above, so during this phase the body faces 45° off the
			// player. The BoxCollider with size.y > 5 is picked out as the body collider from
			// among the several on the object.
			transform.localEulerAngles+=new Vector3(0,45,0);
			BoxCollider[] cols=GetComponents<BoxCollider>();
			foreach(BoxCollider col in cols) {
				if (col.size.y > 5) {
					col.center=new Vector3(0.000183f, 1.153564f, -0.096588f);
					col.size=new Vector3(2.166595f, 5.767904f, 4.548603f);
					break;
				}
			}
		}

		AnimatorStateInfo state = GetComponent<Animator>().GetCurrentAnimatorStateInfo (0);

		//剣を使っていないなら
		if (!isSwordTime_) {
			
			//体力が60以下なら
			if (hp_ <= 60) {
				//剣を持つ
				isSwordTime_ = true;
				Transform sword=transform.FindChild("円柱");
				// The sword is reparented from the body root to the "Bone.006" bone so it follows
				// the animation. Its local pose and collider are set right after, and a Hit is
				// queued at once.
				sword.parent=transform.FindChild("アーマチュア").FindChild("Bone").FindChild("Bone.001").FindChild("Bone.002").FindChild("Bone.004").FindChild("Bone.006");
				sword.transform.localPosition=new Vector3(-0.2366f, 0.2553f, 0.0848f);
				sword.transform.localEulerAngles=new Vector3(357f, 2.44f, 205.6f);
				sword.GetComponent<BoxCollider>().enabled=true;
				//ヒットアニメーション
				changeToHit_=true;
			}
		}

		//ビームの時間なら
		if (changeToBeam_ && state.IsName ("Beam")) {
			changeToBeam_ = false;
			StartCoroutine (Beam ());
			return;
		}
		//ビーム中なら
		if (state.IsName ("Beam")) {
			return;
		}

		//プレイヤーとの距離が遠くビームの準備が終了して初めての場合
		if ((player_.transform.position - transform.position).sqrMagnitude > 100) {
			if (!isInitializeTime_) {
				if ((player_.transform.position - transform.position).sqrMagnitude > 101) {
					//ビームモーション
					changeToBeam_ = true;
					transform.FindChild ("アーマチュア").FindChild ("Bone").FindChild ("Bone.001").FindChild ("Bone.008").FindChild ("Bone.009").FindChild ("Bone.010").FindChild ("Bone.011").FindChild ("Bone.012").FindChild ("Bone.013").FindChild ("Bone.013_end").FindChild ("PreBeam").gameObject.SetActive (true);
					anim_.SetTrigger ("Beam");
				}
			}
			return;
		} else {
			// Once the player is within range, the "PreBeam" charge effect shown at the beam
			// trigger is hidden, and later beams are allowed.
			transform.FindChild ("アーマチュア").FindChild ("Bone").FindChild ("Bone.001").FindChild ("Bone.008").FindChild ("Bone.009").FindChild ("Bone.010").FindChild ("Bone.011").FindChild ("Bone.012").FindChild ("Bone.013").FindChild ("Bone.013_end").FindChild ("PreBeam").gameObject.SetActive (false);
			isInitializeTime_ = false;
		}

		//ヒットの時間なら
		if (changeToHit_ && state.IsName ("Hit")) {
			//ヒットに変更したとフラッグ変更
			changeToHit_ = false;
			//エフェクト
			transform.FindChild ("アーマチュア").FindChild ("Bone").FindChild ("Bone.001").FindChild ("Bone.002").FindChild ("Bone.004").FindChild ("Bone.006").FindChild ("Hit").gameObject.SetActive (true);
			StartCoroutine (Hit ());
			return;
		}
		//ヒット中なら
		if (state.IsName ("Hit")) {
			GetComponent<Animator>().speed=0.3f;
			return;
		}

		//一瞬でヒットできないように、ヒット直後からヒットできるのを回避
		if (!wasHit_ && isHitNow_) {
			wasHit_ = true;
			isHitNow_ = false;
		} else if (wasHit_) {
			BoxCollider[] cols=GetComponents<BoxCollider>();
			foreach(BoxCollider col in cols) {
				if (col.size.y > 5) {
					col.center=new Vector3(0.000174f, 1.153566f, -1.154022f);
					col.size=new Vector3(2.166595f, 5.767904f, 2.433769f);
					break;
				}
			}
			wasHit_ = false;
		}

		GetComponent<Animator>().speed=1;

		//もしもヒット２に切り替わったことがあるならば
		if (changeToHit2_ && state.IsName ("Hit2")) {
			//ヒット2に変更したとフラッグ変更
			changeToHit2_ = false;
			//エフェクト
			transform.FindChild ("アーマチュア").FindChild ("Bone").FindChild ("Bone.001").FindChild ("Bone.002").FindChild ("Bone.004").FindChild ("Bone.006").FindChild ("Hit").gameObject.SetActive (true);
			return;
		}
		//ヒット2中なら
		if (state.IsName ("Hit2")) {
			GetComponent<Animator>().speed=0.3f;
			return;
		}

		GetComponent<Animator>().speed=1;

		//ヒット終わってエフェクトが残っているならば
		if (transform.FindChild ("アーマチュア").FindChild ("Bone").FindChild ("Bone.001").FindChild ("Bone.002").FindChild ("Bone.004").FindChild ("Bone.006").FindChild ("Hit").gameObject.activeSelf) {
			transform.FindChild ("アーマチュア").FindChild ("Bone").FindChild ("Bone.001").FindChild ("Bone.002").FindChild ("Bone.004").FindChild ("Bone.006").FindChild ("Hit").gameObject.SetActive (false);
		}

		//剣を使っているならヒット2
		if (isSwordTime_ && UnityEngine.Random.value < 0.005f) {
			anim_.SetTrigger ("Hit2");
			changeToHit2_ = true;
			return;
		}
		//ヒット
		if (UnityEngine.Random.value < 0.01f) {
			anim_.SetTrigger ("Hit");
			changeToHit_ = true;
		}
	}

	//衝突時
	void OnCollisionEnter(Collision collision)
	{
		//ステージ編集中なら
		if (Application.loadedLevelName == "Create") {
			return;
		}

		//自分が死んでいたら
		if (hp_ <= 0) {
			return;
		}

		// Only the body can take spin damage from BaseEnemy's CollisionPlayerSpin. If that brings
		// hp_ to 0 or below, Defeated runs and the player is not hurt in the same contact.
		if (!isSword_) {
			
			//攻撃するのなら
			CollisionPlayerSpin(collision.gameObject.name);
			
			//もしも死んだら
			if (hp_ <= 0) {
				//死かブラグを立てる
				Defeated();
				return;
			}
		}

		//プレイヤーとの衝突なら
		if (collision.gameObject.name == "Player") {

			//もしもプレイヤーがスピンしていたら
			if(collision.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Spin"))
			{}
			//もしもダメージを受けられるのなら
			else if(canDamageToPlayer_)
			{
				//プレイヤーのHPを減らす
				collision.gameObject.GetComponent<PlayerController>().hp_--;
				//飛ばす
				if(isSword_){
					// The push is (forward + up) * 18 over 0.6 s for the sword and * 6 over 0.3 s
					// for the body, on top of the 1 hp lost.
					iTween.MoveAdd(collision.gameObject,(transform.forward + new Vector3(0,1,0)) * 2 * 9,0.6f);
				}
				else{
					iTween.MoveAdd(collision.gameObject,(transform.forward + new Vector3(0,1,0)) * 2 * 3,0.3f);
				}
				//ダメージモーション
				StartCoroutine(DamageEffect(false));
			}
		}
		//鍵だったら
		else if (collision.gameObject.name == "Key") {
			// Only the body, not the sword, can take a key.
			if(!isSword_)
				GetTheKey(collision.gameObject);
		}
	}

	//倒された時呼ばれる
	protected override void DefeatedAdd()
	{	
		//飛ばす
		iTween.MoveAdd(this.gameObject, -this.gameObject.transform.forward * 7, 7);
		// The body is pushed 7 units back over 7 s while it turns 210° about x. Update destroys it
		// 25 frames later, counting 24 down to 0.
		iTween.RotateAdd(this.gameObject, new Vector3(210, 0, 0), 7);
		destroyAnimationTime_=24;
	}
}
