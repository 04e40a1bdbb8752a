using UnityEngine;

/// <summary>
/// A cell of the editor's grid; its material shows whether it is the selected cell.
/// </summary>
public class ViewFrame : MonoBehaviour
{
    [SerializeField] Material normalMaterial_;

    [SerializeField] Material selectedMaterial_;

    public void ChangeSelect(bool isSelected)
    {
        GetComponent<Renderer>().material = isSelected ? selectedMaterial_ : normalMaterial_;
    }
}
