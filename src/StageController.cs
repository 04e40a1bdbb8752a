/*
 * Builds a stage from a JSON stage description. The text is parsed with MiniJSON, and a 2D or 3D
 * camera prefab is spawned according to its "dimension" key. The GameController is given the
 * dimension and the sky, and LoadObjects instantiates one prefab for each entry in "objects". In
 * the StageSelect scene, Start does all of this at once from text supplied by StageSelect2;
 * elsewhere, the Starts coroutine first reads the file from streaming assets or
 * persistentDataPath, and Button.CallStageController is one caller of it. Both paths use
 * gameController_, which only Start assigns, so Starts must run after Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
public class StageController : MonoBehaviour
{
    /// <summary>
    /// Prefabs indexed by object kind in LoadObjects (0 cube, 1 orcle, 2 player, 3 door, 4 slope,
    /// and so on up to 19 cloud), so the array needs at least 20 entries in exactly that order.
    /// </summary>
    [SerializeField] GameObject[] prefabs_;

    /// <summary>
    /// Index 0 is the camera spawned for a "2d" stage; index 1 is used for any other dimension
    /// value.
    /// </summary>
    [SerializeField] GameObject[] cameras_;

    /// <summary>
    /// Found by name in Start; it stays null until Start has run, and both loading paths depend on
    /// it.
    /// </summary>
    private GameObject gameController_;

    /// <summary>
    /// Copy of the stage's "dimension" value, which is also written to the GameController.
    /// </summary>
    public string dimension_;

    string filePath_;

    /// <summary>
    /// Stage file that Starts reads when it is called without a file name; Start overwrites it in
    /// the StageSelect scene, and LoadObjects tests it to decide whether to show spinHere_.
    /// </summary>
    public string fileName_ = "stage_select.athc2d";

    /// <summary>
    /// Raw JSON text of the most recently loaded stage.
    /// </summary>
    private string result_ = string.Empty;

    /// <summary>
    /// Holds the doors created from "door" entries in the JSON; the doors generated for saved stage
    /// files at the end of LoadObjects are not added here.
    /// </summary>
    public List<GameObject> doors_ = new List<GameObject>();

    bool isFirstUpdate_ = true;

    [SerializeField] GameObject[] uisInStageSelect_;

    [SerializeField] GameObject canvas_;

    [SerializeField] GameObject spinHere_;

    [SerializeField] GameObject oddCamera_;

    //--------------------------------------------------------
    //Name  :Start()
    //Task  :Command operation prior to the first frame update
    //Input :Nothing
    //Output:Nothing
    //--------------------------------------------------------
    void Start()
    {
        //Search for GameController
        gameController_ = GameObject.Find("GameController");

        // Only the stage select scene builds itself on start; other scenes wait until Starts is
        // called.
        if (Application.loadedLevelName == "StageSelect")
        {
            // The GameController chooses which stage select file to use; it is stored in fileName_
            // so that LoadObjects can check it later.
            fileName_ = gameController_.GetComponent<GameController>().WhichStageSelectRead();

            // Here the JSON text is obtained directly from StageSelect2, unlike Starts, which has
            // to wait on a file-reading coroutine.
            result_ = StageSelect2.GetStageSelect(fileName_);

            //Convert to dictionary type
            IDictionary json = Json.Deserialize(result_) as IDictionary;

            dimension_ = (string)json["dimension"];

            // Only the exact string "2d" selects the 2D camera; "3d" or any other value takes the
            // else branch.
            if (dimension_ == "2d")
            {   //Instantiate
                Instantiate(cameras_[0]);
            }
            else
            {   //Instantiate
                Instantiate(cameras_[1]);
            }

            // The dimension and sky are set on the GameController before LoadObjects runs, so they
            // are already in place when the stage objects spawn.
            gameController_.GetComponent<GameController>().dimension_
                = dimension_;

            gameController_.GetComponent<GameController>().
                ChangeSky((string)json["sky"]);

            //objectをリストに変換する
            IList objects = json["objects"] as IList;

            // Same final step as in Starts: the entries are turned into scene objects.
            LoadObjects(objects);
        }
    }

    //--------------------------------------------------------
    //Name  :LoadObjects()
    //Task  :Calling a method according to the argument, placing it in the world
    //Input :objects...List with contents of objects key in dictionary
    //Output:Nothing
    //--------------------------------------------------------
    void LoadObjects(IList objects)
    {
        // Each entry is expected to carry the keys name, material, position and scale, with
        // rotation optional. The material string means different things per kind: a material for
        // cube and slope, a stage name for door and key, a nature for heart, and destinations for
        // lift.
        foreach (var value in objects)
        {
            var entry = (IDictionary)value;

            string name = (string)entry["name"];

            string material = (string)entry["material"];

            //Object position
            var position = entry["position"] as IList;

            // MiniJSON gives whole numbers as long and decimals as double. Unboxing a boxed long
            // as double throws, so the catch reads it as long instead. For example, [1, 2.5, 0]
            // yields 1 via the catch, 2.5 via the try, and 0 via the catch.
            float[] pos = new float[3];

            for (int i = 0; i < 3; i++)
            {
                try
                {
                    pos[i] = (float)((double)position[i]);
                }
                catch
                {
                    pos[i] = (long)position[i];
                }
            }

            Vector3 position_ = new Vector3(pos[0], pos[1], pos[2]);

            //Object scale
            IList scale = entry["scale"] as IList;

            float[] sca = new float[3];

            for (int i = 0; i < 3; i++)
            {
                try
                {
                    sca[i] = (float)((double)scale[i]);
                }
                catch
                {
                    sca[i] = (long)scale[i];
                }
            }
            Vector3 scale_ = new Vector3(sca[0], sca[1], sca[2]);

            //Object rotation
            float rotation;

            // Only an integer rotation is accepted. A decimal value (boxed as double) or a missing
            // key makes the cast throw, and the rotation becomes 0. For example, 90 gives 90
            // degrees, while 45.5 gives 0.
            try
            {
                rotation = (long)entry["rotation"];
            }
            catch
            {
                rotation = 0;
            }

            // Each case spawns its prefab with the prefab's own rotation and then adds the
            // rotation about the Y axis. A name that matches no case creates nothing, and the loop
            // moves on to the next entry.
            switch (name)
            {
                case "cube":

                    GameObject cube
                        = Instantiate(prefabs_[0],
                                      position_,
                                      prefabs_[0].transform.rotation) as GameObject;

                    // For cube, scale_ is passed only to SetProperties before InstanciateStart;
                    // the transform's localScale is not changed here.
                    cube.GetComponent<Cube>().
                        SetProperties(material,
                                      position_,
                                      scale_);

                    //It is necessary to manage it separately, here I did.  
                    cube.GetComponent<Cube>().InstanciateStart();

                    //Object rotation
                    cube.transform.eulerAngles += new Vector3(0, rotation, 0);

                    break;

                case "orcle":

                    GameObject orcle
                        = Instantiate(prefabs_[1],
                                      position_,
                                      prefabs_[1].transform.rotation) as GameObject;

                    //object rotation
                    orcle.transform.eulerAngles += new Vector3(0, rotation, 0);

                    break;
                case "player":

                    GameObject player
                        = Instantiate(prefabs_[2],
                                      position_,
                                      prefabs_[2].transform.rotation) as GameObject;

                    player.name = "Player";

                    //Object rotation
                    player.transform.eulerAngles += new Vector3(0, rotation, 0);

                    break;
                case "door":

                    GameObject door
                        = Instantiate(prefabs_[3],
                                      position_,
                                      prefabs_[3].transform.rotation) as GameObject;

                    // For a door, the JSON material string is used as the name of the stage the
                    // door leads to, and the door is also tracked in doors_.
                    door.GetComponent<Door>().stageName_ = material;

                    doors_.Add(door);

                    //Object rotation
                    door.transform.eulerAngles += new Vector3(0, rotation, 0);

                    break;
                case "slope":

                    GameObject slope = Instantiate
                                       (
                                            prefabs_[4],
                                            position_,
                                            prefabs_[4].transform.rotation
                                        ) as GameObject;

                    // The slope prefab carries a Cube component and is set up through the same two
                    // calls as a cube.
                    slope.GetComponent<Cube>().SetProperties(material, position_, scale_);
                    slope.GetComponent<Cube>().InstanciateStart();
                    //As well as cubes, it is necessary to do it separately, so it is done here

                    //Object rotation
                    slope.transform.eulerAngles += new Vector3(0, rotation, 0);

                    break;

                case "lift":

                    GameObject lift = Instantiate(prefabs_[5], position_,
                    prefabs_[5].transform.rotation) as GameObject;

                    lift.GetComponent<Lift>().SetUpOfDestinations(material);

                    // A lift multiplies only x and z by the stage scale and keeps the prefab's y.
                    // For example, a prefab scale of (1, 0.2, 1) with scale [3, 5, 2] becomes (3,
                    // 0.2, 2).
                    lift.transform.localScale = new Vector3(
                    lift.transform.localScale.x * scale_.x,
                    lift.transform.localScale.y,
                    lift.transform.localScale.z * scale_.z);

                    //Object rotation
                    lift.transform.eulerAngles += new Vector3(0, rotation, 0);

                    break;

                case "oiseau":

                    GameObject oiseau
                    = Instantiate(prefabs_[6],
                          position_,
                          prefabs_[6].transform.rotation) as GameObject;

                    //object rotation
                    oiseau.transform.eulerAngles += new Vector3(0, rotation, 0);

                    break;

                case "wizad":

                    GameObject wizad
                    = Instantiate(prefabs_[7],
                          position_,
                          prefabs_[7].transform.rotation) as GameObject;

                    //object rotation
                    wizad.transform.eulerAngles += new Vector3(0, rotation, 0);

                    break;

                case "big_orcle":

                    GameObject big_orcle
                    = Instantiate(prefabs_[8],
                            position_,
                            prefabs_[8].transform.rotation) as GameObject;

                    //object rotation
                    big_orcle.transform.eulerAngles += new Vector3(0, rotation, 0);

                    break;

                case "key":

                    GameObject key
                    = Instantiate(prefabs_[9],
                        position_,
                        prefabs_[9].transform.rotation) as GameObject;

                    // As with doors, a key takes the material string as its stage name.
                    key.GetComponent<Key>().stageName_ = material;

                    //object rotation
                    key.transform.eulerAngles += new Vector3(0, rotation, 0);

                    break;

                case "heart":

                    GameObject heart =
                    Instantiate(prefabs_[10],
                            position_,
                            prefabs_[10].transform.rotation) as GameObject;

                    // A heart takes the material string as its nature_.
                    heart.GetComponent<Heart>().nature_ = material;

                    //object rotation
                    heart.transform.eulerAngles += new Vector3(0, rotation, 0);

                    break;

                case "crag":

                    GameObject crag =
                    Instantiate(prefabs_[11],
                            position_,
                            prefabs_[11].transform.rotation) as GameObject;

                    //object rotation
                    crag.transform.eulerAngles += new Vector3(0, rotation, 0);

                    break;

                case "crag_dummy":

                    GameObject crag_dummy =
                    Instantiate(prefabs_[12],
                            position_,
                            prefabs_[12].transform.rotation) as GameObject;

                    //object rotation
                    crag_dummy.transform.eulerAngles += new Vector3(0, rotation, 0);

                    break;

                case "spin_sword":

                    GameObject spin_sword =
                    Instantiate(prefabs_[13],
                            position_,
                            prefabs_[13].transform.rotation) as GameObject;

                    //object rotation
                    spin_sword.transform.eulerAngles += new Vector3(0, rotation, 0);

                    break;

                case "dasher":

                    GameObject dasher =
                    Instantiate(prefabs_[14],
                            position_,
                            prefabs_[14].transform.rotation) as GameObject;

                    //object rotation
                    dasher.transform.eulerAngles += new Vector3(0, rotation, 0);

                    break;

                case "sandstorm":

                    GameObject sandstorm =
                    Instantiate(prefabs_[15],
                            position_,
                            prefabs_[15].transform.rotation) as GameObject;

                    //object rotation
                    sandstorm.transform.eulerAngles += new Vector3(0, rotation, 0);

                    break;

                case "guardian":

                    GameObject guardian =
                    Instantiate(prefabs_[16],
                            position_,
                            prefabs_[16].transform.rotation) as GameObject;

                    //object rotation
                    guardian.transform.eulerAngles += new Vector3(0, rotation, 0);

                    break;

                case "torch":

                    GameObject torch
                    = Instantiate(prefabs_[17],
                          position_,
                          prefabs_[17].transform.rotation) as GameObject;

                    //object rotation
                    torch.transform.eulerAngles += new Vector3(0, rotation, 0);

                    break;

                case "ball":

                    GameObject ball =
                    Instantiate(prefabs_[18],
                            position_,
                            prefabs_[18].transform.rotation) as GameObject;

                    //object rotation
                    ball.transform.eulerAngles += new Vector3(0, rotation, 0);

                    break;

                case "cloud":

                    GameObject cloud =
                    Instantiate(prefabs_[19],
                            position_,
                            prefabs_[19].transform.rotation) as GameObject;

                    // Unlike lift, a cloud multiplies all three axes of the prefab scale by the
                    // stage scale.
                    cloud.transform.localScale
                        = new Vector3(cloud.transform.localScale.x * scale_.x,
                                      cloud.transform.localScale.y * scale_.y,
                                      cloud.transform.localScale.z * scale_.z);

                    //rotation
                    cloud.transform.eulerAngles += new Vector3(0, rotation, 0);

                    break;

            }//switch END

        }//foreach END

        // After the JSON objects are placed, the stage select screen gets an extra platform for
        // every file in persistentDataPath whose name matches *.athc*.
        if (Application.loadedLevelName == "StageSelect")
        {
            //Create a door with a floor for each saved stage file

            var files = Directory.GetFiles(Application.persistentDataPath, "*.athc*");

            for(int i = 0; i < files.Length; ++i)
            {
                for(int j = 0; j < 3; ++j)
                {
                    // Each saved file gets three grass cubes, placed leftward from x = -5. File i,
                    // cube j sits at x = -5 - 3i - j; for example, file 1 uses x = -8, -9 and -10,
                    // so rows for different files do not overlap.
                    GameObject cube = Instantiate(prefabs_[0],
                        new Vector3(-5 - i * 3 - j, 0, 0), prefabs_[0].transform.rotation) as GameObject;

                    // The position given to SetProperties is the one the cube was placed at.
                    cube.GetComponent<Cube>().SetProperties(
                        "grass",
                        new Vector3(-5.0f - i * 3 - j, 0, 0),
                        new Vector3(1, 1, 1));

                    cube.GetComponent<Cube>().InstanciateStart();
                }

                    // The door stands at y = 2 above the middle cube of its row; for file 0 that
                    // is x = -6.
                    GameObject door = Instantiate(prefabs_[3],
                        new Vector3(-5 - i * 3 - 1, 2, 0), prefabs_[3].transform.rotation) as GameObject;

                // The door stores only the file name, without the directory, so it matches the
                // name that Starts combines with persistentDataPath.
                door.GetComponent<Door>().stageName_ = Path.GetFileName(files[i]);
            }
        }


        // The stage select UI elements are switched on after every load, whichever of the two
        // paths called this method.
        foreach (var ui in uisInStageSelect_)
        {
            ui.SetActive(true);
        }

        // This checks the field fileName_, not the name passed to Starts, so it reflects the stage
        // select file chosen in Start or the default.
        if (fileName_.Contains("tutorial_select.athc2d"))
        {
            spinHere_.SetActive(true);
        }
    }

    //---------------------------------------------------------
    //Name  :Starts()
    //Task  :Load data file and call load method
    //Input :fileName...File name to be read
    //Output:Nothing
    //---------------------------------------------------------
    public IEnumerator Starts(string fileName = "..", bool isOriginalData = false)
    {
        //If no file name is given...
        if (fileName == "..")
        {
            //Set the file path
            filePath_ =
                   Path.Combine(Application.streamingAssetsPath, fileName_);
        }

        // This bool is true if it is first comes in the tutorial.
        // For the same file name,  stream data of assets should be read.
        else if (!isOriginalData)
        {
            //Set the file path
            filePath_
                    = Path.Combine(Application.persistentDataPath, fileName);
        }
        else
        {
            //Set the file path of a file with the same name as the data
            //    saved in persistentDataPath.
            string originalFilePath = Application.streamingAssetsPath + "/" + fileName;

            //Read
            var www = new WWW(originalFilePath);

            //Wait until file is loaded
            yield return www;

            //Temporarily save the file read at www
            //            as a temporary file in persistentDataPath
            filePath_ = Application.persistentDataPath + "/.tmp";

            //Write
            File.WriteAllBytes(filePath_, www.bytes);
        }//else END

        //Read the file
        IEnumerator readText = FileIO.ReadText(filePath_);

        // One coroutine drives ReadText and is waited on; Current then holds the file text.
        //Wait until file is loaded
        yield return StartCoroutine(readText);

        result_ = (string)readText.Current;

        // Only in the isOriginalData branch is filePath_ the .tmp copy, so only that file is
        // deleted once its text is in result_; files read in the other branches are kept.
        if (isOriginalData)
        {
            //Deleting temporary save files
            File.Delete(filePath_);
        }

        //Convert to dictionary type
        IDictionary json = Json.Deserialize(result_) as IDictionary;

        // From here on, the steps match those in Start: choose the camera, inform the
        // GameController, then place the objects.
        dimension_ = (string)json["dimension"];

        if (dimension_ == "2d")
        {   //camara prefab instanciate
            Instantiate(cameras_[0]);
        }
        else
        {   //camara prefab instanciate
            Instantiate(cameras_[1]);
        }

        gameController_.GetComponent<GameController>().dimension_
            = dimension_;

        gameController_.GetComponent<GameController>().
            ChangeSky((string)json["sky"]);

        //Convert objects to list
        IList objects = json["objects"] as IList;

        LoadObjects(objects);
    }

    void Update()
    {
    }

    /// <summary>
    /// Waits ten frames, yielding null once per frame, then starts Starts with its defaults, so
    /// fileName_ is read from streaming assets.
    /// </summary>
    private IEnumerator IntervalStarts()
    {
        int i = 0;
        while (i < 10)
        {
            yield return null;
            i++;
        }

        StartCoroutine(Starts());
    }
}
