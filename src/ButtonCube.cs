/*
 * A level-editor button that places one kind of object, named by name_, into the scene. On Start
 * it destroys itself when the GameController says this object and material pair cannot be created.
 * On Click it switches on name_ to a builder. Most builders read the selected object beforeObj_
 * from the CreateManager on createManager_ and return early when there is none. They instantiate
 * the prefab at a fixed index of prefabs_ at that object's position, using the prefab's own
 * rotation. They then read the current scale_ and record the placement with AddJson, always
 * passing rotation 0. The sky button skips the selection entirely.
 */
using UnityEngine;

/// <summary>
/// Every builder fetches CreateManager through GetComponent on each access instead of caching it,
/// so the selection, prefab list and scale are read fresh at click time.
/// </summary>
public class ButtonCube : MonoBehaviour {

	/// <summary>
	/// Scene object that must carry a CreateManager component; every builder except ChangeSky
	/// depends on it for the selection, prefabs, scale and the JSON record.
	/// </summary>
	[SerializeField]
	GameObject createManager_;

	/// <summary>
	/// The object kind, compared case-sensitively in Click and also sent to CanCreateThisObject in
	/// Start. A value with no matching case makes Click do nothing.
	/// </summary>
	[SerializeField]
	private string name_;

	/// <summary>
	/// Variant passed to AddJson and, depending on kind, to Cube.SetProperties, Heart.nature_ or
	/// the sky change. MakeLift overwrites it at run time, so later clicks on a lift button carry
	/// that text instead of the inspector value.
	/// </summary>
	[SerializeField]
	private string materialName_;

	//作成できないオブジェクトのボタンは消す
	void Start () {
		// Needs a scene object named GameController with a GameController component. Destroy takes
		// effect at the end of the frame, so the button is removed before any click can reach it.
		if(!GameObject.Find("GameController").GetComponent<GameController>().CanCreateThisObject(name_,materialName_))
			Destroy(gameObject);
	}

	//クリックされた時呼ばれる
	public void Click () {
		// Cases must equal name_ exactly. Most builders pass the same literal to AddJson as the
		// record type, so a case string and its builder's record string are kept identical.
		switch(name_){
			case "cube":
				MakeCube();
				break;
			case "orcle":
				MakeOrcle();
				break;
			case "player":
				MakePlayer();
				break;
			case"door":
				MakeDoor();
				break;
			case "slope":
				MakeSlope();
				break;
			case "lift":
				MakeLift();
				break;
			case "liftDestination":
				AddLiftDestination();
				break;
			case"oiseau":
				MakeOiseau();
				break;
			case "sky":
				ChangeSky();
				break;
			case "wizad":
				MakeWizad();
				break;
			case "big_orcle":
				MakeBigOrcle();
				break;
			case "key":
				MakeKey();
				break;
			case "heart":
				MakeHeart();
				break;
			case "crag":
				MakeCrag();
				break;
			case "crag_dummy":
				MakeCragDummy();
				break;
			case "spin_sword":
				MakeSpinSword();
				break;
			case "dasher":
				MakeDasher();
				break;
			case "sandstorm":
				MakeSandstorm();
				break;
			case "guardian":
				MakeGuardian();
				break;
			case "torch":
				MakeTorch();
				break;
			case "ball":
				MakeBall();
				break;
			case "cloud":
				MakeCloud();
				break;
		}
	}

	/// <summary>
	/// Cube and slope are the only kinds that configure a Cube component. SetProperties stores the
	/// material, position and scale, and InstanciateStart must follow it so the component applies
	/// those values. Both calls come before AddJson, so the object is already set up when it is
	/// recorded.
	/// </summary>
	void MakeCube(){
		//選択されているオブジェクト
		var beforeObj = createManager_.GetComponent<CreateManager>().beforeObj_;

		//選択されているオブジェクトがない場合は作成しない
		if(beforeObj == null)	return;

		//生成するオブジェクト
		var prefab = createManager_.GetComponent<CreateManager>().prefabs_[0];
		//オブジェクト生成
		var obj = Instantiate(prefab,beforeObj.transform.position,prefab.transform.rotation) as GameObject;

		//選択しているスケールを取ってくる
		Vector3 scale = createManager_.GetComponent<CreateManager>().scale_;
		//キューブクラスの値を変更
		obj.GetComponent<Cube>().SetProperties(materialName_,beforeObj.transform.position,scale);
		//スタートを呼んで値を更新
		obj.GetComponent<Cube>().InstanciateStart();

		//jsonに入れる
		createManager_.GetComponent<CreateManager>().AddJson("cube",materialName_,beforeObj.transform.position,scale,0,obj);
	}

