/*
 * Runs the stage editor. Start builds the work data, a dictionary with "dimension", "sky" and an
 * "objects" list. It also spawns a 2D or 3D camera and lays a 24-by-26 grid of selectable frames.
 * Each frame, Update places the save, load and menu windows according to state_ and reads the
 * manual size fields into scale_. A click outside the UI then selects a frame, deletes a placed
 * object or rotates one, and MouseDrag pans the camera. AddJson appends to objects_ and
 * madeObjects_ in step, so index j in one list pairs with index j in the other; deletion, rotation
 * and lift destinations all rely on that pairing.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class CreateManager : MonoBehaviour
{
/*
  ここから: このファイルで使う変数
  スクリプトの先頭は、主な変数の説明
*/

  // ゲームオブジェクトの入れ物（Canvasを入れる）
  [SerializeField] private GameObject frame_;
  /// <summary>
  /// Windows are shown by moving them to local (0, 0) and hidden by moving them to y -5600, not by
  /// deactivating them. Update does this every frame from state_.
  /// </summary>
  [SerializeField] private GameObject saveState_;
  [SerializeField] private GameObject loadState_;
  [SerializeField] private GameObject menuState_; // MENUボタンをタップすると登場するメニュー
  /// <summary>
  /// Start instantiates index 0 for a 2d stage and index 1 for a 3d stage.
  /// </summary>
  [SerializeField] private GameObject[] cameras_;

  // 左三角と右三角、矢印が連なったもの
  [SerializeField] private GameObject[] buttonDownUp_;
  /// <summary>
  /// In 2d, Update moves indices 0 and 1 of this array and of buttonDownUp_ off screen every frame.
  /// </summary>
  [SerializeField] private GameObject[] cameraArrows_;

  // ズームのボタン
  [SerializeField] private GameObject[] zooms_;

  // 右のボタン群
  [SerializeField] private GameObject[] rightPanels_;

  // 設置モノのプレハブ
  public GameObject[] prefabs_;

  // 前回選択したフレーム
  public GameObject beforeObj_;

  // GameControllerのゲームオブジェクト情報
  private GameObject gameController_;
  /// <summary>
  /// The most recently placed lift. AddJson sets it, a delete clears it, and AddLiftDestination
  /// adds destinations to it.
  /// </summary>
  private GameObject beforeLift_;

  // 右のボタンの入れ物の配列から今どれを表示するかを知るのに使う
  public int rightPanelNumber_;

  // 削除するモード
  public bool isDeleteMode_;

  // 回転するモード
  public bool isRotateMode_;

  // 作品情報：ステージを作ると出来るjson形式の作品のデータ
  // 作品を保存・読み込むことでゲームを遊ぶことができる
  // 作品情報には、フレーム情報（2ｄか3d）、空情報、ゲーム要素全ての情報が保存される
  public Dictionary<string, object> json_;

  // 作品情報の中のオブジェクト
  private List<object> objects_;

  // 作品を作ったときに出来たゲームオブジェクトを全て入れておく
  private List<GameObject> madeObjects_;

  // カメラ移動させたとき用に、前回のマウス位置を入れておく
  private Vector2 mousePositionBefore_;

  // フレームをまとめる親、カメラの子にする
  [SerializeField] private GameObject frameLeader_;

  // 設置する際に、出現する大きさの設定方法が手動かデフォルトどっちか
  private bool useManualMode_;
  /// <summary>
  /// In manual mode, Start hides the toggles and shows these fields. Update reads fields 0, 1 and 2
  /// as the x, y and z scale.
  /// </summary>
  [SerializeField] private GameObject[] sizeToggles_;
  [SerializeField] private GameObject[] sizeInputs_;

  // 大きさ
  public Vector3 scale_ = new Vector3(1f, 1f, 1f);

  // ゲームの次元。2dか3dの二択
  public string dimension_ = "2d";

  // どういう状態か
  public string state_ = "create";

/*
  変数説明、ここまで
*/

  void Awake()
  {
    // ゲームコントローラー情報を取得
    gameController_ = GameObject.Find("GameController");

    // ゲームの次元設定
    dimension_ = gameController_.GetComponent<GameController>().dimension_;
  }


