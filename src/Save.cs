using UnityEngine;
using UnityEngine.UI;
using MiniJSON;

/// <summary>
/// Saves the stage being edited as "&lt;name&gt;.athc2d" or "&lt;name&gt;.athc3d" in the data folder,
/// and serves the editor's save window.
/// </summary>
public class Save : MonoBehaviour
{
    [SerializeField] GameObject createManager_;

    /// <summary>
    /// The save window's name field.
    /// </summary>
    [SerializeField] GameObject inputField_;

    public void ClickOverwrite(string fileName)
    {
        CreateManager createManager = createManager_.GetComponent<CreateManager>();
        FileIO.WriteText(fileName + ".athc" + createManager.dimension_, Json.Serialize(createManager.json_));
    }

    /// <summary>
    /// The menu's save button: shows the save window.
    /// </summary>
    public void OpenWindow()
    {
        createManager_.GetComponent<CreateManager>().state_ = "save";
    }

    /// <summary>
    /// The save window's button: saves under the typed name and goes back to editing.
    /// </summary>
    public void ClickSave()
    {
        ClickOverwrite(inputField_.GetComponent<InputField>().text);
        createManager_.GetComponent<CreateManager>().state_ = "create";
    }
}