	//オブジェクト作成
	void MakeOrcle(){
		// Unity's overloaded == also treats a destroyed selection as null, so a deleted selection
		// blocks creation here too.
		var beforeObj = createManager_.GetComponent<CreateManager>().beforeObj_;
		if(beforeObj == null)	return;

		//生成するオブジェクト
		var prefab = createManager_.GetComponent<CreateManager>().prefabs_[1];
		//オブジェクト生成
		var obj = Instantiate(prefab,beforeObj.transform.position,prefab.transform.rotation) as GameObject;

		//スケールを取ってくる
		Vector3 scale = createManager_.GetComponent<CreateManager>().scale_;

		//jsonに格納
		createManager_.GetComponent<CreateManager>().AddJson("orcle",materialName_,beforeObj.transform.position,scale,0,obj);

		//生成したオブジェクトのリジッドボディーをいじる
		obj.GetComponent<Rigidbody>().useGravity = false;
		// Turning off gravity and freezing rotation on all three axes keeps the placed object at
		// the chosen position without falling or tipping. The prefab must have a Rigidbody,
		// otherwise GetComponent returns null and this line throws after the record has already
		// been added.
		obj.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

	}

	//オブジェクト作成
	void MakePlayer(){
		var beforeObj = createManager_.GetComponent<CreateManager>().beforeObj_;
		if(beforeObj == null)	return;

		// Each builder uses a fixed index into prefabs_: 0 for cube up to 19 for cloud. The array
		// order in CreateManager must match these indices, and an array shorter than an index
		// throws when that button is clicked.
		var prefab = createManager_.GetComponent<CreateManager>().prefabs_[2];
		var obj = Instantiate(prefab,beforeObj.transform.position,prefab.transform.rotation) as GameObject;

		//選択しているスケールを取ってくる
		Vector3 scale = createManager_.GetComponent<CreateManager>().scale_;

		//jsonにデータを格納
		createManager_.GetComponent<CreateManager>().AddJson("player",materialName_,beforeObj.transform.position,scale,0,obj);

		obj.GetComponent<Rigidbody>().useGravity = false;
		obj.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

	}


	//オブジェクト作成
	void MakeDoor(){
		var beforeObj = createManager_.GetComponent<CreateManager>().beforeObj_;
		if(beforeObj == null) return;

		// Door gets no physics changes. The selected scale is only recorded and is not applied to
		// the instance.
		var prefab = createManager_.GetComponent<CreateManager>().prefabs_[3];
		var obj = Instantiate(prefab,beforeObj.transform.position,prefab.transform.rotation) as GameObject;
		Vector3 scale = createManager_.GetComponent<CreateManager>().scale_;
		createManager_.GetComponent<CreateManager>().AddJson("door",materialName_,beforeObj.transform.position,scale,0,obj);
	}

	void MakeSlope(){
		var beforeObj = createManager_.GetComponent<CreateManager>().beforeObj_;
		if(beforeObj == null) return;
		// The slope prefab at index 4 must carry a Cube component, since it is configured the same
		// way as cube.
		var prefab = createManager_.GetComponent<CreateManager>().prefabs_[4];
		var obj = Instantiate(prefab,beforeObj.transform.position,prefab.transform.rotation) as GameObject;
		Vector3 scale = createManager_.GetComponent<CreateManager>().scale_;

		obj.GetComponent<Cube>().SetProperties(materialName_,beforeObj.transform.position,scale);
		obj.GetComponent<Cube>().InstanciateStart();

		createManager_.GetComponent<CreateManager>().AddJson("slope",materialName_,beforeObj.transform.position,scale,0,obj);
	}

