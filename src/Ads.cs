/*
 * Runs the rewarded-video screen shown after a stage is cleared. Start finds the GameController,
 * works out how many more ad views are needed for the next part threshold, shows that count in
 * Japanese or English, and initializes Unity Ads. Once startAds_ is set from outside (AdsButton
 * does this), Update shows the "rewardedVideo" ad whenever it is ready. A finished view that
 * reaches a threshold runs GotThisPart before returning to StageSelect, incrementing adsCount_ and
 * saving. Any other finished view does the same return, increment and save at once, while a
 * skipped or failed view returns without counting.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class Ads : MonoBehaviour
{
    ///<summary>あと数ポイントで新しいパーツが貰えることを表示するテキスト</summary>
    [SerializeField]
    private GameObject adsCountText_;
    ///<summary>動画視聴後のありがとう画面</summary>
    [SerializeField]
    private GameObject thankYouPanel_;

    ///<summary>
    ///ゲームコントローラのオブジェクト<br />
    ///セーブやStageSelectに戻る時に使う
    ///</summary>
    private GameObject gameController_;

    ///<summary>広告を見るか</summary>
    public bool startAds_ = false;

    ///<summary>新しいパーツのテクスチャ一覧</summary>
    [SerializeField]
    private Texture2D[] texturesOfNewParts_;
    ///<summary>新しいパーツの取得用パネル</summary>

    [SerializeField]
    private GameObject gotThisPartPanel_;

    /// <summary>
    /// 新しいパーツのテクスチャインデックス<br />
    /// 表示しない場合は -1
    /// </summary>
    private int newPartTextureIndex_ = -1;

    /// <summary>
    /// Set only when the part-reward coroutine starts, so Update stops showing new ads while that
    /// coroutine runs.
    /// </summary>
    private bool finished_ = false;

	// Use this for initialization
	void Start ()
    {
        gameController_ = GameObject.Find("GameController");

        //次のパーツが手に入るまで残りの回数
        int leftPointsToGetNewPart = 0;

        // Finds the first threshold still above adsCount_. For example, with thresholds {3, 5} and
        // adsCount_ 4, i=0 is skipped (4 < 3 is false) and i=1 gives 5 - 4 = 1. If adsCount_ has
        // reached every threshold, the count stays 0 and newPartTextureIndex_ stays -1.
        for (int i = 0; i < ConstantValues.numbersOfSeeingAdsToGetNewPart.Length; i++)
        {
            if(gameController_.GetComponent<GameController>().adsCount_ < ConstantValues.numbersOfSeeingAdsToGetNewPart[i])
            {
                leftPointsToGetNewPart = ConstantValues.numbersOfSeeingAdsToGetNewPart[i] - gameController_.GetComponent<GameController>().adsCount_;

                // Only a gap of one is marked, because the view about to be watched is the one
                // that reaches that threshold. The threshold index also serves as the texture
                // index.
                if(leftPointsToGetNewPart == 1)//残り１だったら
                {
                    newPartTextureIndex_ = i;
                }

                break;
            }
        }

        if(Application.systemLanguage == SystemLanguage.Japanese)
        {
            adsCountText_.GetComponent<Text>().text = "次のパーツまで：" + leftPointsToGetNewPart + "ポイント";
        }
        else
        {
            adsCountText_.GetComponent<Text>().text = "Until the next part: " + leftPointsToGetNewPart + " points";
        }
        

        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID",false);
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (finished_ == true)
        {
            return;
        }
        // Nothing is shown until a button has armed the ad.
        if (!startAds_)
        {
            return;
        }

        if(Advertisement.IsReady())
        {
            Advertisement.Show("rewardedVideo", new ShowOptions
            {
                pause = true,
                resultCallback = result =>
                {
                    switch (result)
                    {
                        case ShowResult.Finished:

                            thankYouPanel_.SetActive(true);

                            // -1 means this view reaches no threshold, so no part panel is shown.
                            if (newPartTextureIndex_ != -1)
                            {
                                StartCoroutine(GotThisPart());
                                finished_ = true;
                            }
                            else
                            {
                                Application.LoadLevel("StageSelect");
                                gameController_.GetComponent<GameController>().adsCount_++;

                                //セーブする
                                gameController_.GetComponent<GameController>().WriteSaveData();


                            }

                            break;

                        case ShowResult.Skipped:
                        case ShowResult.Failed:


                            Application.LoadLevel("StageSelect");

                            break;
                    }
                }
            });
        }
	}

    private IEnumerator GotThisPart()
    {
        // The texture is picked by threshold index, so texturesOfNewParts_ needs an entry for each
        // threshold that can be reached.
        gotThisPartPanel_.transform.FindChild("RawImage").gameObject.GetComponent<RawImage>().texture = texturesOfNewParts_[newPartTextureIndex_];
        gotThisPartPanel_.SetActive(true);
        
        // The panel is held on screen for 3 seconds before it starts to move.
        yield return new WaitForSeconds(3);

        // 30 steps of -30 move the panel 900 units down over about 6 seconds (30 × 0.2 s) before
        // the scene changes.
        for(int l = 0; l < 30; l++)
        {
            RectTransform rect = gotThisPartPanel_.GetComponent<RectTransform>();
            rect.localPosition += new Vector3(0, -30, 0);

            yield return new WaitForSeconds(0.2f);
        }

        Application.LoadLevel("StageSelect");
        gameController_.GetComponent<GameController>().adsCount_++;

        //セーブする
        gameController_.GetComponent<GameController>().WriteSaveData();
    }
}
