using UnityEngine;

/// <summary>
/// UI button that either changes scene or starts stage loading.
/// </summary>
public class Button : MonoBehaviour
{
    [SerializeField] string sceneName_;

    [SerializeField] GameObject save_;

    [SerializeField] GameObject stageController_;

    //----------------------------------------------------
    //Name  :CallScene()
    //Task  :Move to the scene name specified in args
    //Input :Nothing
    //Output: Nothing
    //----------------------------------------------------
    public void CallScene()
    {
        //If it moves to "Play" while editing the stage
        if (Application.loadedLevelName == "Create" &&
            sceneName_ == "Play")
        {
            //Save the temporary save file with the same name in persistentDataPath
            save_.GetComponent<Save>().ClickOverwrite(".temp");

            // GotoOtherStage is called before the scene changes, while the GameController in this
            // scene can still be reached.
            GameObject.Find("GameController").GetComponent<GameController>()
                .GotoOtherStage(".temp");
        }

        // Leaving the Option scene saves settings before the scene is unloaded.
        if (Application.loadedLevelName == "Option")
        {
            GameObject.Find("GameController").GetComponent<GameController>()
                .WriteSaveData();
        }

        // Runs after the save steps above in every case.
        Application.LoadLevel(sceneName_);

        return;
    }

    //----------------------------------------------------
    //Name  :CallStageController()
    //Task  :Call the loading method of the StageController
    //Input :Nothing
    //Output: Nothing
    //----------------------------------------------------
    public void CallStageController()
    {
        //Read the next athc file
        StartCoroutine(stageController_.GetComponent<StageController>()
        .Starts());

        //Move to leave the view of the camera
        RectTransform rect = transform.parent.gameObject
        .GetComponent<RectTransform>();

        // The button's parent panel is moved up 5000 units to get it out of the camera view
        // without turning it off.
        rect.localPosition += new Vector3(0, 5000, 0);

        return;
    }
}