	void MakeLift(){
		var beforeObj = createManager_.GetComponent<CreateManager>().beforeObj_;
		if(beforeObj == null) return;
		var prefab = createManager_.GetComponent<CreateManager>().prefabs_[5];
		var obj = Instantiate(prefab,beforeObj.transform.position,prefab.transform.rotation) as GameObject;
		Vector3 scale = createManager_.GetComponent<CreateManager>().scale_;

		// Only x and z are multiplied by the selected scale; height keeps the prefab's value.
		// Example: prefab localScale (1, 0.2, 1) with scale_ (3, 5, 2) gives (3, 0.2, 2).
		obj.transform.localScale = new Vector3(obj.transform.localScale.x * scale.x,obj.transform.localScale.y,obj.transform.localScale.z * scale.z);
		// The lift record stores its start position as text in the material slot. A selection at
		// (2, 0, -1) produces "2,0,-1". The field keeps this value after the call returns.
		materialName_ = ""+beforeObj.transform.position.x + "," + beforeObj.transform.position.y + "," + beforeObj.transform.position.z;
		// The lift's own placement point is registered as its first destination before any
		// AddLiftDestination clicks.
		obj.GetComponent<Lift>().AddTransparentDestination(beforeObj.transform.position);

		createManager_.GetComponent<CreateManager>().AddJson("lift",materialName_,beforeObj.transform.position,scale,0,obj);
	}

	//リフトの到着地点を追加する
	void AddLiftDestination(){
		var beforeObj = createManager_.GetComponent<CreateManager>().beforeObj_;
		if(beforeObj == null) return;

		// No object is instantiated by this button; only the selected position is handed to
		// CreateManager.
		createManager_.GetComponent<CreateManager>().AddLiftDestination(beforeObj.transform.position);
	}

	/// <summary>
	/// Oiseau, like orcle, player, wizad, big_orcle, crag, crag_dummy, dasher, guardian and ball,
	/// is recorded first and then has its Rigidbody set to hover with rotation frozen.
	/// </summary>
	void MakeOiseau(){
		var beforeObj = createManager_.GetComponent<CreateManager>().beforeObj_;
		if(beforeObj == null) return;
		var prefab = createManager_.GetComponent<CreateManager>().prefabs_[6];
		var obj = Instantiate(prefab,beforeObj.transform.position,prefab.transform.rotation) as GameObject;
		Vector3 scale = createManager_.GetComponent<CreateManager>().scale_;
		createManager_.GetComponent<CreateManager>().AddJson("oiseau",materialName_,beforeObj.transform.position,scale,0,obj);
		obj.GetComponent<Rigidbody>().useGravity = false;
		obj.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
	}

	void ChangeSky(){
		// The sky changes immediately through the GameController. It needs no selection, so this
		// builder runs even when beforeObj_ is null.
		GameObject.Find("GameController").GetComponent<GameController>().ChangeSky(materialName_);
		// A sky entry has no placement, so it is recorded with zero position and scale and no
		// scene object.
		createManager_.GetComponent<CreateManager>().AddJson("sky",materialName_,new Vector3(0f,0f,0f),new Vector3(0f,0f,0f),0,null);
	}

	void MakeWizad(){
		var beforeObj = createManager_.GetComponent<CreateManager>().beforeObj_;
		if(beforeObj == null) return;
		var prefab = createManager_.GetComponent<CreateManager>().prefabs_[7];
		var obj = Instantiate(prefab,beforeObj.transform.position,prefab.transform.rotation) as GameObject;
		Vector3 scale = createManager_.GetComponent<CreateManager>().scale_;
		createManager_.GetComponent<CreateManager>().AddJson("wizad",materialName_,beforeObj.transform.position,scale,0,obj);
		obj.GetComponent<Rigidbody>().useGravity = false;
		obj.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
	}

