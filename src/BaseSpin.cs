using UnityEngine;

/// <summary>
/// Weapon shown while the player spins; it removes itself once the player leaves the Spin state or
/// is destroyed.
/// </summary>
public class BaseSpin : MonoBehaviour {

    public GameObject player_;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (player_ == null || !player_.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Spin")) {
            Destroy(gameObject);
            return;
        }
        // Same 1.17 height offset used when PlayerController spawns it.
        transform.position = player_.transform.position + new Vector3(0, 1.17f, 0);

        transform.eulerAngles += new Vector3(0, 10, 0);
	}
}
