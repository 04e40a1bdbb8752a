/*
 * A weapon pickup: when the player touches it, their spin weapon becomes
 * spinPrefabs_[weaponNumber_], and the item hangs on the player's right forearm as a visible prop.
 */
using UnityEngine;

public class SpinItem : MonoBehaviour {

    [SerializeField] int weaponNumber_;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnCollisionEnter(Collision collision) {
        //createModeだったらなにもしない
        if (Application.loadedLevelName == "Create") { return; }

        if (collision.gameObject.name == "Player") {
            collision.gameObject.GetComponent<PlayerController>().havingWeaponPrefab_ = collision.gameObject.GetComponent<PlayerController>().spinPrefabs_[weaponNumber_];
            this.transform.FindChild("平面").gameObject.SetActive(false);
            // Reparents into the player's rig by a fixed bone path; the local offset and rotation
            // below place it in the hand, and disabling the collider stops further pickups.
            this.transform.parent = collision.transform.FindChild("athleticscreator_player3").FindChild("hips").FindChild("spine").FindChild("chest").FindChild("clavicle.R").FindChild("upper_arm.R").FindChild("forearm.R").FindChild("平面.001");
            transform.position = (this.transform.parent).transform.position;
            this.transform.localPosition = new Vector3(10, 67, -22);
            this.transform.localEulerAngles = new Vector3(73, 232, 208);
            GetComponent<BoxCollider>().enabled = false;
            
        }
    }


}
