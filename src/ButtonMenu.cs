/*
 * Sets CreateManager's state_ to "menu" from outside the menu bar, and to "create" from inside it.
 */
using UnityEngine;

public class ButtonMenu : MonoBehaviour {

	[SerializeField]
	GameObject createManager_;

	[SerializeField]
	bool isInMenuBar_;

	//クリックされた時呼ばれる
	public void Click () {
		//メニューに遷移
		if(!isInMenuBar_)
			createManager_.GetComponent<CreateManager>().state_ = "menu";
		else//作成選択画面に遷移
			createManager_.GetComponent<CreateManager>().state_ = "create";
	}

}
