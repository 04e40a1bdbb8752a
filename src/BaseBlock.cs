/*
 * Base for stage blocks. SetProperties records a material name, position and scale and applies the
 * scale to the transform. Subclasses pass their prefab's material array to ChangeMaterial, which
 * picks the renderer material that matches the stored name.
 */
using UnityEngine;

public class BaseBlock : MonoBehaviour
{
    /// <summary>このオブジェクトのマテリアルの種類</summary>
    private string materialName_ = "";

    /// <summary>このオブジェクトの座標</summary>
    private Vector3 position_;

    /// <summary>このオブジェクトの大きさ</summary>
    private Vector3 scale_;

    /// <summary>
    /// 初めて作ったオブジェクトを他のオブジェクトにコピーした時に
    /// </summary>
    /// <param name="materialName">このオブジェクトのマテリアル名</param>
    /// <param name="position">このオブジェクトの座標</param>
    /// <param name="scale">このオブジェクトの大きさ</param>
    public void SetProperties(string materialName, Vector3 position, Vector3 scale)
    {
        materialName_ = materialName;
        // position_ is only stored here; the transform's position is left unchanged.
        position_ = position;
        scale_ = scale;

        // Only the scale is applied immediately; the material waits until a subclass calls
        // ChangeMaterial.
        transform.localScale = scale_;
    }

    ///<summary>プレハブに保存されているマテリアルの中から
    /// 自身のオブジェクトに適したマテリアルに変更する</summary>
    protected void ChangeMaterial(Material[] materials)
    {

        // The array order must match this mapping, from grass at 0 to orcle at 9, so ten entries
        // are needed to cover every name. The default empty name, or any name not listed, leaves
        // the current material in place.
        switch (materialName_)
        {
            case "grass":
                GetComponent<Renderer>().material = materials[0];

                break;

            case "blue":
                GetComponent<Renderer>().material = materials[1];
                break;

            case "red":
                GetComponent<Renderer>().material = materials[2];
                break;

            case "yellow":
                GetComponent<Renderer>().material = materials[3];
                break;

            case "rocks":
                GetComponent<Renderer>().material = materials[4];
                break;

            case "rocks_carpet":
                GetComponent<Renderer>().material = materials[5];
                break;

            case "dry":
                GetComponent<Renderer>().material = materials[6];
                break;

            case "blue_squares":
                GetComponent<Renderer>().material = materials[7];
                break;

            case "cloud":
                GetComponent<Renderer>().material = materials[8];
                break;

            case "orcle":
                GetComponent<Renderer>().material = materials[9];
                break;
        }

    }
}
