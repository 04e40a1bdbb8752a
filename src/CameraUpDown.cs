/*
 * Moves the main camera one unit up or down per click, according to isUp_.
 */
using UnityEngine;

public class CameraUpDown : MonoBehaviour {

	[SerializeField]
	bool isUp_;

	//クリックされた時呼ばれる
	public void Click () {
		if(isUp_)
			Camera.main.transform.position += new Vector3(0f,1f);
		else
			Camera.main.transform.position -= new Vector3(0f,1f);
	}

}
