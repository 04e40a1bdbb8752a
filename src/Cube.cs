using UnityEngine;

/// <summary>
/// A cube or slope block; InstanciateStart puts on the material that its material key picks.
/// </summary>
public class Cube : BaseBlock
{
    /// <summary>
    /// Ten materials in ChangeMaterial's order: grass, blue, red, yellow, rocks, rocks_carpet, dry,
    /// blue_squares, cloud, orcle.
    /// </summary>
    [SerializeField] Material[] materials_;

    public void InstanciateStart()
    {
        ChangeMaterial(materials_);
    }
}