/*
  ゲーム開始時の処理
*/
  void Start()
  {
    // 二次元の座標が狂わないように
    mousePositionBefore_ = Input.mousePosition;

    // このゲームに対応するオブジェクトの情報を格納するjson
    json_ = new Dictionary<string, object> { };

    // 生成したオブジェクト達
    objects_ = new List<object> { };

    // 生成したオブジェクト達、これらを後に消す
    madeObjects_ = new List<GameObject> { };

    // The bool comes from GameController's options_, looked up by a ConstantValues key.
    useManualMode_ = gameController_.GetComponent<GameController>().options_[ConstantValues.Options.UseManualModeInCreate];

    if (useManualMode_)
    {
      foreach (GameObject toggle in sizeToggles_)
      {
        toggle.SetActive(false);
      }

      foreach (GameObject input in sizeInputs_)
      {
        input.SetActive(true);
      }
    }

    // カメラ設置
    if (dimension_ == "2d")
    {
      // 二次元の場合は2d専用カメラを設置
      Instantiate(cameras_[0]);
    }
    else
    {
      // 三次元の場合は3d専用カメラを設置
      Instantiate(cameras_[1]);
    }

    // 基礎となるjsonを設置
    json_.Add("dimension", dimension_);
    // The data starts with "bluesky" and ChangeSky applies the same sky, so the scene matches the
    // data.
    json_.Add("sky", "bluesky");
    // json_ holds the objects_ list itself, so later adds and removes on objects_ show up in json_
    // without adding the key again.
    json_.Add("objects", objects_);

    gameController_.GetComponent<GameController>().ChangeSky("bluesky");

    // Parenting the frame parent to the main camera makes the frame grid follow the camera's
    // transform when MouseDrag moves it.
    frameLeader_.transform.parent = Camera.main.transform;

    // フレーム設置
    for (var z = -8; z < 18; z++)
    {
      // This makes 26 rows (z from -8 to 17) by 24 columns (x from -12 to 11), 624 frames in all.
      // In 3d they lie at z-13, so depth runs from -21 to 4.
      for (var x = -12; x < 12; x++)
      {
        GameObject duplicatedFrame;

        if (dimension_ == "2d")
        {
          // 二次元の場合は垂直に設置
          duplicatedFrame = Instantiate(frame_, new Vector3(x, z, 0), frame_.transform.rotation) as GameObject;
        }
        else
        {
          // 三次元の場合は水平に設置
          duplicatedFrame = Instantiate(frame_, new Vector3(x, 0, z-13), Quaternion.Euler(90, 0, 0)) as GameObject;
        }

        // フレームをまとめる親に入れる
        duplicatedFrame.transform.parent = frameLeader_.transform;
      }
    }
  }


  /// <summary>
  /// Raycasts the pointer position against every EventSystem raycaster and returns true when any UI
  /// element is under it. Update uses it to skip world clicks, and MouseDrag uses it to skip
  /// panning.
  /// </summary>
  bool IsOnTheButton()
  {
      //Eventsystemを取得する
      var pointer = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
      //クリックした場所をmousePositionに格納
      pointer.position = new Vector2 (Input.mousePosition.x,Input.mousePosition.y);
      var results = new List<UnityEngine.EventSystems.RaycastResult>();
      //UIへrayを飛ばし、当たったUIをresultにいれる
      UnityEngine.EventSystems.EventSystem.current.RaycastAll(pointer,results);
      //当たったUIの個数
      return results.Count > 0;
  }

  void Update()
  {
    if (dimension_ == "2d")
    {
      // 二次元の場合は上下ボタンと矢印を隠す
      buttonDownUp_[0].transform.localPosition = new Vector2(0, -5600);
      buttonDownUp_[1].transform.localPosition = new Vector2(0, -5600);
      cameraArrows_[0].transform.localPosition = new Vector2(0, -5600);
      cameraArrows_[1].transform.localPosition = new Vector2(0, -5600);
    }
    else
    {
      // 三次元の場合はそのまま表示する
    }

    if (useManualMode_)
    {
      // Each axis falls back to 1 when float.Parse throws on its field, for example when the field
      // is empty or holds letters. The fields "3", "" and "x" give (3, 1, 1).
      Vector3 xyz = new Vector3(1, 1, 1);

      try
      {
        xyz.x = float.Parse(sizeInputs_[0].GetComponent<InputField>().text);
      }
      catch
      {
        xyz.x = 1;
      }

      try
      {
        xyz.y = float.Parse(sizeInputs_[1].GetComponent<InputField>().text);
      }
      catch
      {
        xyz.y = 1;
      }

      try
      {
        xyz.z = float.Parse(sizeInputs_[2].GetComponent<InputField>().text);
      }
      catch
      {
        xyz.z = 1;
      }


      // scale_ is only overwritten in manual mode; otherwise it keeps its current value.
      scale_ = xyz;
    }


    // 作品を保存する状態だった場合、ウィンドウがでる
    if (state_ == "save")
    {
      // While a window is open, the method returns here, so clicks and camera drags are ignored.
      // Opening the save or load window also hides the menu.
      saveState_.GetComponent<RectTransform>().localPosition = new Vector2(0, 0);
      menuState_.GetComponent<RectTransform>().localPosition = new Vector2(0, -5600);
      return;
    }

    // 作品を読み込む状態だった場合、ウィンドウがでる
    if (state_ == "load")
    {
      loadState_.GetComponent<RectTransform>().localPosition = new Vector2(0, 0);
      menuState_.GetComponent<RectTransform>().localPosition = new Vector2(0, -5600);
      return;
    }

    // メニューの状態だった場合、メニューが出る
    if (state_ == "menu")
    {
      menuState_.GetComponent<RectTransform>().localPosition = new Vector2(0, 0);
      return;
    }


    // In "create" or any other state, all three windows are hidden and editing goes on.
    saveState_.GetComponent<RectTransform>().localPosition = new Vector2(0, -5600);
    loadState_.GetComponent<RectTransform>().localPosition = new Vector2(0, -5600);
    menuState_.GetComponent<RectTransform>().localPosition = new Vector2(0, -5600);


    // 設置や削除の操作可能判定
    if (Input.GetMouseButtonDown(0) && IsOnTheButton() == false)
    {
      // 光線情報、カメラからマウスの方向に飛ばす
      // ただしボタンUIに触れた場合はこの光線を飛ばさない
      Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

      // 深度順でソート
      RaycastHit[] rayHits = Physics.RaycastAll(ray).OrderBy(h => h.distance).ToArray();

      // 一つ操作したかどうか
      bool isOnce = false;

      // 光線が当たったものを手前から順に調べる
      foreach (var rayHit in rayHits)
      {
        // そのゲームオブジェクトを取る
        var rayHitGameObject = rayHit.collider.gameObject;

        // そのゲームオブジェクトのタグがViewFrameで、しかもそれが前回選択したものではない場合
        if (rayHitGameObject.tag == "ViewFrame" && rayHitGameObject != beforeObj_)
        {
          // 選択状態にする
          rayHitGameObject.GetComponent<ViewFrame>().ChangeSelect(true);

          // beforeObjがちゃんとあるなら選択を解除する
          if (beforeObj_ != null)
          {
            // Only one frame is selected at a time. Selecting a frame does not end the loop, so
            // farther hits are still examined.
            beforeObj_.GetComponent<ViewFrame>().ChangeSelect(false);
          }

          // Kept so the next click on a different frame can deselect this one. A click on the same
          // frame falls to the else branch, which does nothing for frames.
          beforeObj_ = rayHitGameObject;
        }
        else
        {
          // 削除モード
          if (isDeleteMode_ && rayHitGameObject.tag != "ViewFrame")
          {
            // The match is by reference in madeObjects_, and index j is also the object's entry in
            // objects_.
            for (int j = 0; j < madeObjects_.Count; j++)
            {
              // 一つだけ消した場合は終わる
              if (madeObjects_[j] == rayHitGameObject)
              {

                // Clearing beforeLift_ stops AddLiftDestination from writing to a lift that is
                // being destroyed.
                if (beforeLift_ == rayHitGameObject)
                {
                  beforeLift_ = null;
                }

                // 昇降リフトのとき経由地点を全て削除する
                if (rayHitGameObject.name.Contains("lift"))
                {
                  // The lift's destination markers are removed before the lift itself is
                  // destroyed.
                  rayHitGameObject.GetComponent<Lift>().DeleteTransparentDestinations();
                }

                Destroy(rayHitGameObject);
                // The j-th entries of both lists are removed together, so the later entries stay
                // paired.
                objects_.Remove(objects_[j]);
                madeObjects_.Remove(madeObjects_[j]);

                isOnce = true;

                // Breaking here and again below means one click deletes at most one object: the
                // nearest placed object along the ray.
                break;
              }
            }

            // フラグで判定したが、シンプルに終了でもいける
            if (isOnce)
            {
              break;
            }
          }

          // 回転モード
          if (isRotateMode_ && rayHitGameObject.tag != "ViewFrame")
          {
            for (int j = 0; j < madeObjects_.Count; j++)
            {
              // 一つだけ変更した場合は終わる
              if (madeObjects_[j] == rayHitGameObject)
              {
                // Each click adds 45 degrees around y. The stored rotation is raised by the same
                // amount so a save keeps it; for example, 90 becomes 135.
                rayHitGameObject.transform.eulerAngles += new Vector3(0, 45, 0);

                int rotation_;

                try
                {
                  // AddJson stores rotation as a boxed int. Any value that fails this cast counts
                  // as 0.
                  rotation_ = (int)((Dictionary<string, object>)objects_[j])["rotation"];
                }
                catch
                {
                  rotation_ = 0;
                }

                ((Dictionary<string, object>)objects_[j])["rotation"] = rotation_ + 45;

                isOnce = true;

                break;
              }
            }

            // フラグで判定したが、シンプルに終了でもいける
            if (isOnce)
            {
              break;
            }
          }
        }

      }
    }

    // Camera panning runs after click handling, and only when no window is open.
    MouseDrag();
  }





