/*
 * Drives the player character each frame. Outside the Create scene it handles death and respawn,
 * turns stick input plus the public change fields into a camera-relative heading and forward
 * motion, and probes the ground to mark ridden enemies. It also runs the jump and spin states.
 * Other code can press buttons through jump_ and spin_, which are cleared once used. A spin sets a
 * trigger, then waits for the Spin state before spawning havingWeaponPrefab_, which BaseSpin keeps
 * attached until the spin ends.
 */
using UnityEngine;

using UnityEngine.Networking;

public class PlayerController : NetworkBehaviour {

    [SerializeField] float moveSpeed_;
    [SerializeField] float rotateSpeed_;
    [SerializeField] GameObject[] ragdolls_;
    [SerializeField] GameObject shadow_;
    Animator anim_;
    AnimatorStateInfo animCurrentBaseState_;

    public int hp_ = 3;
    public int hpMax_ = 3;

    float changeTheta_;
    float cameraTheta_;
    GameObject stageController_;
    public string dimension_;

    public float changeVertical_;
    public float changeHorizontal_;
    public bool jump_;
    public bool spin_;
    public bool pKey_;
    public bool oKey_;
    public bool pShiftKey_;
    public bool oShiftKey_;

    GameObject hpBar_;
    GameObject hpMaxBar_;

    int fallTime_;
    bool changeToSpin_;
    Vector3 colliderSize_;

    public GameObject[] spinPrefabs_;
    public GameObject havingWeaponPrefab_;

    [SerializeField] Material[] clothAndHairs_;

	// Use this for initialization
	void Start () {

        GameObject PlayerShadow = Instantiate(shadow_, transform.position, shadow_.transform.rotation) as GameObject;
        PlayerShadow.transform.parent = transform;

        anim_ = GetComponent<Animator>();
        //createModeだったらなにもしない
        if (Application.loadedLevelName == "Create") { return; }
        stageController_ = GameObject.Find("StageController");
        dimension_ = stageController_.GetComponent<StageController>().dimension_;
        cameraTheta_ = Camera.main.transform.localEulerAngles.y;
        hpBar_ = GameObject.Find("Canvas/HPBar");
        hpMaxBar_ = GameObject.Find("Canvas/HPBackBar");

        // Default spin weapon; SpinItem swaps in another entry of spinPrefabs_ on pickup.
        havingWeaponPrefab_ = spinPrefabs_[0];
	}
	
	// Update is called once per frame
	void Update () {
        //createModeだったらなにもしない
        if (Application.loadedLevelName == "Create") {
            // In the Create scene the character only idles, at a fifth of normal animation speed.
            anim_.SetFloat("Speed", 0);
            anim_.SetFloat("Direction", 0);
            GetComponent<Animator>().speed = 0.2f;
            return; 
        }

        if (dimension_ == "2d") {
            transform.position = new Vector3(transform.position.x, transform.position.y, 0);
        }

        DrawHP();

        // Reset every frame because the idle branch further down may have slowed it to 0.2.
        GetComponent<Animator>().speed = 1;

        // On the stage select screen a fall is moved to a fixed point before the fall check below,
        // so that check sees the respawned position.
        if (Application.loadedLevelName == "StageSelect") {
            if (transform.position.y < GameController.fallLine) {
                transform.position = new Vector3(-3.03f, 2, 0);
            }
        }

		if (hp_<=0 || Input.GetKeyDown(KeyCode.Escape) || transform.position.y<GameController.fallLine) {
            hp_ = 0;
            Instantiate(ragdolls_[0], transform.position, transform.rotation);
            GameObject.Find("GameController").GetComponent<GameController>().GameOver();
            Destroy(gameObject);
        }

        float theta = dimension_ == "3d" ? Input.GetAxis("Vertical") : 0;
        float phi = Input.GetAxis("Horizontal");
        theta += dimension_ == "3d" ? changeVertical_ : 0;
        phi += changeHorizontal_;

        // Speed is the larger absolute stick axis plus the larger absolute change value; for
        // example, Vertical 0.5 and Horizontal -0.8 give 0.8. Motion uses last frame's facing at
        // speed * moveSpeed_ * 30 per second.
        float speed = Mathf.Abs(Input.GetAxis("Vertical")) > Mathf.Abs(Input.GetAxis("Horizontal")) ? Mathf.Abs(Input.GetAxis("Vertical")) : Mathf.Abs(Input.GetAxis("Horizontal"));
        speed += Mathf.Abs(changeVertical_) > Mathf.Abs(changeHorizontal_) ? Mathf.Abs(changeVertical_) : Mathf.Abs(changeHorizontal_);
        transform.position += transform.forward * speed * moveSpeed_ * 0.6f * Time.deltaTime * 50;

        float changeTheta = changeTheta_;
        bool isChangeTheta = true;

        // Maps input to a heading in degrees from the camera's forward: right with up gives 45,
        // left with down gives -135. No input keeps the last heading and leaves cameraTheta_
        // frozen.
        if (phi > 0.1f) {
            if(theta > 0.1f){ changeTheta = 45; }
            else if (theta < -0.1f) { changeTheta = 135; }
            else { changeTheta=90; }
        }
        else if (phi < -0.1f) {
            if (theta > 0.1f) { changeTheta = -45;}
            else if (theta < -0.1f) { changeTheta = -135; }
            else { changeTheta = -90; }
        }
        else if(theta > 0.1f){ changeTheta = 0; }
        else if (theta < -0.1f) { changeTheta = 180; }
        else { isChangeTheta = false; }

        float spinSpeed = 0.0f;
        // Direction is ±0.5 by which way the heading changed; a change from 0 to 90 gives 0.5, and
        // an unchanged heading gives 0.
        if (changeTheta < changeTheta_) { spinSpeed = -0.5f; }
        if (changeTheta > changeTheta_) { spinSpeed = 0.5f; }

        changeTheta_ = changeTheta;

        //移動中は視野角を記憶
        if (isChangeTheta) {
            cameraTheta_ = Camera.main.transform.localEulerAngles.y;
            if (dimension_ == "3d") {
                cameraTheta_ = Camera.main.transform.parent.transform.localEulerAngles.y;
            }
        }

        transform.rotation = Quaternion.Euler(0, changeTheta_ + cameraTheta_, 0);

        anim_.SetFloat("Speed", speed);
        anim_.SetFloat("Direction", spinSpeed);

        Ray ray = new Ray(transform.position, -transform.up);
        // Downward sphere cast of length 1.2, with radius 0.5 on about 40% of frames and 1.0
        // otherwise; any hit tagged Ground counts as standing.
        RaycastHit[] hit = Physics.SphereCastAll(ray, Random.value < 0.4f ? 0.5f : 1.0f, 1.2f);
        bool onGround = false;

        foreach (var item in hit) {
            if (item.collider.tag == "Ground") {
                onGround = true;
                string collisionName = item.collider.gameObject.name;
                // Ridden enemies are recognised by name, marking small orcles, oiseaus and
                // non-dummy crags so their contact damage is skipped.
                if (collisionName.Contains("orcle") && !collisionName.Contains("big")) {
                    item.collider.gameObject.GetComponent<Orcle>().isRided = true;
                }
                else if (collisionName.Contains("oiseau")) {
                    item.collider.gameObject.GetComponent<Oiseau>().isRided = true;
                }
                else if (collisionName.Contains("crag") && !collisionName.Contains("dummy")) {
                    item.collider.gameObject.GetComponent<Crag>().isRided = true;
                }
            }

        }

        
        AnimatorStateInfo stateInfo;
        stateInfo = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);

