/*
 * Handles a button on the stage-clear screen. A continue button goes straight to StageSelect.
 * Otherwise the button either arms the Ads component so it plays a video, or loads the "Ads" scene
 * when isInAds_ is off.
 */
using UnityEngine;

public class AdsButton : MonoBehaviour
{
    //ボタンの種類
    ///<summary>広告の有無にかかわらずStageSelectに戻る</summary>
    [SerializeField]
    private bool isContinueButton_;

    ///<summary>ステージクリア時の広告のオブジェクト</summary>
    [SerializeField]
    private GameObject ads_;


    //広告を挿入するかどうか？
    [SerializeField]
    private bool isInAds_ = true;

    /// <summary>
    /// このオブジェクトのボタンが押された時に実行する
    /// </summary>
    public void PushButton()
    {
        //StageSelectへ戻るだけの時
        if(isContinueButton_)
        {
            Application.LoadLevel("StageSelect");
            return;
        }

        //広告をいれる時
        if(isInAds_ == true)
        {
            // The video is not shown here; Ads.Update picks up this flag on a later frame.
            ads_.GetComponent<Ads>().startAds_ = true;
        }
        else//広告を挿入しない時
        {
            Application.LoadLevel("Ads");
        }
    }
}