/*
  カメラ移動の処理
*/
  private void MouseDrag()
  {
    // ボタンにタッチしている場合はカメラを移動させない
    if (IsOnTheButton())
    {
      return;
    }

    // 画面にタッチしていない場合は移動しない
    if(!Input.GetMouseButton(0)) {
      // While the button is up, the stored position follows the pointer, so a new press starts
      // from a zero offset.
      mousePositionBefore_ = Input.mousePosition;
      return;
    }


    // 画面にタッチしたとき用
    if (Input.GetMouseButtonDown(0))
    {
      mousePositionBefore_ = Input.mousePosition;
      return;
    }


    // マウス移動距離計測
    var moveX = (Input.mousePosition.x - mousePositionBefore_.x) / 10;
    // The stored position is not updated while the button is held. The offset is therefore
    // measured from the press point, and the camera keeps moving every frame while the pointer
    // stays away from it. For example, dragging from x 500 to x 800 gives moveX 30, which moves
    // the camera by -0.03 per frame.
    var moveY = (Input.mousePosition.y - mousePositionBefore_.y) / 10;


    // マウスの移動距離が極めて小さい場合はカメラを移動させない
    if (Mathf.Abs(moveX) < 10 && Mathf.Abs(moveY) < 10)
    {
      // Both offsets must be under 10 to skip, which means under 100 pixels from the press point
      // on both axes.
      return;
    }

    // 2d pans on x and y, against the drag direction. 3d turns the (moveX, moveY) offset by the
    // camera's y angle onto x and z, so panning follows the view. At 0 degrees, x loses moveX/1000
    // and z loses moveY/1000.
    if(dimension_ == "2d") {
      // 二次元の場合はx方向とy方向でスクロール
      Camera.main.transform.position -= new Vector3(moveX / 1000, moveY / 1000);
    } else {
      // 三次元の場合はxとz方向にスクロール
      Camera.main.transform.position -= new Vector3(moveX / 1000 * Mathf.Cos(-Camera.main.transform.localEulerAngles.y * Mathf.Deg2Rad) - moveY / 1000 * Mathf.Sin(-Camera.main.transform.localEulerAngles.y * Mathf.Deg2Rad), 0, moveX / 1000 * Mathf.Sin(-Camera.main.transform.localEulerAngles.y * Mathf.Deg2Rad) + moveY / 1000 * Mathf.Cos(-Camera.main.transform.localEulerAngles.y * Mathf.Deg2Rad));
    }

  }

