using UnityEngine;

public class JumpSpinButton : MonoBehaviour
{
	[SerializeField]
	bool isJump_;
	GameObject player_;

	//ボタンで飛ばすか回転させる
	public void Click()
	{
		//もしもジャンプボタンなら
		if (isJump_) {
			// Click before the player is found would dereference null, since player_ is set only
			// in Update.
			player_.GetComponent<PlayerController> ().jump_ = true;
		}//もしもスピンボタンなら
		else {
			player_.GetComponent<PlayerController> ().spin_ = true;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		//プレイヤーを探す
		if (player_ == null) {
			// The search repeats each frame until an object named "Player" exists.
			player_ = GameObject.Find ("Player");
			return;
		}
	}
}
