/*
 * Keeps a three-step quality slider, its label, the GameController's three exclusive quality flags
 * and Unity's quality level in step. Start reads the flags into the slider, and Update writes back
 * only when the slider's whole-number value changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderController : MonoBehaviour {

    [SerializeField] GameObject text_;
    GameObject gameController_;

    string qualityText_;

    int previousValue_;

    /// <summary>
    /// Flags are checked in priority order, so Great is reported whenever neither Fastest nor
    /// Simple is set, even if the Great flag is false too.
    /// </summary>
    string GetQualityText() {
        if (gameController_.GetComponent<GameController>().options_[ConstantValues.Options.FastestQuality]) {
            return "Fastest";
        }
        else if (gameController_.GetComponent<GameController>().options_[ConstantValues.Options.SimpleQuality]) {
            return "Simple";
        }
        else {
            return "Great";
        }
    }

	// Use this for initialization
	void Start () {
        gameController_ = GameObject.Find("GameController");

        text_.GetComponent<Text>().text = "Quality: " + GetQualityText();

        switch (GetQualityText()) {
            case "Fastest":
                GetComponent<Slider>().value = 0;
                break;
            case "Simple":
                GetComponent<Slider>().value = 1;
                break;
            default:
                GetComponent<Slider>().value = 2;
                break;
        }

        // Recording the starting value stops the first Update from rewriting the flags and quality
        // level.
        previousValue_ = (int)GetComponent<Slider>().value;

	}
	
	// Update is called once per frame
	void Update () {
        // The cast truncates, so 1.7 counts as 1, and an unchanged value returns early.
        int currentValue = (int)GetComponent<Slider>().value;
        if (previousValue_ == currentValue) { return; }
        previousValue_ = currentValue;

        // Each step sets exactly one flag and doubles as the index into the project's quality
        // levels; values outside 0 to 2 change nothing but previousValue_.
        switch (currentValue) {
            case 0:
                gameController_.GetComponent<GameController>().options_[ConstantValues.Options.FastestQuality] = true;
                gameController_.GetComponent<GameController>().options_[ConstantValues.Options.SimpleQuality] = false;
                gameController_.GetComponent<GameController>().options_[ConstantValues.Options.GreatQuality] = false;
                text_.GetComponent<Text>().text = "Quality: " + GetQualityText();
                QualitySettings.SetQualityLevel(0);
                break;
            case 1:
                gameController_.GetComponent<GameController>().options_[ConstantValues.Options.FastestQuality] = false;
                gameController_.GetComponent<GameController>().options_[ConstantValues.Options.SimpleQuality] = true;
                gameController_.GetComponent<GameController>().options_[ConstantValues.Options.GreatQuality] = false;
                text_.GetComponent<Text>().text = "Quality: " + GetQualityText();
                QualitySettings.SetQualityLevel(1);
                break;
            case 2:
                gameController_.GetComponent<GameController>().options_[ConstantValues.Options.FastestQuality] = false;
                gameController_.GetComponent<GameController>().options_[ConstantValues.Options.SimpleQuality] = false;
                gameController_.GetComponent<GameController>().options_[ConstantValues.Options.GreatQuality] = true;
                text_.GetComponent<Text>().text = "Quality: " + GetQualityText();
                QualitySettings.SetQualityLevel(2);
                break;
        }
	}
}
