/*
 * A spinning sandstorm that follows the player, built from three child spheres turned inside out
 * so their surfaces show from within. In the Create scene its Start only adds a sphere collider of
 * radius 2.5. Otherwise the first sphere is moved onto the active camera.
 */
using UnityEngine;

public class Sandstorm : MonoBehaviour {

    GameObject player_;

	// Use this for initialization
	void Start () {
        player_ = GameObject.Find("Player");
        //createModeだったらなにもしない
        if (Application.loadedLevelName == "Create") {
            gameObject.AddComponent<SphereCollider>();
            gameObject.GetComponent<SphereCollider>().radius = 2.5f;
            return; 
        }

        GameObject[] childrenObjects = {transform.FindChild("Sphere1").gameObject, transform.FindChild("Sphere2").gameObject, transform.FindChild("Sphere3").gameObject };

        foreach (var item in childrenObjects) {
            Mesh mesh = item.GetComponent<MeshFilter>().mesh;

            // meshdataのtris配列を取ってきます
            // ()(座標の配列)
            int[] tris = mesh.triangles;

            //(この部分で内面化させています)
            for (int i = 0; i < tris.Length; i += 3) {
                // Swapping the last two indices of each triangle reverses its winding, so (0,1,2)
                // becomes (0,2,1). Faces and the recalculated normals then point inward.
                // MeshFilter.mesh gives this object its own mesh copy.
                int nTmp = tris[i + 1];
                tris[i + 1] = tris[i + 2];
                tris[i + 2] = nTmp;
            }

            // 反転した頂点座標の配列をmeshdata.trisに放り込みます
            // ()(上の部分で配列していることで左回りになっている座標)
            mesh.triangles = tris;
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();

        }

        if (GameObject.Find("StageController").GetComponent<StageController>().dimension_ == "2d") {
            childrenObjects[0].transform.parent = GameObject.Find("2dMain Camera(Clone)").transform;
            childrenObjects[0].transform.localPosition = Vector3.zero;
            childrenObjects[0].transform.localScale = new Vector3(20f, 20f, 5.0f);
        }
        else {
            childrenObjects[0].transform.parent = GameObject.Find("3d2Main Camera(Clone)").transform;
            childrenObjects[0].transform.localPosition = Vector3.zero;
        }
	}
	
	// Update is called once per frame
	void Update () {
        // Turns 30 degrees about y every frame, so the spin rate depends on frame rate, and keeps
        // spinning after the player is gone.
        transform.eulerAngles += new Vector3(0, 30, 0);
        if (player_ == null) { return; }
        transform.position = player_.transform.position;
	}
}
