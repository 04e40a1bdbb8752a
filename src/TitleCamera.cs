/*
 * Spins the title camera slowly around its vertical axis and, shortly after start, applies the
 * quality level chosen in GameController's options.
 */
using UnityEngine;
using System.Collections;

public class TitleCamera : MonoBehaviour
{
    private IEnumerator SetQuality()
    {
        yield return new WaitForSeconds(0.05f);
        GameObject gameController = GameObject.Find("GameController");
        // FastestQuality wins over SimpleQuality, and with neither set level 2 is used, so
        // GreatQuality is never checked.
        if (gameController.GetComponent<GameController>().options_[ConstantValues.Options.FastestQuality])
        {
            QualitySettings.SetQualityLevel(0);
        }
        else if (gameController.GetComponent<GameController>().options_[ConstantValues.Options.SimpleQuality])
        {
            QualitySettings.SetQualityLevel(1);
        }
        else
        {
            QualitySettings.SetQualityLevel(2);
        }
    }

    private void Start()
    {
        StartCoroutine(SetQuality());
    }

    private void Update()
    {
        transform.eulerAngles += new Vector3(0.0f, 0.2f, 0.0f);
    }
}
