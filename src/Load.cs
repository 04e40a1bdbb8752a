/*
 * Rebuilds a saved stage in the editor. ClickLoadButton starts the ClickLoad coroutine with the
 * typed name. ClickLoad reads the file named name + ".athc" + dimension from persistent data and
 * parses it with MiniJSON. It resets CreateManager's data and placed objects, instantiates a
 * prefab for each entry and registers it back through AddJson so the editor's lists match the
 * file. OpenWindow only switches CreateManager to the "load" state, whose Update then shows the
 * load window; ClickLoad sets the state back to "create" at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;
using MiniJSON;
using UnityEngine.UI;

public class Load : MonoBehaviour
{

/*
  ここから: 読み込んだら設置するゲームオブジェクトを生成する処理
*/
  public IEnumerator ClickLoad(string fileName)
  {
    // データ保存するパス
    string filePath = System.IO.Path.Combine(Application.persistentDataPath, fileName + ".athc" + createManager_.GetComponent<CreateManager>().dimension_);

    // ファイルを開く
    IEnumerator readText = FileIO.ReadText(filePath.Replace("\\", "/"));

    // 読込完了(Nullじゃなくなる)まで待つ
    yield return StartCoroutine(readText);

    // 取得した結果をCurrentプロパティから取り出す
    string result = readText.Current as string;

    // 文字列をデシリアライズ
    IDictionary json = Json.Deserialize(result) as IDictionary;


    // 空の情報読込、無い場合は空
    string skyName;

    // A missing "sky" key comes back as null and becomes "null" through ??. A non-string value, or
    // a file that did not parse, throws and also gives "null".
    try
    {
      skyName = (string)json["sky"] ?? "null";
    }
    catch
    {
      skyName = "null";
    }


    // With a sky, ResetJson gets the stored name; otherwise it uses its default, "bluesky".
    if (skyName != "null")
    {
      createManager_.GetComponent<CreateManager>().ResetJson((string)json["dimension"], (string)json["sky"]);
    }
    else
    {
      createManager_.GetComponent<CreateManager>().ResetJson((string)json["dimension"]);
    }


    // GameControllerを参照
    GameObject.Find("GameController").GetComponent<GameController>().ChangeSky((string)json["sky"]);


    // 読み取ったロードデータを一つずつ検査
    IList objects = json["objects"] as IList;

    // Each entry is a dictionary with name, material, position, scale and rotation, as written by
    // AddJson.
    foreach (object it in objects)
    {
      IDictionary itsObject = it as IDictionary;

      // オブジェクト名
      string name = (string)itsObject["name"];

      // マテリアル情報の参照
      string material = (string)itsObject["material"];

      // 配置場所
      IList positionList = itsObject["position"] as IList;

      float[] position_ = new float[3];

      for (var p = 0; p < 3; p++)
      {
        try
        {
          // Unboxing must match the boxed type. MiniJSON keeps whole numbers as long, so they fail
          // the double cast and are read in the catch. For example, [1.5, 2, 0] gives 1.5 from a
          // double, and 2 and 0 from longs.
          position_[p] = (float)(double)positionList[p];
        }
        catch
        {
          position_[p] = (long)positionList[p];
        }
      }

      Vector3 position = new Vector3(position_[0], position_[1], position_[2]);

      // 大きさ
      IList scaleList = itsObject["scale"] as IList;

      float[] scale_ = new float[3];

      for (var s = 0; s < 3; s++)
      {
        try
        {
          // Scale components are read the same way as position: double first, long in the catch.
          scale_[s] = (float)(double)scaleList[s];
        }
        catch
        {
          scale_[s] = (long)scaleList[s];
        }
      }

      Vector3 scale = new Vector3(scale_[0], scale_[1], scale_[2]);


      long rotation;

      try
      {
        // A missing rotation, or one MiniJSON parsed as a double such as 45.5, fails this cast and
        // reads as 0.
        rotation = (long)itsObject["rotation"];
      }
      catch
      {
        rotation = 0;
      }



      // Stays null for a name that matches no case, and that null is still passed to AddJson
      // below.
      GameObject madeObject = null;

      // Each name maps to a fixed index in CreateManager.prefabs_, from cube at 0 to cloud at 19.
      switch (name)
      {
        case "cube":
          {
            GameObject prefab = createManager_.GetComponent<CreateManager>().prefabs_[0];

            madeObject = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
            // Cube and slope get their material, position and scale through SetProperties before
            // InstanciateStart runs.
            madeObject.GetComponent<Cube>().SetProperties(material, position, scale);
            madeObject.GetComponent<Cube>().InstanciateStart();
            // The stored rotation is added to the prefab's own rotation around y.
            madeObject.transform.eulerAngles += new Vector3(0, rotation, 0);

            break;
          }

        case "orcle":
          {
            GameObject prefab = createManager_.GetComponent<CreateManager>().prefabs_[1];

            madeObject = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
            // Gravity is turned off, and x and z movement and all rotation are frozen, so physics
            // cannot move these pieces sideways or turn them.
            madeObject.GetComponent<Rigidbody>().useGravity = false;
            madeObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
            madeObject.transform.eulerAngles += new Vector3(0, rotation, 0);

            break;
          }

        case "player":
          {
            GameObject prefab = createManager_.GetComponent<CreateManager>().prefabs_[2];

            madeObject = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
            madeObject.GetComponent<Rigidbody>().useGravity = false;
            madeObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
            madeObject.transform.eulerAngles += new Vector3(0, rotation, 0);

            break;
          }

        case "door":
          {
            GameObject prefab = createManager_.GetComponent<CreateManager>().prefabs_[3];

            madeObject = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
            madeObject.transform.eulerAngles += new Vector3(0, rotation, 0);

            break;
          }

        case "slope":
          {
            GameObject prefab = createManager_.GetComponent<CreateManager>().prefabs_[4];

            madeObject = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
            madeObject.GetComponent<Cube>().SetProperties(material, position, scale);
            madeObject.GetComponent<Cube>().InstanciateStart();
            madeObject.transform.eulerAngles += new Vector3(0, rotation, 0);

            break;
          }

        case "lift":
          {
            GameObject prefab = createManager_.GetComponent<CreateManager>().prefabs_[5];

            madeObject = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
            // A lift is scaled on x and z only and gets no stored rotation. Its material text
            // holds the destinations handed to SetUpOfDestinations.
            madeObject.transform.localScale = new Vector3(madeObject.transform.localScale.x * scale.x, madeObject.transform.localScale.y, madeObject.transform.localScale.z * scale.z);

            // 経由地点を作る
            madeObject.GetComponent<Lift>().SetUpOfDestinations(material);

            break;
          }

        case "oiseau":
          {
            GameObject prefab = createManager_.GetComponent<CreateManager>().prefabs_[6];

            madeObject = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
            madeObject.GetComponent<Rigidbody>().useGravity = false;
            madeObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
            madeObject.transform.eulerAngles += new Vector3(0, rotation, 0);

            break;
          }

        case "wizad":
          {
            GameObject prefab = createManager_.GetComponent<CreateManager>().prefabs_[7];

            madeObject = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
            madeObject.GetComponent<Rigidbody>().useGravity = false;
            madeObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
            madeObject.transform.eulerAngles += new Vector3(0, rotation, 0);

            break;
          }

        case "big_orcle":
          {
            GameObject prefab = createManager_.GetComponent<CreateManager>().prefabs_[8];

            madeObject = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
            madeObject.GetComponent<Rigidbody>().useGravity = false;
            madeObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
            madeObject.transform.eulerAngles += new Vector3(0, rotation, 0);

            break;
          }

        case "key":
          {
            GameObject prefab = createManager_.GetComponent<CreateManager>().prefabs_[9];

            madeObject = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
            madeObject.GetComponent<Rigidbody>().useGravity = false;
            madeObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
            madeObject.transform.eulerAngles += new Vector3(0, rotation, 0);

            break;
          }

        case "heart":
          {
            GameObject prefab = createManager_.GetComponent<CreateManager>().prefabs_[10];

            madeObject = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
            madeObject.transform.eulerAngles += new Vector3(0, rotation, 0);
            // A heart's material text becomes its nature_.
            madeObject.GetComponent<Heart>().nature_ = material;

            break;
          }

        case "crag":
          {
            GameObject prefab = createManager_.GetComponent<CreateManager>().prefabs_[11];

            madeObject = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
            madeObject.GetComponent<Rigidbody>().useGravity = false;
            madeObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
            madeObject.transform.eulerAngles += new Vector3(0, rotation, 0);

            break;
          }

        case "crag_dummy":
          {
            GameObject prefab = createManager_.GetComponent<CreateManager>().prefabs_[12];

            madeObject = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
            madeObject.GetComponent<Rigidbody>().useGravity = false;
            madeObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
            madeObject.transform.eulerAngles += new Vector3(0, rotation, 0);

            break;
          }

        case "spin_sword":
          {
            GameObject prefab = createManager_.GetComponent<CreateManager>().prefabs_[13];

            madeObject = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
            madeObject.transform.eulerAngles += new Vector3(0, rotation, 0);

            break;
          }

        case "dasher":
          {
            GameObject prefab = createManager_.GetComponent<CreateManager>().prefabs_[14];

            madeObject = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
            madeObject.GetComponent<Rigidbody>().useGravity = false;
            madeObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
            madeObject.transform.eulerAngles += new Vector3(0, rotation, 0);

            break;
          }

        case "sandstorm":
          {
            GameObject prefab = createManager_.GetComponent<CreateManager>().prefabs_[15];

            madeObject = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
            madeObject.transform.eulerAngles += new Vector3(0, rotation, 0);



            break;
          }


        case "guardian":
          {
            GameObject prefab = createManager_.GetComponent<CreateManager>().prefabs_[16];

            madeObject = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
            madeObject.GetComponent<Rigidbody>().useGravity = false;
            madeObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
            madeObject.transform.eulerAngles += new Vector3(0, rotation, 0);

            break;
          }



        case "torch":
          {
            GameObject prefab = createManager_.GetComponent<CreateManager>().prefabs_[17];

            madeObject = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
            madeObject.transform.eulerAngles += new Vector3(0, rotation, 0);

            break;
          }

        case "ball":
          {
            GameObject prefab = createManager_.GetComponent<CreateManager>().prefabs_[18];

            madeObject = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
            madeObject.GetComponent<Rigidbody>().useGravity = false;
            madeObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
            madeObject.transform.eulerAngles += new Vector3(0, rotation, 0);

            break;
          }

        case "cloud":
          {
            GameObject prefab = createManager_.GetComponent<CreateManager>().prefabs_[19];

            madeObject = Instantiate(prefab, position, prefab.transform.rotation) as GameObject;
            // A cloud is scaled on all three axes.
            madeObject.transform.localScale = new Vector3(madeObject.transform.localScale.x * scale.x, madeObject.transform.localScale.y * scale.y, madeObject.transform.localScale.z * scale.z);
            madeObject.transform.eulerAngles += new Vector3(0, rotation, 0);

            break;
          }
      }

      // 読み込んだ情報をcreatemanagerに再度伝える
      createManager_.GetComponent<CreateManager>().AddJson(name, material, position, scale, (int)rotation, madeObject);
    }

    // cretemanagerにstateを情報を渡す
    createManager_.GetComponent<CreateManager>().state_ = "create";
  }

  /// <summary>
  /// The editor's CreateManager. It supplies dimension_ and prefabs_, takes ResetJson and AddJson,
  /// and holds the state_ switched here.
  /// </summary>
  [SerializeField] private GameObject createManager_;

  // The load window's name field.
  [SerializeField] private GameObject inputField_;

  // The menu's load button: shows the load window.
  public void OpenWindow()
  {
    createManager_.GetComponent<CreateManager>().state_ = "load";
  }

  // The load window's button: loads the typed name; ClickLoad goes back to "create" when done.
  public void ClickLoadButton()
  {
    // StartCoroutine is needed because ClickLoad waits for FileIO.ReadText across frames. The name
    // is read at click time.
    StartCoroutine(ClickLoad(inputField_.GetComponent<InputField>().text));
  }
}