	void MakeBigOrcle(){
		var beforeObj = createManager_.GetComponent<CreateManager>().beforeObj_;
		if(beforeObj == null) return;
		var prefab = createManager_.GetComponent<CreateManager>().prefabs_[8];
		var obj = Instantiate(prefab,beforeObj.transform.position,prefab.transform.rotation) as GameObject;
		Vector3 scale = createManager_.GetComponent<CreateManager>().scale_;
		createManager_.GetComponent<CreateManager>().AddJson("big_orcle",materialName_,beforeObj.transform.position,scale,0,obj);
		obj.GetComponent<Rigidbody>().useGravity = false;
		obj.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
	}

	void MakeKey(){
		var beforeObj = createManager_.GetComponent<CreateManager>().beforeObj_;
		if(beforeObj == null) return;
		var prefab = createManager_.GetComponent<CreateManager>().prefabs_[9];
		var obj = Instantiate(prefab,beforeObj.transform.position,prefab.transform.rotation) as GameObject;
		Vector3 scale = createManager_.GetComponent<CreateManager>().scale_;
		createManager_.GetComponent<CreateManager>().AddJson("key",materialName_,beforeObj.transform.position,scale,0,obj);
		obj.GetComponent<Rigidbody>().useGravity = false;
		obj.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
	}

	void MakeHeart(){
		var beforeObj = createManager_.GetComponent<CreateManager>().beforeObj_;
		if(beforeObj == null) return;
		var prefab = createManager_.GetComponent<CreateManager>().prefabs_[10];
		var obj = Instantiate(prefab,beforeObj.transform.position,prefab.transform.rotation) as GameObject;
		Vector3 scale = createManager_.GetComponent<CreateManager>().scale_;
		createManager_.GetComponent<CreateManager>().AddJson("heart",materialName_,beforeObj.transform.position,scale,0,obj);
		// The material name doubles as the heart's nature, set after the record is added.
		obj.GetComponent<Heart>().nature_ = materialName_;
	}

	void MakeCrag(){
		var beforeObj = createManager_.GetComponent<CreateManager>().beforeObj_;
		if(beforeObj == null) return;
		var prefab = createManager_.GetComponent<CreateManager>().prefabs_[11];
		var obj = Instantiate(prefab,beforeObj.transform.position,prefab.transform.rotation) as GameObject;
		Vector3 scale = createManager_.GetComponent<CreateManager>().scale_;
		createManager_.GetComponent<CreateManager>().AddJson("crag",materialName_,beforeObj.transform.position,scale,0,obj);
		obj.GetComponent<Rigidbody>().useGravity = false;
		obj.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;	
	}

	void MakeCragDummy(){
		var beforeObj = createManager_.GetComponent<CreateManager>().beforeObj_;
		if(beforeObj == null) return;
		var prefab = createManager_.GetComponent<CreateManager>().prefabs_[12];
		var obj = Instantiate(prefab,beforeObj.transform.position,prefab.transform.rotation) as GameObject;
		Vector3 scale = createManager_.GetComponent<CreateManager>().scale_;
		createManager_.GetComponent<CreateManager>().AddJson("crag_dummy",materialName_,beforeObj.transform.position,scale,0,obj);
		obj.GetComponent<Rigidbody>().useGravity = false;
		obj.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;	
	}

	/// <summary>
	/// Spin sword, sandstorm and torch keep their prefab physics. The selected scale is recorded
	/// but not applied to the instance.
	/// </summary>
	void MakeSpinSword(){
		var beforeObj = createManager_.GetComponent<CreateManager>().beforeObj_;
		if(beforeObj == null) return;
		var prefab = createManager_.GetComponent<CreateManager>().prefabs_[13];
		var obj = Instantiate(prefab,beforeObj.transform.position,prefab.transform.rotation) as GameObject;
		Vector3 scale = createManager_.GetComponent<CreateManager>().scale_;
		createManager_.GetComponent<CreateManager>().AddJson("spin_sword",materialName_,beforeObj.transform.position,scale,0,obj);
	}

