/*
 * A spinning pickup whose nature_ decides both its look and its effect. "normal" uses material 0
 * and heals the player by 2, capped at hpMax_. "max" uses material 1 and adds 3 to both hpMax_ and
 * hp_. Touching the player always destroys it, so with any other nature_ it just disappears.
 */
using UnityEngine;

public class Heart : MonoBehaviour
{	
	public string nature_;

	// Use this for initialization
	void Start ()
	{
		//もしもノーマルなら
		if (nature_ == "normal") {
			GetComponent<MeshRenderer> ().material = GetComponent<MeshRenderer> ().materials [0];
		}//もしもマックスなら
		else if (nature_ == "max") {
			GetComponent<MeshRenderer> ().material = GetComponent<MeshRenderer> ().materials [1];
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Turns 0.1° per frame, so the spin speed depends on frame rate.
		transform.localEulerAngles += new Vector3 (0, 0.1f, 0);
	}

	void OnCollisionEnter (Collision collision)
	{
		//プレイヤーなら
		if(collision.gameObject.name == "Player"){
			//もしもノーマルなら
			if (nature_ == "normal") {
				collision.gameObject.GetComponent<PlayerController> ().hp_ += 2;
				//ハートの量を超えないように制御
				if (collision.gameObject.GetComponent<PlayerController> ().hp_ > collision.gameObject.GetComponent<PlayerController> ().hpMax_) {
					collision.gameObject.GetComponent<PlayerController> ().hp_ = collision.gameObject.GetComponent<PlayerController> ().hpMax_;
				}
			} 
			//もしもマックスなら
			else if (nature_ == "max") {
				
				collision.gameObject.GetComponent<PlayerController> ().hpMax_ += 3;
				collision.gameObject.GetComponent<PlayerController> ().hp_ += 3;
			}
			//消す
			Destroy(this.gameObject);
		}
	}
}
