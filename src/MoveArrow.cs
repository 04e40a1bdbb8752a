/*
 * An on-screen control whose usage_ string decides which PlayerController input it drives. UI
 * events call StartPush and StopPush; while pushed, Update writes the input every frame. Vertical
 * input ramps by 0.2 per frame within [-1, 1], horizontal input jumps to ±1, and the o/p keys set
 * flags. The player is found by name in Update, one frame after start. In 2D the o/p buttons
 * destroy themselves.
 */
using UnityEngine;

public class MoveArrow : MonoBehaviour
{
	//何を押すものか
	[SerializeField]
	string usage_;
	
	//押してるかどうか
	bool push_;

	//プレイヤー
	GameObject player_;

	//いるかプレイヤー探す
	void Update ()
	{
		// The frame that finds the player returns early, so input starts on the next frame.
		if (player_ == null) {
			player_ = GameObject.Find ("Player");
			return;
		}
		//もしも2Dならo,pと各シフト無効
		if (player_.GetComponent<PlayerController> ().dimension_ == "2d") {
			// The o/p key buttons are removed in a 2D stage.
			if (usage_ == "o" || usage_ == "p" || usage_ == "oShift" || usage_ == "pShift") {
				Destroy (this.gameObject);
				return;
			}
		}

		//もしもプッシュなら
		if (push_) {

			//上方向
			if (usage_ == "up") {
				// Starting at 0, up reaches the cap of 1 after 5 frames held: 0.2, 0.4, 0.6, 0.8,
				// 1.0.
				player_.GetComponent<PlayerController>().changeVertical_+=0.2f;
				if(player_.GetComponent<PlayerController>().changeVertical_ > 1){
					player_.GetComponent<PlayerController>().changeVertical_=1;
				}
			//下方向
			}else if (usage_ == "down") {
				player_.GetComponent<PlayerController>().changeVertical_-=0.2f;
				if(player_.GetComponent<PlayerController>().changeVertical_ < -1){
					player_.GetComponent<PlayerController>().changeVertical_=-1;
				}
			//右方向
			}else if (usage_ == "right") {
				// Horizontal input has no ramp; it is set to full straight away.
				player_.GetComponent<PlayerController> ().changeHorizontal_ = 1;
			//左方向
			} else if (usage_ == "left") {
				player_.GetComponent<PlayerController> ().changeHorizontal_ = -1;
			}
			//キー
			else if (usage_ == "p") {
				// Key flags stay true until StopPush clears them.
				player_.GetComponent<PlayerController>().pKey_ = true;
			}else if (usage_ == "o") {
				player_.GetComponent<PlayerController>().oKey_ = true;
			}else if (usage_ == "pShift") {
				player_.GetComponent<PlayerController>().pShiftKey_ = true;
			}else if (usage_ == "oShift") {
				player_.GetComponent<PlayerController>().oShiftKey_ = true;
			}
			//ダブルアロー
			else if (usage_ == "up_right") {
				// Each diagonal applies its vertical ramp and its horizontal value together, the
				// same as the single arrows.
				player_.GetComponent<PlayerController>().changeVertical_+=0.2f;
				if(player_.GetComponent<PlayerController>().changeVertical_ > 1){
					player_.GetComponent<PlayerController>().changeVertical_=1;
				}
				player_.GetComponent<PlayerController> ().changeHorizontal_ = 1;
			}else if (usage_ == "down_right") {
				player_.GetComponent<PlayerController>().changeVertical_-=0.2f;
				if(player_.GetComponent<PlayerController>().changeVertical_ < -1){
					player_.GetComponent<PlayerController>().changeVertical_=-1;
				}
				player_.GetComponent<PlayerController> ().changeHorizontal_ = 1;
			}else if (usage_ == "down_left") {
				player_.GetComponent<PlayerController>().changeVertical_-=0.2f;
				if(player_.GetComponent<PlayerController>().changeVertical_ < -1){
					player_.GetComponent<PlayerController>().changeVertical_=-1;
				}
				player_.GetComponent<PlayerController> ().changeHorizontal_ = -1;
			}else if (usage_ == "up_left") {
				player_.GetComponent<PlayerController>().changeVertical_+=0.2f;
				if(player_.GetComponent<PlayerController>().changeVertical_ > 1){
					player_.GetComponent<PlayerController>().changeVertical_=1;
				}
				player_.GetComponent<PlayerController> ().changeHorizontal_ = -1;
			}
		}
	}

	//プッシュする時
	public void StartPush(){
		push_ = true;
	}
	
	//プッシュの終わりを知らせる
	public void StopPush(){
		
		// An axis is zeroed only if it still points this button's way by more than 0.1. Example:
		// releasing "up" while changeVertical_ is -0.4 from "down" leaves it as it is.
		if (usage_ == "up") {
			if(player_.GetComponent<PlayerController>().changeVertical_ > 0.1f){
				player_.GetComponent<PlayerController>().changeVertical_=0;
			}
		}else if (usage_ == "down") {
			if(player_.GetComponent<PlayerController>().changeVertical_ < -0.1f){
				player_.GetComponent<PlayerController>().changeVertical_=0;
			}
		}else if (usage_ == "right") {
			if(player_.GetComponent<PlayerController>().changeHorizontal_ > 0.1f){
				player_.GetComponent<PlayerController>().changeHorizontal_=0;
			}
		} else if (usage_ == "left") {
			if(player_.GetComponent<PlayerController>().changeHorizontal_ < -0.1f){
				player_.GetComponent<PlayerController>().changeHorizontal_=0;
			}
		} else if (usage_ == "p") {
			player_.GetComponent<PlayerController>().pKey_ = false;
		}else if (usage_ == "o") {
			player_.GetComponent<PlayerController>().oKey_ = false;
		}else if (usage_ == "pShift") {
			player_.GetComponent<PlayerController>().pShiftKey_ = false;
		}else if (usage_ == "oShift") {
			player_.GetComponent<PlayerController>().oShiftKey_ = false;
		}else if (usage_ == "up_right") {
			// Diagonals release each axis with the same direction check as the single arrows.
			if(player_.GetComponent<PlayerController>().changeVertical_ > 0.1f){
				player_.GetComponent<PlayerController>().changeVertical_=0;
			}
			if(player_.GetComponent<PlayerController>().changeHorizontal_ > 0.1f){
				player_.GetComponent<PlayerController>().changeHorizontal_=0;
			}
		}else if (usage_ == "down_right") {
			if(player_.GetComponent<PlayerController>().changeVertical_ < -0.1f){
				player_.GetComponent<PlayerController>().changeVertical_=0;
			}
			if(player_.GetComponent<PlayerController>().changeHorizontal_ > 0.1f){
				player_.GetComponent<PlayerController>().changeHorizontal_=0;
			}
		}else if (usage_ == "down_left") {
			if(player_.GetComponent<PlayerController>().changeVertical_ < -0.1f){
				player_.GetComponent<PlayerController>().changeVertical_=0;
			}
			if(player_.GetComponent<PlayerController>().changeHorizontal_ < -0.1f){
				player_.GetComponent<PlayerController>().changeHorizontal_=0;
			}
		}else if (usage_ == "up_left") {
			if(player_.GetComponent<PlayerController>().changeVertical_ > 0.1f){
				player_.GetComponent<PlayerController>().changeVertical_=0;
			}
			if(player_.GetComponent<PlayerController>().changeHorizontal_ < -0.1f){
				player_.GetComponent<PlayerController>().changeHorizontal_=0;
			}
		}
		
		// Cleared after the axes are released, so Update stops writing input from the next frame.
		push_ = false;		
	}
}
