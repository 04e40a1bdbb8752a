/*
 * Runs the camera in one of two roles, chosen by isCameraOrigin_. In 3D, the pivot follows the
 * player and turns 10 degrees per frame on keys or PlayerController flags, while the camera
 * parents itself to the object named "CameraOrigin" and looks at the player. In 2D the pivot
 * removes itself and the camera tracks the player's x and y. The player is looked up by name,
 * retried each frame until found.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	[SerializeField]
	private bool isCameraOrigin_;
	private bool isFirstTime_ = true;
	private float theta2_ = 0;
	private Transform player_;
	private int yawSign_ = 1;

	void Start()
	{
        if (Application.loadedLevelName == "Create")
        {
            return;
        }
		if (GameObject.Find("Player") != null)
		{
			player_ = GameObject.Find("Player").transform;
		}
		// The invert option flips only the sign of yaw changes; pitch changes are unaffected.
		if (GameObject.Find("GameController").GetComponent<GameController>().options_[ConstantValues.Options.InvertCameraRotation])
		{
			yawSign_ = -1;
		}
	}

	void Update()
	{
        if (Application.loadedLevelName == "Create")
        {
            return;
        }
		if (player_ == null)
		{
			if (GameObject.Find("Player") != null)
			{
				player_ = GameObject.Find("Player").transform;
			}
			return;
		}
		if (player_.GetComponent<PlayerController>().dimension_ == "3d")
		{
			// On the first 3D frame the camera hangs 10 units behind the pivot on z; after that,
			// turning the pivot swings the camera around the player.
			if (!isCameraOrigin_ && transform.parent == null)
			{
				transform.parent = GameObject.Find("CameraOrigin").transform;
				transform.position = transform.parent.transform.position + new Vector3(0, 0, -10);
				transform.LookAt(player_);
			}
			else if (!isCameraOrigin_)
			{
				transform.LookAt(player_);
			}
			else
			{
				if (isFirstTime_)
				{
					transform.eulerAngles = new Vector3(20, 0, 0);
					isFirstTime_ = false;
				}
				transform.position = player_.position;
				// The O key shares a branch with the pKey_ flag, and P with oKey_. With Shift held
				// they change pitch instead of yaw.
				if (Input.GetKey(KeyCode.O) || player_.GetComponent<PlayerController>().pKey_)
				{
					if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
					{
						transform.eulerAngles -= new Vector3(10, 0, 0);
					}
					else
					{
						transform.eulerAngles -= new Vector3(0, 10, 0) * yawSign_;
					}
				}
				if (Input.GetKey(KeyCode.P) || player_.GetComponent<PlayerController>().oKey_)
				{
					if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
					{
						transform.eulerAngles += new Vector3(10, 0, 0);
					}
					else
					{
						transform.eulerAngles += new Vector3(0, 10, 0) * yawSign_;
					}
				}
				if (player_.GetComponent<PlayerController>().oShiftKey_)
				{
					transform.eulerAngles += new Vector3(10, 0, 0);
				}
				if (player_.GetComponent<PlayerController>().pShiftKey_)
				{
					transform.eulerAngles -= new Vector3(10, 0, 0);
				}
				// eulerAngles.x reads back in 0 to 360, so these checks keep pitch within 0–80 or
				// 280–360. For example, 90 snaps to 80 and 270 snaps to 280, and anything from 100
				// to 260 is caught by the first check.
				if (transform.eulerAngles.x > 80)
				{
					if (transform.eulerAngles.x < 260)
					{
						transform.eulerAngles = new Vector3(80, transform.eulerAngles.y, 0);
					}
				}
				if (transform.eulerAngles.x < 280)
				{
					if (transform.eulerAngles.x > 100)
					{
						transform.eulerAngles = new Vector3(280, transform.eulerAngles.y, 0);
					}
				}
			}
		}
		else
		{
			// In 2D the orbit pivot is not needed; it lets go of a camera parented to it in 3D before
			// it goes. The camera keeps its own z depth while tracking the player's x and y.
			if (isCameraOrigin_)
			{
				transform.DetachChildren();
				Destroy(gameObject);
				return;
			}
			transform.position = new Vector3(player_.position.x, player_.position.y, transform.position.z);
		}
	}
}
