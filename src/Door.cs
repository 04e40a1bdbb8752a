using UnityEngine;

/// <summary>
/// A door to a stage (on StageSelect) or the goal of a stage (in Play). Its trigger collider
/// tracks the Player; pushing up at an open door starts the stage or clears it.
/// </summary>
public class Door : MonoBehaviour
{
    /// <summary>
    /// The save key or file name of the stage behind the door; "hided" marks a stage's hidden exit.
    /// </summary>
    public string stageName_;

    /// <summary>
    /// False while a Key for this door exists or while the unlock rules keep it locked.
    /// </summary>
    public bool canOpen_ = true;

    // Colours for GetStageCompleteState 0 (not cleared), 1 (partly cleared) and 2 (cleared).
    [SerializeField] Color notClearedColor_ = new Color(1f, 1f, 1f);
    [SerializeField] Color partlyClearedColor_ = new Color(1f, 1f, 0f);
    [SerializeField] Color clearedColor_ = new Color(0f, 1f, 0f);

    // The Player while it touches the door.
    GameObject player_;

    // The GameController counts every call, so the door acts only once.
    bool isOpened_;

    void Start()
    {
        if (Application.loadedLevelName != "StageSelect")
        {
            return;
        }

        GameController gameController = GameObject.Find("GameController").GetComponent<GameController>();

        // 0 open, 1 hidden, 2 shown but locked.
        int openState = gameController.HidedStageOpenState(stageName_);
        if (openState == 1)
        {
            gameObject.SetActive(false);
            return;
        }
        if (openState == 2)
        {
            canOpen_ = false;
        }

        // Each door gets its own copy of the material, so colouring one leaves the others.
        Renderer doorRenderer = GetComponent<Renderer>();
        doorRenderer.material = new Material(doorRenderer.material);
        switch (gameController.GetStageCompleteState(stageName_))
        {
            case 1:
                doorRenderer.material.color = partlyClearedColor_;
                break;
            case 2:
                doorRenderer.material.color = clearedColor_;
                break;
            default:
                doorRenderer.material.color = notClearedColor_;
                break;
        }
    }

    void Update()
    {
        if (isOpened_ || !canOpen_ || player_ == null)
        {
            return;
        }
        if (Application.loadedLevelName != "StageSelect" && Application.loadedLevelName != "Play")
        {
            return;
        }

        // Up is the Vertical axis or the on-screen "up" arrow, which sets changeVertical_.
        PlayerController playerController = player_.GetComponent<PlayerController>();
        bool pushesUp = Input.GetAxis("Vertical") > 0.1f || (playerController != null && playerController.changeVertical_ > 0.1f);
        if (!pushesUp)
        {
            return;
        }

        isOpened_ = true;
        GameController gameController = GameObject.Find("GameController").GetComponent<GameController>();
        if (Application.loadedLevelName == "StageSelect")
        {
            gameController.GraduallyDarken(GameObject.Find("Canvas/darkPanel"), stageName_, player_.transform.position, string.Empty);
        }
        else
        {
            gameController.GameClear(stageName_ == "hided");
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Player")
        {
            player_ = other.gameObject;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject == player_)
        {
            player_ = null;
        }
    }
}