	void MakeDasher(){
		var beforeObj = createManager_.GetComponent<CreateManager>().beforeObj_;
		if(beforeObj == null) return;
		var prefab = createManager_.GetComponent<CreateManager>().prefabs_[14];
		var obj = Instantiate(prefab,beforeObj.transform.position,prefab.transform.rotation) as GameObject;
		Vector3 scale = createManager_.GetComponent<CreateManager>().scale_;
		createManager_.GetComponent<CreateManager>().AddJson("dasher",materialName_,beforeObj.transform.position,scale,0,obj);
		obj.GetComponent<Rigidbody>().useGravity = false;
		obj.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;	
	}

	void MakeSandstorm(){
		var beforeObj = createManager_.GetComponent<CreateManager>().beforeObj_;
		if(beforeObj == null) return;
		var prefab = createManager_.GetComponent<CreateManager>().prefabs_[15];
		var obj = Instantiate(prefab,beforeObj.transform.position,prefab.transform.rotation) as GameObject;
		Vector3 scale = createManager_.GetComponent<CreateManager>().scale_;
		createManager_.GetComponent<CreateManager>().AddJson("sandstorm",materialName_,beforeObj.transform.position,scale,0,obj);
	}

	void MakeGuardian(){
		var beforeObj = createManager_.GetComponent<CreateManager>().beforeObj_;
		if(beforeObj == null) return;
		var prefab = createManager_.GetComponent<CreateManager>().prefabs_[16];
		var obj = Instantiate(prefab,beforeObj.transform.position,prefab.transform.rotation) as GameObject;
		Vector3 scale = createManager_.GetComponent<CreateManager>().scale_;
		createManager_.GetComponent<CreateManager>().AddJson("guardian",materialName_,beforeObj.transform.position,scale,0,obj);
		obj.GetComponent<Rigidbody>().useGravity = false;
		obj.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;	
	}

	void MakeTorch(){
		var beforeObj = createManager_.GetComponent<CreateManager>().beforeObj_;
		if(beforeObj == null) return;
		var prefab = createManager_.GetComponent<CreateManager>().prefabs_[17];
		var obj = Instantiate(prefab,beforeObj.transform.position,prefab.transform.rotation) as GameObject;
		Vector3 scale = createManager_.GetComponent<CreateManager>().scale_;
		createManager_.GetComponent<CreateManager>().AddJson("torch",materialName_,beforeObj.transform.position,scale,0,obj);
	}

	void MakeBall(){
		var beforeObj = createManager_.GetComponent<CreateManager>().beforeObj_;
		if(beforeObj == null) return;
		var prefab = createManager_.GetComponent<CreateManager>().prefabs_[18];
		var obj = Instantiate(prefab,beforeObj.transform.position,prefab.transform.rotation) as GameObject;
		Vector3 scale = createManager_.GetComponent<CreateManager>().scale_;
		createManager_.GetComponent<CreateManager>().AddJson("ball",materialName_,beforeObj.transform.position,scale,0,obj);
		obj.GetComponent<Rigidbody>().useGravity = false;
		obj.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;	
	}

	void MakeCloud(){
		var beforeObj = createManager_.GetComponent<CreateManager>().beforeObj_;
		if(beforeObj == null) return;
		var prefab = createManager_.GetComponent<CreateManager>().prefabs_[19];
		var obj = Instantiate(prefab,beforeObj.transform.position,prefab.transform.rotation) as GameObject;
		Vector3 scale = createManager_.GetComponent<CreateManager>().scale_;
		// Unlike the lift, the cloud is scaled on all three axes. For example, prefab (2, 1, 2)
		// with scale_ (1, 3, 1) becomes (2, 3, 2).
		obj.transform.localScale = new Vector3(obj.transform.localScale.x * scale.x,obj.transform.localScale.y * scale.y,obj.transform.localScale.z * scale.z);
		// The recorded scale is the selection value, not the resulting localScale.
		createManager_.GetComponent<CreateManager>().AddJson("cloud",materialName_,beforeObj.transform.position,scale,0,obj);
	}
}