/*
  ゲームソフト設計:
  jsonの設置などの処理は、ゲームオブジェクトを作ったオブジェクト達から行う
  これは、オブジェクトごとに異なる処理を行うため
*/
/*
  ここから: 作品情報の要素を取得したり作品情報の内容を変数に伝える処理
*/

  public void AddJson(string name, string material, Vector3 position, Vector3 scale, int rotation, GameObject thisGameObject)
  {
    // A "sky" entry does not become an object. It replaces json_["sky"] and is applied to the
    // scene. Remove comes first because Add throws on an existing key.
    if (name == "sky")
    {
      json_.Remove("sky");
      json_.Add("sky", material);
      gameController_.GetComponent<GameController>().ChangeSky(material);
    }
    else
    {
      // Any other entry becomes a dictionary with name, material, position [x,y,z], scale [x,y,z]
      // and rotation: the shape that Load reads back.
      Dictionary<string, object> object_ = new Dictionary<string, object> { };

      object_.Add("name", name);
      object_.Add("material", material);

      // 位置情報を変数に伝える
      List<float> positionList = new List<float> { };

      positionList.Add(position.x);
      positionList.Add(position.y);
      positionList.Add(position.z);

      object_.Add("position", positionList);

      // 大きさ情報を変数に伝える
      List<float> scaleList = new List<float> { };

      scaleList.Add(scale.x);
      scaleList.Add(scale.y);
      scaleList.Add(scale.z);

      object_.Add("scale", scaleList);

      object_.Add("rotation", rotation);

      objects_.Add(object_);

      // Only one player is kept. Earlier "Player" entries are destroyed, and the new entry is
      // renamed so the next search finds it. The new entry is already in objects_ but not yet in
      // madeObjects_, so index i still pairs the same entry in both lists.
      if (name == "player")
      {
        for (int i = 0; i < madeObjects_.Count; i++)
        {
          if (madeObjects_[i].name == "Player")
          {
            Destroy(madeObjects_[i]);
            objects_.Remove(objects_[i]);
            madeObjects_.Remove(madeObjects_[i]);
          }
        }

        thisGameObject.name = "Player";
      }


      if (name == "lift")
      {
        // The most recent lift becomes the target of AddLiftDestination.
        beforeLift_ = thisGameObject;
      }



      // Added last, so its index matches that of its object_ in objects_.
      madeObjects_.Add(thisGameObject);
    }
  }




  // load したときにリセットを行うときに使う
  public void ResetJson(string dimension, string sky = "bluesky")
  {
    // json_ is rebuilt around the same objects_ instance, now cleared, so the "objects" entry
    // stays shared with objects_.
    json_.Clear();
    objects_.Clear();
    json_.Add("dimension", dimension);
    json_.Add("sky", sky);
    json_.Add("objects", objects_);

    // Every placed object is destroyed. The frames were never added to madeObjects_, so the grid
    // stays.
    for (var i = 0; i < madeObjects_.Count; i++)
    {
      Destroy(madeObjects_[i]);
    }

    madeObjects_.Clear();
  }



