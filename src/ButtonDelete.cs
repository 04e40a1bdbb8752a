/*
 * Toggles a delete or rotate editing mode, chosen by usage_, and copies the state into
 * CreateManager's isDeleteMode_ or isRotateMode_. Turning one button on first clicks its partner
 * otherThisButton_ off, so the two modes do not stay on together. The image is bright when on and
 * dark when off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonDelete : MonoBehaviour {

	[SerializeField]
	GameObject createManager_;

	[SerializeField]
	string usage_ = string.Empty;

	[SerializeField]
	GameObject otherThisButton_;

	public bool isModeOn_;

	//クリックされた時呼ばれる
	public void Click () {

		if(!isModeOn_){//今押されていないなら
			if(otherThisButton_.GetComponent<ButtonDelete>().isModeOn_)
				otherThisButton_.GetComponent<ButtonDelete>().Click();
		}

		//モードをオフにする
		if(isModeOn_)	
		{
			isModeOn_ = false;
			//ボタンの色を元に戻す
			if(usage_ == "delete")
				this.GetComponent<Image>().color = new Color (1f/10f , 0f, 0f);
			if(usage_ == "rotate")
				this.GetComponent<Image>().color = new Color (0f,0f,1f/10f);
		}
		else//モードをオンにする
		{
			isModeOn_ = true;
			//ボタンの色を変える
			if(usage_ == "delete")
				this.GetComponent<Image>().color = Color.red;
			if(usage_ == "rotate")
				this.GetComponent<Image>().color = Color.blue;
		}

		if(usage_ == "delete")
			createManager_.GetComponent<CreateManager>().isDeleteMode_ = isModeOn_;
		if(usage_ == "rotate")
			createManager_.GetComponent<CreateManager>().isRotateMode_ = isModeOn_;
	}

}
