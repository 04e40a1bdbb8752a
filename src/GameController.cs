/*
 * Keeps game progress and settings in one object that survives scene loads, and steers scene
 * changes between Title, StageSelect, Play, Create and Ads. Start reads the encrypted save.dat
 * into saveJson_, or writes a default one, copies its flags into the option and first-time
 * dictionaries, fills in missing keys and writes the file back. Later changes go through
 * WriteSaveData, which copies the fields into saveJson_ before encrypting. GraduallyDarken,
 * GameOver and GameClear set route flags and start a fade counter. Update advances the fade, loads
 * the next scene and, once that scene's objects exist, starts the stage or restores the player,
 * once per visit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{
    [SerializeField]
    private Material[] skyboxes_;

    /// <summary>
    /// Set to "2d" in every frame spent in StageSelect, and appended to the stage file name when
    /// Play is entered from Create.
    /// </summary>
    public string dimension_;

    /// <summary>
    /// darkCount and lightCount are 0 while no fade runs; a caller raises one to 1, and Update then
    /// raises it once per frame and loads the next scene when it reaches 20.
    /// </summary>
    private int darkCount;
    private int lightCount;
    private GameObject darkPanel_;
    private GameObject lightPanel_;

    /// <summary>
    /// Stage to open in Play; GraduallyDarken may append an .athc2d or .athc3d suffix, and
    /// GameClear uses the value as the save key of the cleared stage.
    /// </summary>
    private string stageName_ = string.Empty;
    /// <summary>
    /// The isTransferedTo flags record which route led into the current scene; Update reads them to
    /// pick what to load, and GameOver and GameClear read them to pick where to return.
    /// </summary>
    private bool isTransferedToPlayFromCreate_;
    private bool isTransferedToCreateFromPlay_;
    private bool isTransferedToStageSelectFromPlay_;
    private bool isTransferedToPlayFromStageSelect_;

    /// <summary>
    /// Set once Update has done its one-time work for the loaded scene; each is cleared in any
    /// frame where another scene is loaded.
    /// </summary>
    private bool isPlayNow_;
    private bool isCreateNow_;
    private bool isStageSelectNow_;

    /// <summary>
    /// Position passed to GraduallyDarken, put back on the Player when the game returns to
    /// StageSelect from Play.
    /// </summary>
    private Vector3 playerPosition_;

    /// <summary>
    /// Falls by one per game over reached from StageSelect; at 0 or below, Update shows the Ads
    /// scene and draws a new value.
    /// </summary>
    private int adsNumber_;
    /// <summary>
    /// Total ads seen; CanCreateThisObject compares it with
    /// ConstantValues.numbersOfSeeingAdsToGetNewPart to unlock parts.
    /// </summary>
    public int adsCount_;

    public static int fallLine = -100;

    /// <summary>
    /// Whole save as key to string value. Stage keys hold "0" or "1", except Lift Lift and Big
    /// Desert, whose two characters are set apart by a normal and a hidden clear in GameClear.
    /// </summary>
    private Dictionary<string, object> saveJson_ = new Dictionary<string, object>();

    /// <summary>
    /// Every option key exists from the start, so the indexer reads in ReadSaveData and
    /// WriteSaveData never miss; the save stores each as "1" or "0".
    /// </summary>
    public Dictionary<ConstantValues.Options, bool> options_ = new Dictionary<ConstantValues.Options, bool>
    {
        {ConstantValues.Options.UseManualModeInCreate, false},
        {ConstantValues.Options.InvertCameraRotation, false},
        {ConstantValues.Options.FastestQuality, false},
        {ConstantValues.Options.SimpleQuality, false},
        {ConstantValues.Options.GreatQuality, false}
    };

    public Dictionary<ConstantValues.First, bool> firsts_ = new Dictionary<ConstantValues.First, bool>
    {
        {ConstantValues.First.Play, false},
        {ConstantValues.First.Create, false}
    };

    private void Awake()
    {
        // Keeps this object, and the save data it holds, alive across the scene loads it triggers.
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        StartCoroutine(ReadSaveData());
        // Title is requested right after ReadSaveData starts, without waiting for the coroutine to
        // finish.
        Application.LoadLevel("Title");
    }

    private IEnumerator ReadSaveData()
    {
        if (!File.Exists(Path.Combine(Application.persistentDataPath, "save.dat")))
        {
            // With no save file, defaults are built and written and the reading below is skipped.
            WriteFirstSaveData();
            yield break;
        }
        IEnumerator readText = FileIO.ReadText(Path.Combine(Application.persistentDataPath, "save.dat"));
        // The reader runs as one coroutine and is waited on; the text is taken from Current once it
        // finishes.
        yield return StartCoroutine(readText);
        string result = (string)readText.Current;
        // The file holds the Base64 text of the encrypted JSON that WriteSaveData writes.
        string decryptedResult = AES.Decrypt(result);
        saveJson_ = (Dictionary<string, object>)MiniJSON.Json.Deserialize(decryptedResult);
        adsNumber_ = int.Parse((string)saveJson_["Ads Number"]);
        // Each read below falls back to false or 0 when its key is missing or the value isn't a
        // string, since the indexer or the cast throws; CheckContentsOfSaveData then adds any
        // missing key.
        try
        {
            adsCount_ = int.Parse((string)saveJson_["Ads Count"]);
        }
        catch
        {
            adsCount_ = 0;
        }

        try
        {
            // A flag is true only for the exact string "1"; any other value gives false.
            options_[ConstantValues.Options.UseManualModeInCreate] = (string)saveJson_["Use Manual Mode in Create"] == "1";
        }
        catch
        {
            options_[ConstantValues.Options.UseManualModeInCreate] = false;
        }
        try
        {
            options_[ConstantValues.Options.InvertCameraRotation] = (string)saveJson_["Invert Camera Rotation"] == "1";
        }
        catch
        {
            options_[ConstantValues.Options.InvertCameraRotation] = false;
        }
        try
        {
            // The quality options and the first-time flags are keyed by the names in
            // ConstantValues.options_ and ConstantValues.firsts_, which WriteSaveData and
            // CheckContentsOfSaveData also use.
            options_[ConstantValues.Options.FastestQuality] = (string)saveJson_[ConstantValues.options_[ConstantValues.Options.FastestQuality]] == "1";
        }
        catch
        {
            options_[ConstantValues.Options.FastestQuality] = false;
        }
        try
        {
            options_[ConstantValues.Options.SimpleQuality] = (string)saveJson_[ConstantValues.options_[ConstantValues.Options.SimpleQuality]] == "1";
        }
        catch
        {
            options_[ConstantValues.Options.SimpleQuality] = false;
        }
        try
        {
            options_[ConstantValues.Options.GreatQuality] = (string)saveJson_[ConstantValues.options_[ConstantValues.Options.GreatQuality]] == "1";
        }
        catch
        {
            options_[ConstantValues.Options.GreatQuality] = false;
        }

        try
        {
            firsts_[ConstantValues.First.Play] = (string)saveJson_[ConstantValues.firsts_[ConstantValues.First.Play]] == "1";
        }
        catch
        {
            firsts_[ConstantValues.First.Play] = false;
        }
        try
        {
            firsts_[ConstantValues.First.Create] = (string)saveJson_[ConstantValues.firsts_[ConstantValues.First.Create]] == "1";
        }
        catch
        {
            firsts_[ConstantValues.First.Create] = false;
        }

        // Later code indexes saveJson_ directly, for example saveJson_["Grass Fort"], so every
        // expected key must exist before this coroutine ends.
        CheckContentsOfSaveData();
    }

    /// <summary>
    /// Called only while saveJson_ is still empty; Add throws on a duplicate key, so this can't run
    /// over a loaded save.
    /// </summary>
    private void WriteFirstSaveData()
    {
        saveJson_.Add("First 2D Stage", "0");
        saveJson_.Add("First 3D Stage", "0");
        // Lift Lift and Big Desert start as "00", one mark for a normal clear and one for a hidden
        // clear.
        saveJson_.Add("Lift Lift", "00");
        saveJson_.Add("Green Hill", "0");
        saveJson_.Add("Grass Fort", "0");
        saveJson_.Add("Orcles", "0");
        saveJson_.Add("Look for Rocks", "0");
        saveJson_.Add("Magical Lift", "0");
        saveJson_.Add("Climbing", "0");
        saveJson_.Add("Big Desert", "00");
        saveJson_.Add("Guardian at Dusk", "0");
        saveJson_.Add("Big Big Big Desert", "0");
        saveJson_.Add(ConstantValues.stages_[ConstantValues.Stages.GoToTheSky], "0");

        // The first countdown before an ad is 5 game overs.
        adsNumber_ = 5;
        saveJson_.Add("Ads Number", adsNumber_.ToString());
        adsCount_ = 0;
        saveJson_.Add("Ads Count", adsCount_.ToString());

        options_[ConstantValues.Options.UseManualModeInCreate] = false;
        saveJson_.Add("Use Manual Mode in Create", options_[ConstantValues.Options.UseManualModeInCreate] ? "1" : "0");
        options_[ConstantValues.Options.InvertCameraRotation] = false;
        saveJson_.Add("Invert Camera Rotation", options_[ConstantValues.Options.InvertCameraRotation] ? "1" : "0");
        options_[ConstantValues.Options.FastestQuality] = false;
        saveJson_.Add(ConstantValues.options_[ConstantValues.Options.FastestQuality], options_[ConstantValues.Options.FastestQuality] ? "1" : "0");
        options_[ConstantValues.Options.SimpleQuality] = false;
        saveJson_.Add(ConstantValues.options_[ConstantValues.Options.SimpleQuality], options_[ConstantValues.Options.SimpleQuality] ? "1" : "0");
        options_[ConstantValues.Options.GreatQuality] = false;
        saveJson_.Add(ConstantValues.options_[ConstantValues.Options.GreatQuality], options_[ConstantValues.Options.GreatQuality] ? "1" : "0");

        firsts_[ConstantValues.First.Play] = false;
        saveJson_.Add(ConstantValues.firsts_[ConstantValues.First.Play], firsts_[ConstantValues.First.Play] ? "1" : "0");
        firsts_[ConstantValues.First.Create] = false;
        saveJson_.Add(ConstantValues.firsts_[ConstantValues.First.Create], firsts_[ConstantValues.First.Create] ? "1" : "0");

        WriteSaveData();
    }

    /// <summary>
    /// Adds each expected key that is missing, with the default WriteFirstSaveData uses; keys
    /// already present keep their values. Ads Number isn't checked here, but WriteSaveData writes
    /// it from adsNumber_.
    /// </summary>
    private void CheckContentsOfSaveData()
    {
        if (!saveJson_.ContainsKey("First 2D Stage"))
        {
            saveJson_.Add("First 2D Stage", "0");
        }
        if (!saveJson_.ContainsKey("First 3D Stage"))
        {
            saveJson_.Add("First 3D Stage", "0");
        }
        if (!saveJson_.ContainsKey("Lift Lift"))
        {
            saveJson_.Add("Lift Lift", "00");
        }
        if (!saveJson_.ContainsKey("Green Hill"))
        {
            saveJson_.Add("Green Hill", "0");
        }
        if (!saveJson_.ContainsKey("Grass Fort"))
        {
            saveJson_.Add("Grass Fort", "0");
        }
        if (!saveJson_.ContainsKey("Orcles"))
        {
            saveJson_.Add("Orcles", "0");
        }
        if (!saveJson_.ContainsKey("Look for Rocks"))
        {
            saveJson_.Add("Look for Rocks", "0");
        }
        if (!saveJson_.ContainsKey("Magical Lift"))
        {
            saveJson_.Add("Magical Lift", "0");
        }
        if (!saveJson_.ContainsKey("Climbing"))
        {
            saveJson_.Add("Climbing", "0");
        }
        if (!saveJson_.ContainsKey("Big Desert"))
        {
            saveJson_.Add("Big Desert", "00");
        }
        if (!saveJson_.ContainsKey("Guardian at Dusk"))
        {
            saveJson_.Add("Guardian at Dusk", "0");
        }
        if (!saveJson_.ContainsKey("Big Big Big Desert"))
        {
            saveJson_.Add("Big Big Big Desert", "0");
        }
        if (!saveJson_.ContainsKey(ConstantValues.stages_[ConstantValues.Stages.GoToTheSky]))
        {
            saveJson_.Add(ConstantValues.stages_[ConstantValues.Stages.GoToTheSky], "0");
        }

        if (!saveJson_.ContainsKey("Ads Count"))
        {
            adsCount_ = 0;
            saveJson_.Add("Ads Count", adsCount_.ToString());
        }

        if (!saveJson_.ContainsKey("Use Manual Mode in Create"))
        {
            options_[ConstantValues.Options.UseManualModeInCreate] = false;
            saveJson_.Add("Use Manual Mode in Create", options_[ConstantValues.Options.UseManualModeInCreate] ? "1" : "0");
        }

        if (!saveJson_.ContainsKey("Invert Camera Rotation"))
        {
            options_[ConstantValues.Options.InvertCameraRotation] = false;
            saveJson_.Add("Invert Camera Rotation", options_[ConstantValues.Options.InvertCameraRotation] ? "1" : "0");
        }

        if (!saveJson_.ContainsKey(ConstantValues.options_[ConstantValues.Options.FastestQuality]))
        {
            options_[ConstantValues.Options.FastestQuality] = false;
            saveJson_.Add(ConstantValues.options_[ConstantValues.Options.FastestQuality], options_[ConstantValues.Options.FastestQuality] ? "1" : "0");
        }

        if (!saveJson_.ContainsKey(ConstantValues.options_[ConstantValues.Options.SimpleQuality]))
        {
            options_[ConstantValues.Options.SimpleQuality] = false;
            saveJson_.Add(ConstantValues.options_[ConstantValues.Options.SimpleQuality], options_[ConstantValues.Options.SimpleQuality] ? "1" : "0");
        }

        if (!saveJson_.ContainsKey(ConstantValues.options_[ConstantValues.Options.GreatQuality]))
        {
            options_[ConstantValues.Options.GreatQuality] = false;
            saveJson_.Add(ConstantValues.options_[ConstantValues.Options.GreatQuality], options_[ConstantValues.Options.GreatQuality] ? "1" : "0");
        }

        if (!saveJson_.ContainsKey(ConstantValues.firsts_[ConstantValues.First.Play]))
        {
            // A missing first-play flag counts as set when First 2D Stage is cleared, so
            // WhichStageSelectRead won't send that save back to the tutorial.
            if ((string)saveJson_["First 2D Stage"] == "1")
            {
                firsts_[ConstantValues.First.Play] = true;
            }
            else
            {
                firsts_[ConstantValues.First.Play] = false;
            }
            saveJson_.Add(ConstantValues.firsts_[ConstantValues.First.Play], firsts_[ConstantValues.First.Play] ? "1" : "0");
        }

        if (!saveJson_.ContainsKey(ConstantValues.firsts_[ConstantValues.First.Create]))
        {
            // A missing first-create flag counts as set when either temporary Create file exists
            // in persistentDataPath.
            if (File.Exists(Path.Combine(Application.persistentDataPath, ".temp.athc2d")) || File.Exists(Path.Combine(Application.persistentDataPath, ".temp.athc3d")))
            {
                firsts_[ConstantValues.First.Create] = true;
            }
            else
            {
                firsts_[ConstantValues.First.Create] = false;
            }
            saveJson_.Add(ConstantValues.firsts_[ConstantValues.First.Create], firsts_[ConstantValues.First.Create] ? "1" : "0");
        }

        WriteSaveData();
    }

    /// <summary>
    /// Copies adsNumber_, adsCount_ and the option and first-time flags into saveJson_ before
    /// serializing, so callers only change the fields. Stage clear marks are written into saveJson_
    /// directly by GameClear. The JSON is encrypted with AES.EnCrypt and written as save.dat.
    /// </summary>
    public void WriteSaveData()
    {
        saveJson_["Ads Number"] = adsNumber_.ToString();
        saveJson_["Ads Count"] = adsCount_.ToString();

        saveJson_["Use Manual Mode in Create"] = options_[ConstantValues.Options.UseManualModeInCreate] ? "1" : "0";
        saveJson_["Invert Camera Rotation"] = options_[ConstantValues.Options.InvertCameraRotation] ? "1" : "0";
        saveJson_[ConstantValues.options_[ConstantValues.Options.FastestQuality]] = options_[ConstantValues.Options.FastestQuality] ? "1" : "0";
        saveJson_[ConstantValues.options_[ConstantValues.Options.SimpleQuality]] = options_[ConstantValues.Options.SimpleQuality] ? "1" : "0";
        saveJson_[ConstantValues.options_[ConstantValues.Options.GreatQuality]] = options_[ConstantValues.Options.GreatQuality] ? "1" : "0";

        saveJson_[ConstantValues.firsts_[ConstantValues.First.Play]] = firsts_[ConstantValues.First.Play] ? "1" : "0";
        saveJson_[ConstantValues.firsts_[ConstantValues.First.Create]] = firsts_[ConstantValues.First.Create] ? "1" : "0";

        string str = MiniJSON.Json.Serialize(saveJson_);
        string encrypted = AES.EnCrypt(str);
        FileIO.WriteText("save.dat", encrypted);
    }

    public string WhichStageSelectRead()
    {
        // Checks run in order: the tutorial until the first-play flag is "1", then Guardian at
        // Dusk, then Grass Fort. Example: first play "1", Guardian at Dusk "0" and Grass Fort "1"
        // give stage_select2.athc2d.
        if ((string)saveJson_[ConstantValues.firsts_[ConstantValues.First.Play]] == "0")
        {
            return "tutorial_select.athc2d";
        }
        else if ((string)saveJson_["Guardian at Dusk"] == "1")
        {
            return "stage_select3.athc2d";
        }
        else if ((string)saveJson_["Grass Fort"] == "1")
        {
            return "stage_select2.athc2d";
        }
        else
        {
            return "stage_select.athc2d";
        }
    }

    public int HidedStageOpenState(string stageName)
    {
        // Any name not listed returns 0. Orcles and Big Big Big Desert return 1 until their
        // prerequisite's second mark is set. Grass Fort and Guardian at Dusk return 2 until each
        // of their four prerequisites holds a 1.
        int openState = 1;
        switch (stageName)
        {
            case "Orcles":
                string liftLiftCompleteState = (string)saveJson_["Lift Lift"];
                // Only the second character counts: "01" or "11" opens Orcles, while "10" leaves
                // it at 1.
                if (liftLiftCompleteState == "11" || liftLiftCompleteState == "01")
                {
                    openState = 0;
                }
                break;
            case "Grass Fort":
                string[] grassFortStageStates = new string[4] { (string)saveJson_["First 2D Stage"], (string)saveJson_["First 3D Stage"], (string)saveJson_["Lift Lift"], (string)saveJson_["Green Hill"] };
                bool areGrassFortStagesCleared = true;
                foreach (string stageState in grassFortStageStates)
                {
                    // A value counts as cleared if it holds a 1 anywhere, so "10" and "01" both
                    // pass for two-character stages.
                    if (!stageState.Contains("1"))
                    {
                        areGrassFortStagesCleared = false;
                        break;
                    }
                }
                if (areGrassFortStagesCleared)
                {
                    openState = 0;
                }
                else
                {
                    openState = 2;
                }
                break;
            case "Guardian at Dusk":
                string[] guardianAtDuskStageStates = new string[4] { (string)saveJson_["Look for Rocks"], (string)saveJson_["Magical Lift"], (string)saveJson_["Climbing"], (string)saveJson_["Big Desert"] };
                bool areGuardianAtDuskStagesCleared = true;
                foreach (string stageState in guardianAtDuskStageStates)
                {
                    if (!stageState.Contains("1"))
                    {
                        areGuardianAtDuskStagesCleared = false;
                        break;
                    }
                }
                if (areGuardianAtDuskStagesCleared)
                {
                    openState = 0;
                }
                else
                {
                    openState = 2;
                }
                break;
            case "Big Big Big Desert":
                string bigDesertCompleteState = (string)saveJson_["Big Desert"];
                if (bigDesertCompleteState == "11" || bigDesertCompleteState == "01")
                {
                    openState = 0;
                }
                break;
            default:
                return 0;
        }
        return openState;
    }

    public int GetStageCompleteState(string stageName)
    {
        // Maps a stage's value to 0 when it holds no 1, to 1 when it holds both digits, and to 2
        // when it holds no 0. For example, "0" gives 0, "01" gives 1, and "1" or "11" give 2.
        // Later checks override earlier ones, so an empty value holds neither digit and ends as 2.
        // A name missing from the save gives 0.
        int stageCompleteState = 0;
        if (!saveJson_.ContainsKey(stageName))
        {
            return stageCompleteState;
        }
        string saveData = (string)saveJson_[stageName];
        if (!saveData.Contains("1"))
        {
            stageCompleteState = 0;
        }
        if (saveData.Contains("0") && saveData.Contains("1"))
        {
            stageCompleteState = 1;
        }
        if (!saveData.Contains("0"))
        {
            stageCompleteState = 2;
        }
        return stageCompleteState;
    }

    public bool CanCreateThisObject(string name, string materialName)
    {
        // Names and materials not listed are always allowed. Listed ones need a stage whose value
        // isn't exactly "0", or enough ads seen, and guardian is never allowed.
        bool canCreate = true;
        switch (name)
        {
            case "cube":
                if (materialName == "rocks" || materialName == "dry")
                {
                    if ((string)saveJson_["Grass Fort"] == "0")
                    {
                        canCreate = false;
                    }
                }
                if (materialName == "rocks_carpet" && (string)saveJson_["Orcles"] == "0")
                {
                    canCreate = false;
                }
                // Indexes 0 to 4 of numbersOfSeeingAdsToGetNewPart gate torch, ball, the
                // blue_squares cube, the blue_squares slope and the orcle cube, in that order.
                if (materialName == "blue_squares" && adsCount_ < ConstantValues.numbersOfSeeingAdsToGetNewPart[2])
                {
                    canCreate = false;
                }
                if (materialName == "cloud" && (string)saveJson_["Guardian at Dusk"] == "0")
                {
                    canCreate = false;
                }
                if (materialName == "orcle" && adsCount_ < ConstantValues.numbersOfSeeingAdsToGetNewPart[4])
                {
                    canCreate = false;
                }
                break;
            case "slope":
                if (materialName == "rocks" || materialName == "dry")
                {
                    if ((string)saveJson_["Grass Fort"] == "0")
                    {
                        canCreate = false;
                    }
                }
                if (materialName == "blue_squares" && adsCount_ < ConstantValues.numbersOfSeeingAdsToGetNewPart[3])
                {
                    canCreate = false;
                }
                if (materialName == "cloud" && (string)saveJson_["Guardian at Dusk"] == "0")
                {
                    canCreate = false;
                }
                break;
            case "wizad":
                if ((string)saveJson_["Grass Fort"] == "0")
                {
                    canCreate = false;
                }
                break;
            case "crag":
                if ((string)saveJson_["Grass Fort"] == "0")
                {
                    canCreate = false;
                }
                break;
            case "crag_dummy":
                if ((string)saveJson_["Grass Fort"] == "0")
                {
                    canCreate = false;
                }
                break;
            case "big_orcle":
                if ((string)saveJson_["Guardian at Dusk"] == "0")
                {
                    canCreate = false;
                }
                break;
            case "sky":
                if (materialName == "lightsky" && (string)saveJson_["Orcles"] == "0")
                {
                    canCreate = false;
                }
                if (materialName == "darkbluesky" && (string)saveJson_["Grass Fort"] == "0")
                {
                    canCreate = false;
                }
                if (materialName == "rocksky" && (string)saveJson_["Grass Fort"] == "0")
                {
                    canCreate = false;
                }
                if (materialName == "clearbluesky" && (string)saveJson_["Guardian at Dusk"] == "0")
                {
                    canCreate = false;
                }
                if (materialName == "dusksky" && (string)saveJson_["Guardian at Dusk"] == "0")
                {
                    canCreate = false;
                }
                break;
            case "key":
                if ((string)saveJson_["Grass Fort"] == "0")
                {
                    canCreate = false;
                }
                break;
            case "heart":
                if ((string)saveJson_["Grass Fort"] == "0")
                {
                    canCreate = false;
                }
                break;
            case "spin_sword":
                if ((string)saveJson_["Grass Fort"] == "0")
                {
                    canCreate = false;
                }
                break;
            case "sandstorm":
                if ((string)saveJson_["Big Big Big Desert"] == "0")
                {
                    canCreate = false;
                }
                break;
            case "guardian":
                canCreate = false;
                break;
            case "dasher":
                if ((string)saveJson_["Guardian at Dusk"] == "0")
                {
                    canCreate = false;
                }
                break;
            case "torch":
                if (adsCount_ < ConstantValues.numbersOfSeeingAdsToGetNewPart[0])
                {
                    canCreate = false;
                }
                break;
            case "ball":
                if (adsCount_ < ConstantValues.numbersOfSeeingAdsToGetNewPart[1])
                {
                    canCreate = false;
                }
                break;
            case "cloud":
                if ((string)saveJson_["Guardian at Dusk"] == "0")
                {
                    canCreate = false;
                }
                break;
        }
        return canCreate;
    }

    private void Update()
    {
        if (Application.loadedLevelName == "StageSelect")
        {
            dimension_ = "2d";
        }

        // This check returns at once, so the fade and scene-entry steps are skipped in this frame.
        // Random.Range with ints excludes its upper bound, so the new countdown is 3 to 7.
        if (Application.loadedLevelName == "StageSelect" && adsNumber_ <= 0)
        {
            adsNumber_ = Random.Range(3, 8);
            WriteSaveData();
            Application.LoadLevel("Ads");
            return;
        }

        // The fade to black adds 0.05 alpha per frame. Starting from 1, darkCount reaches 20 after
        // 19 frames, 0.95 alpha in all. The next scene is then loaded: Play from StageSelect, or
        // Create or StageSelect from Play, as the route flags say.
        if (darkCount > 0)
        {
            Image image = darkPanel_.GetComponent<Image>();
            image.color += new Color(0f, 0f, 0f, 0.05f);
            darkCount++;
            if (darkCount >= 20)
            {
                darkCount = 0;
                if (Application.loadedLevelName == "StageSelect")
                {
                    Application.LoadLevel("Play");
                }
                if (Application.loadedLevelName == "Play")
                {
                    if (isTransferedToCreateFromPlay_)
                    {
                        Application.LoadLevel("Create");
                    }
                    if (isTransferedToStageSelectFromPlay_)
                    {
                        Application.LoadLevel("StageSelect");
                    }
                }
            }
        }

        // The white fade is started by GameClear and always ends in StageSelect.
        if (lightCount > 0)
        {
            Image image = lightPanel_.GetComponent<Image>();
            image.color += new Color(1f, 1f, 1f, 0.05f);
            lightCount++;
            if (lightCount >= 20)
            {
                lightCount = 0;
                Application.LoadLevel("StageSelect");
            }
        }

        // Each scene-entry step waits until the new scene's object can be found, then runs once,
        // guarded by its isPlayNow_, isCreateNow_ or isStageSelectNow_ flag.
        if (Application.loadedLevelName == "Play" && isTransferedToPlayFromCreate_ && !isPlayNow_ && GameObject.Find("StageController") != null)
        {
            // Entered from Create, the file name is stageName_ plus .athc and the current
            // dimension_, so "3d" gives a name ending in .athc3d.
            IEnumerator starts = GameObject.Find("StageController").GetComponent<StageController>().Starts(stageName_ + ".athc" + dimension_, false);
            StartCoroutine(starts);
            isPlayNow_ = true;
        }

        if (Application.loadedLevelName == "Create" && isTransferedToCreateFromPlay_ && !isCreateNow_ && GameObject.Find("Canvas/PanelLoad/LoadLoad") != null)
        {
            // Returning from Play re-opens the .temp stage through the scene's Load component.
            IEnumerator clickLoad = GameObject.Find("Canvas/PanelLoad/LoadLoad").GetComponent<Load>().ClickLoad(".temp");
            StartCoroutine(clickLoad);
            isCreateNow_ = true;
        }

        if (Application.loadedLevelName == "Play" && isTransferedToPlayFromStageSelect_ && !isPlayNow_ && GameObject.Find("StageController") != null)
        {
            // Names from GraduallyDarken already carry .athc2d or .athc3d and are opened with
            // false; a name without the suffix gets .athc appended and is opened with true.
            if (stageName_.Contains(".athc"))
            {
                IEnumerator starts = GameObject.Find("StageController").GetComponent<StageController>().Starts(stageName_, false);
                StartCoroutine(starts);
            }
            else
            {
                IEnumerator starts = GameObject.Find("StageController").GetComponent<StageController>().Starts(stageName_ + ".athc", true);
                StartCoroutine(starts);
            }
            isPlayNow_ = true;
        }

        if (Application.loadedLevelName == "StageSelect" && isTransferedToStageSelectFromPlay_ && !isStageSelectNow_ && GameObject.Find("Player") != null)
        {
            // Puts the player back where it stood when the stage was entered.
            GameObject.Find("Player").transform.position = playerPosition_;
            isStageSelectNow_ = true;
        }

        // Clearing a once-only flag while its scene isn't loaded lets that step run again on the
        // next visit.
        if (Application.loadedLevelName != "Play")
        {
            isPlayNow_ = false;
        }

        if (Application.loadedLevelName != "Create")
        {
            isCreateNow_ = false;
        }

        if (Application.loadedLevelName != "StageSelect")
        {
            isStageSelectNow_ = false;
        }

        if (Application.loadedLevelName == "Title")
        {
            // Reaching Title drops every route, so no return trip stays pending.
            isTransferedToPlayFromCreate_ = false;
            isTransferedToCreateFromPlay_ = false;
            isTransferedToPlayFromStageSelect_ = false;
            isTransferedToStageSelectFromPlay_ = false;
            isPlayNow_ = false;
            isCreateNow_ = false;
            isStageSelectNow_ = false;
        }
    }

    public void GraduallyDarken(GameObject darkPanel, string stageName, Vector3 position, string dimension)
    {
        // Starts the fade from StageSelect into Play and records the return position. Clearing
        // isStageSelectNow_ lets that position be restored when Play sends the game back.
        isStageSelectNow_ = false;

        darkCount++;
        darkPanel_ = darkPanel;
        stageName_ = stageName;
        isTransferedToPlayFromStageSelect_ = true;
        playerPosition_ = position;
        if (dimension == "2d")
        {
            // The suffix is added only for dimension "2d" or "3d"; any other value leaves the bare
            // name, which Update later opens with .athc appended.
            stageName_ += ".athc2d";
        }
        if (dimension == "3d")
        {
            stageName_ += ".athc3d";
        }
    }

    public void GotoOtherStage(string stageName)
    {
        // Marks the next Play entry as coming from Create and sets the stage; no fade or scene
        // load is started here.
        isCreateNow_ = false;

        stageName_ = stageName;
        isTransferedToPlayFromCreate_ = true;
        isTransferedToCreateFromPlay_ = false;
    }

    public void GameOver()
    {
        // Ignored while a clear's white fade runs. From a Create test, the game fades back to
        // Create. From StageSelect, it fades back there, takes one step off the ad countdown and
        // saves at once. With neither route set, nothing happens.
        if (lightCount > 0)
        {
            return;
        }

        isPlayNow_ = false;

        if (isTransferedToPlayFromCreate_)
        {
            isTransferedToPlayFromCreate_ = false;
            isTransferedToCreateFromPlay_ = true;
            darkPanel_ = GameObject.Find("Canvas/darkPanel");
            darkCount++;
        }
        else if (isTransferedToPlayFromStageSelect_)
        {
            isTransferedToPlayFromStageSelect_ = false;
            isTransferedToStageSelectFromPlay_ = true;
            darkPanel_ = GameObject.Find("Canvas/darkPanel");
            darkCount++;

            adsNumber_--;
            WriteSaveData();
        }
    }

    public void GameClear(bool isHided = false)
    {
        // Any stage name containing "tutorial" sets the first-play flag, whichever route led here.
        if (stageName_.Contains("tutorial"))
        {
            saveJson_[ConstantValues.firsts_[ConstantValues.First.Play]] = "1";
            firsts_[ConstantValues.First.Play] = true;
            WriteSaveData();
        }

        // A Create test fades back to Create and records no clear mark.
        if (isTransferedToPlayFromCreate_)
        {
            isTransferedToPlayFromCreate_ = false;
            isTransferedToCreateFromPlay_ = true;
            darkPanel_ = GameObject.Find("Canvas/darkPanel");
            darkCount++;
        }
        else
        {
            isPlayNow_ = false;
            isTransferedToPlayFromStageSelect_ = false;
            isTransferedToStageSelectFromPlay_ = true;
            lightPanel_ = GameObject.Find("Canvas/lightPanel");
            lightCount++;

            // stageName_ must match a save key exactly, suffix included; otherwise nothing is
            // recorded, though the white fade still runs.
            if (!saveJson_.ContainsKey(stageName_))
            {
                return;
            }
            // Returns before WriteSaveData whenever the mark is already set, so a repeat clear
            // doesn't rewrite the file.
            if ((string)saveJson_[stageName_] == "0")
            {
                saveJson_[stageName_] = "1";
            }
            else if ((string)saveJson_[stageName_] == "1")
            {
                return;
            }
            else
            {
                // For two-character values, a normal clear sets the first mark and a hidden clear
                // the second. Example: "01" with isHided false becomes "11", and "10" with isHided
                // true also becomes "11".
                if (!isHided)
                {
                    if (((string)saveJson_[stageName_])[0] == '0')
                    {
                        string clear = "1" + ((string)saveJson_[stageName_])[1];
                        saveJson_[stageName_] = clear;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    if (((string)saveJson_[stageName_])[1] == '0')
                    {
                        string clear = ((string)saveJson_[stageName_])[0].ToString() + '1';
                        saveJson_[stageName_] = clear;
                    }
                    else
                    {
                        return;
                    }
                }
            }
            WriteSaveData();
        }
    }

    public void ChangeSky(string skyboxName)
    {
        // Unknown names leave the skybox unchanged; skyboxes_ must hold at least six materials, in
        // the order of these cases.
        switch (skyboxName)
        {
            case "bluesky":
                RenderSettings.skybox = skyboxes_[0];
                break;
            case "darkbluesky":
                RenderSettings.skybox = skyboxes_[1];
                break;
            case "lightsky":
                RenderSettings.skybox = skyboxes_[2];
                break;
            case "rocksky":
                RenderSettings.skybox = skyboxes_[3];
                break;
            case "clearbluesky":
                RenderSettings.skybox = skyboxes_[4];
                break;
            case "dusksky":
                RenderSettings.skybox = skyboxes_[5];
                break;
        }
    }
}
