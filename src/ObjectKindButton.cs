using UnityEngine;


/*
  右下の画面変更の処理
*/
public class ObjectKindButton : MonoBehaviour
{
  // アタッチしたら、タップしたとき用の情報を収める
  [SerializeField] private GameObject createManager_;


  // クリックした際のイベント
  public void Click()
  {
    // 右パネルの変更を呼び出す
    createManager_.GetComponent<CreateManager>().ChangeRightPanels();
  }
}
