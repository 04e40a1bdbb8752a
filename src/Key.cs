/*
 * Links one key to the Door whose stageName_ matches its own. From Start on, every Update closes
 * the door with canOpen_ false. GotThisKey opens it for good by setting canOpen_ true and
 * destroying the key and its door-cover ball. That happens when the player touches the key or the
 * key falls below fallLine. An enemy named with "big_orcle" can take the key while it is still a
 * trigger; GotThisKeyByEnemy then hides the key and makes it follow that enemy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Key : MonoBehaviour
{

	[SerializeField]
	GameObject doorProtectPrefab_;

	List<GameObject> doors_;
	GameObject doorProtect_;
	GameObject door_;
	GameObject enemy_;

	string dimension_;

	//このカギで開けるドアのステージ名
	public string stageName_="null";

	//やる前に必要な物
	IEnumerator StartTriggerState()
	{
		// Three yields are three frames. Until then the collider keeps its trigger state, which
		// OnTriggerEnter, the enemy pick-up path, needs. After that it becomes solid and falls.
		yield return null;
		yield return null;
		yield return null;
		GetComponent<Rigidbody> ().useGravity = true;
		GetComponent<BoxCollider> ().isTrigger = false;
	}

	// Use this for initialization
	void Start ()
	{
		//ステージ編集中なら
		if (Application.loadedLevelName == "Create") {
			return;
		}

		//2Dか3Dか
		dimension_ = GameObject.Find ("StageController").GetComponent<StageController> ().dimension_;
		
		//名前をキーにする
		name = "Key";

		//ドア全てからこの鍵のステージ名のドアを見つける
		doors_ = GameObject.Find ("StageController").GetComponent<StageController> ().doors_;
		// The first door with a matching stageName_ wins; later duplicates are ignored.
		foreach(GameObject door in doors_){
			if(door.GetComponent<Door>().stageName_ == stageName_){
				//ドアを見つけた
				door_=door;
				break;
			}
		}
		//もしも見つからなかったら
		if(door_ == null){
			//消した方がいい
			Destroy(this.gameObject);
			// Destroy waits for the end of the frame; Update, which needs the door, stops now.
			enabled = false;
			return;
		}
		//ドアはまだ開けない
		door_.GetComponent<Door>().canOpen_=false;
		//ドアのビジィブル用ボール
		doorProtect_ = Instantiate (doorProtectPrefab_, door_.transform.position, doorProtectPrefab_.transform.rotation) as GameObject;
		//やる前に必要な物
		StartCoroutine (StartTriggerState());
	}
	
	// Update is called once per frame
	void Update ()
	{
		//ステージ編集中なら
		if (Application.loadedLevelName == "Create") {
			return;
		}

		//Z軸を固定
		if (dimension_ == "2d") {
			transform.position=new Vector3(transform.position.x,transform.position.y,0);
		}

		//ドアのカギを開ける条件が揃っていない
		door_.GetComponent<Door> ().canOpen_ = false;

		//カギが落ちたら消す&ドアが開けられるようにする
		if (transform.position.y < GameController.fallLine) {
			GotThisKey();
		}

		//敵から現れた時用処理
		//もしも敵から来ていないなら
		if (enemy_ == null) {
			//見れるようにする
			GetComponent<MeshRenderer>().enabled=true;
			// This runs every frame while no enemy holds the key. Once a holding enemy is
			// destroyed, Unity's == treats enemy_ as null, so the key reappears where the enemy
			// last was and falls.
			GetComponent<BoxCollider>().enabled=true;
			GetComponent<Rigidbody> ().useGravity = true;
		} else {
			//カギが敵の位置にいる
			transform.position=enemy_.transform.position;
			GetComponent<Rigidbody>().useGravity=false;
		}
	}

	//衝突した時
	void OnCollisionEnter (Collision collision)
	{
		//ステージ編集中なら
		if (Application.loadedLevelName == "Create") {
			return;
		}
		
		//カギが敵から現れていたら
		if (enemy_ != null){
			// A key being carried cannot be picked up by the player.
			return;
		}

		//プレイヤーだったら
		if (collision.gameObject.name == "Player") {
			GotThisKey();
		}
	}

	//カギがトリガーになっていて衝突した時
	void OnTriggerEnter (Collider other)
	{
		//ステージ編集中なら
		if (Application.loadedLevelName == "Create") {
			return;
		}

		//敵なら
		if (other.gameObject.name.Contains("big_orcle")) {
			// The enemy's GetTheKey is handed this key; the key itself does not change state here.
			other.gameObject.GetComponent<BaseEnemy>().GetTheKey(this.gameObject);
		}
	}

	//カギを手に入れた時
	void GotThisKey(){
		//鍵を手に入れたら見れるようにしてドアをあけられるように設定
		door_.GetComponent<Door> ().canOpen_=true;
		//ドアのビジィブル用ボールを消す
		Destroy(doorProtect_);
		//カギを消す
		Destroy (this.gameObject);
	}

	//敵から現れる場合	ロード時はUpdateで動いているので処理が違う
	public void GotThisKeyByEnemy(GameObject enemy) {
		// Rendering and collision are turned off here; Update then keeps the key at the enemy's
		// position.
		enemy_ = enemy;
		GetComponent<MeshRenderer>().enabled=false;
		GetComponent<BoxCollider>().enabled=false;
	}
}
