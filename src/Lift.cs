/*
 * Moves a platform back and forth through points parsed by SetUpOfDestinations. Objects touching
 * it, other than ones tagged "Ground", are parented under a new empty child so they ride along. In
 * the "Create" scene the lift does not move; a transparent marker is created at each point
 * instead. Update destroys holder children once their rider has been unparented in
 * OnCollisionExit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class Lift : MonoBehaviour
{

	[SerializeField]
	GameObject liftDestinationTransparencyInCreate_;

	/// <summary>
	/// Allocated only in Awake in the "Create" scene; the marker methods use it.
	/// </summary>
	List<GameObject> liftDestinationTransparenciesInCreate_;

	/// <summary>
	/// Index of the current target in destinations_; destinationStep_ is the step, +1 or -1.
	/// </summary>
	int destinationIndex_;

	//リフトの到着場所
	List<Vector3> destinations_ = new List<Vector3> ();

	//目的地を進む向き（1か-1）
	int destinationStep_ = 1;

	//子供を離してもすぐ反映するように
	List<GameObject> emptyObjects_ = new List<GameObject> ();

	//Startの前に呼ばれる
	void Awake ()
	{
		//ステージ編集なら
		if (Application.loadedLevelName == "Create") {
			//リストを使えるように
			liftDestinationTransparenciesInCreate_ = new List<GameObject> ();
		}
	}

	//目的地の設定
	public void SetUpOfDestinations(string destinationText){

		// The text is flat x,y,z triples, for example "0,1,2,3,4,5" gives (0,1,2) and (3,4,5). The
		// count is expected to be a multiple of 3.
		string[] coordinates=destinationText.Split(new Char[]{','});
		for(int i = 0;i < coordinates.Length;i += 3){
			Vector3 destination;
			// The text is read with the invariant culture, as CreateManager writes it, whatever the
			// machine's locale.
			destination.x = float.Parse(coordinates[i], CultureInfo.InvariantCulture);
			destination.y = float.Parse(coordinates[i + 1], CultureInfo.InvariantCulture);
			destination.z = float.Parse(coordinates[i + 2], CultureInfo.InvariantCulture);
					
			//初期化で目的地を代入
			destinations_.Add(destination);

			//ステージ編集中(マップの空白の枠を移動している実感がわくため)なら
			if (Application.loadedLevelName == "Create") {
				AddTransparentDestination(destination);
			}
		}
	}

	//空白の目的地を設定用に追加
	public void AddTransparentDestination(Vector3 position){
		liftDestinationTransparenciesInCreate_.Add (Instantiate (liftDestinationTransparencyInCreate_, position, liftDestinationTransparencyInCreate_.transform.rotation) as GameObject);
	}

	//空白の目的地を消す
	public void DeleteTransparentDestinations(){
		foreach (GameObject liftDestinationTransparency in liftDestinationTransparenciesInCreate_) {
			Destroy (liftDestinationTransparency);
		}
		liftDestinationTransparenciesInCreate_.Clear ();
	}

	void Update ()
	{
		//ステージ編集中なら
		if (Application.loadedLevelName == "Create") {
			return;
		}
		
		Vector3 diff;

		//目的地に向かって
		diff = destinations_ [destinationIndex_] - transform.position;
		// The speed is 0.05 * 40 = 2 units per second whatever the frame rate.
		transform.position += diff.normalized * 0.05f * Time.deltaTime * 40;
		
		//目的地についたら
		if (diff.sqrMagnitude < 0.01f) {
			//向かう先を一つ先に変換
			destinationIndex_ += destinationStep_;
			//もしも目的地が最後まで行ってしまったら
			if (destinationIndex_ == destinations_.Count) {
				//戻す
				destinationIndex_--;
				//反対方向に行く
				destinationStep_ *= -1;
			}
			//同様
			if (destinationIndex_ == -1) {
				destinationIndex_++;
				destinationStep_ *= -1;
			}
		}

		//空のゲームオブジェクで子供を一気に外す
		for (int i = 0; i < emptyObjects_.Count; i++) {
			//もしも子供がいなかったら 外した時は子供の数が0になっている
			if (emptyObjects_ [i].transform.childCount < 1) {
				//もう必要ないので、削除し、リストからも削除	リストを削除しないとリストの長さがエラーで止まる
				Destroy (emptyObjects_ [i]);
				emptyObjects_.Remove (emptyObjects_ [i]);
			}
		}
	}

	//衝突時
	void OnCollisionEnter (Collision collision)
	{
		//プレイヤー以外の地面衝突なら
		if ((collision.gameObject.tag != "Player") && collision.gameObject.tag == "Ground") {
			return;
		}
		// Each contact gets its own empty holder under the lift, so the rider keeps its own scale
		// and is moved with the lift.
		GameObject emptyObject = new GameObject ();
		emptyObject.transform.parent = gameObject.transform;
					
		collision.gameObject.transform.parent=emptyObject.transform;
		//setActiveしても反映されている時間が遅いので例えばプレイヤーはすぐに移動し続けてしまう
		//そのまま毎フレームのUpdateでemptyObjects_をif判定で見ていく
		emptyObjects_.Add (emptyObject);
	}

	//離れた時
	void OnCollisionExit (Collision collisionInfo)
	{
		//もしも床の場合
		if (collisionInfo.gameObject.tag == "Ground") {
			return;
		}
		//離す
		collisionInfo.gameObject.transform.parent = null;
	}
}