        // The spin trigger was set on an earlier frame, so everything else is skipped until the
        // animator enters Spin; the weapon then spawns once, 1.17 above the feet.
        if (changeToSpin_) {
            if (stateInfo.IsName("Base Layer.Spin")) {//アニメーション開始時に動作
                changeToSpin_ = false;
                GameObject SpinObject = Instantiate(havingWeaponPrefab_, transform.position + new Vector3(0, 1.17f, 0), transform.rotation) as GameObject;
                SpinObject.GetComponent<BaseSpin>().player_ = gameObject;
            }
            return;
        }

        //spinの途中だったら終了
        if (stateInfo.IsName("Base Layer.Spin")) { return; }

        if (!stateInfo.IsName("Base Layer.Jump")) {
            if (onGround) {
                fallTime_ = 0;
                if (Input.GetButtonDown("Jump") || jump_) {
                    jump_ = false;
                    // Stopping running tweens cancels any knock-back or MovePlayer push before
                    // adding a rise of 8 over 5 seconds after a 0.1-second delay.
                    iTween.Stop(gameObject);
                    iTween.MoveAdd(gameObject, iTween.Hash("y", 8, "time", 5, "delay", 0.1f));
                    anim_.SetTrigger("Jump");
                }
                else if (speed <= 0.1 && speed >= -0.1f) {
                    anim_.ResetTrigger("InAir");
                    GetComponent<Animator>().speed = 0.2f;
                }
            }
            else {
                anim_.SetTrigger("InAir");
                fallTime_++;
                
            }
        }

        if (Input.GetKeyDown(KeyCode.Return) || spin_) {
            spin_ = false;
            anim_.ResetTrigger("InAir");
            anim_.ResetTrigger("Jump");
            anim_.SetTrigger("Spin");
            changeToSpin_ = true;

        }
        
	}

    void DrawHP() {
        if (Application.loadedLevelName != "Play") { return; }
        // Bars are 20 units wide per point; for example, 2 of 3 HP gives 40 on a back bar of 61,
        // one unit wider.
        hpBar_.GetComponent<RectTransform>().sizeDelta = new Vector2(hp_ * 20, hpBar_.GetComponent<RectTransform>().sizeDelta.y);
        hpMaxBar_.GetComponent<RectTransform>().sizeDelta = new Vector2(hpMax_ * 20 + 1, hpMaxBar_.GetComponent<RectTransform>().sizeDelta.y);
    }

    public void MovePlayer(Vector3 forward) {
        // Pushes the player by three times forward's x and y over one second; z is ignored.
        iTween.MoveAdd(gameObject, iTween.Hash("x", forward.x * 3, "y", forward.y * 3, "time", 1));
    }

    void UNetVersion() {
    }
}