/*
 右下の画面変更の処理
*/


  // 右下部分の入れ物の変更
  public void ChangeRightPanels()
  {
    // Cycles through the panels; with three panels, index 2 moves to 3 and wraps to 0. The chosen
    // panel moves to y 0, the others to y -8600, and each keeps its x.
    rightPanelNumber_++;

    if (rightPanelNumber_ >= rightPanels_.Length)
    {
      rightPanelNumber_ = 0;
    }

    for (var p = 0; p < rightPanels_.Length; p++)
    {
      if (rightPanelNumber_ == p)
      {
        float x = rightPanels_[p].transform.localPosition.x;

        rightPanels_[p].transform.localPosition = new Vector2(x, 0);
      }
      else
      {
        float x = rightPanels_[p].transform.localPosition.x;

        rightPanels_[p].transform.localPosition = new Vector2(x, -8600);
      }
    }
  }


  public void AddLiftDestination(Vector3 destinationPosition)
  {
    // Nothing happens until a lift has been placed or loaded.
    if (beforeLift_ == null)
    {
      return;
    }


    // Searches from the end, where the most recent lift was added, to find the objects_ entry that
    // pairs with beforeLift_.
    for (var i = madeObjects_.Count - 1; i >= 0; i--)
    {
      if (madeObjects_[i] == beforeLift_)
      {
        // Invariant culture writes decimal points as dots whatever the locale, so (1.5, 2, 0)
        // becomes "1.5,2,0".
        var materialAdd = destinationPosition.x.ToString(CultureInfo.InvariantCulture) + "," + destinationPosition.y.ToString(CultureInfo.InvariantCulture) + "," + destinationPosition.z.ToString(CultureInfo.InvariantCulture);

        string material;

        try
        {
          // A lift's material text holds its destinations. A value that fails the cast counts as
          // "null".
          material = (string)((Dictionary<string, object>)objects_[i])["material"];
        }
        catch
        {
          material = "null";
        }

        // "null" means no destinations yet. Otherwise the new one is appended: "1,2,0" becomes
        // "1,2,0,1.5,2,0", three numbers per destination.
        if (material == "null")
        {
          material = materialAdd;
        }
        else
        {
          material = material + "," + materialAdd;
        }

        ((Dictionary<string, object>)objects_[i])["material"] = material;

        // The Lift component also gets the destination, alongside the text saved in its entry.
        beforeLift_.GetComponent<Lift>().AddTransparentDestination(destinationPosition);

        break;
      }
    }
  }
}
