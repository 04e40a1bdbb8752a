using UnityEngine;
using System.Collections;

public class MagicBall : MonoBehaviour
{
	//移動するかどうかと時間
	[SerializeField]
	bool canMove_=true;
	[SerializeField]
	bool canDestroyed_=true;
	[SerializeField]
	float speed_=1;

	//時間経過で消す
	IEnumerator DeleteTime(){
		// The ball removes itself after 30 seconds if it hits nothing.
		yield return new WaitForSeconds(30);
		Destroy(this.gameObject);
	}

	// Use this for initialization
	void Start ()
	{
		//時間経過で消されるのなら
		if (canDestroyed_) {
			StartCoroutine (DeleteTime ());
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		//移動しないのなら
		if (!canMove_) {
			return;
		}
		//前に移動させる
		transform.position += transform.forward * 0.1f * Time.deltaTime * 40 * speed_;
	}

	//衝突時
	void OnTriggerEnter (Collider other)
	{
		//もしもプレイヤーだったら
		if (other.gameObject.name == "Player") {
			//プレイヤーのHPを減らす
			other.gameObject.GetComponent<PlayerController> ().hp_--;
			//消せるのなら
			if (canDestroyed_) {
				// A non-destroyable ball damages on every entry, so it can hit the player
				// repeatedly.
				Destroy (this.gameObject);
			}
		}
	}
}
