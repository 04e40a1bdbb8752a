/*
 * Lobby button for joining a network game as host or as client through the scene's
 * MyNetworkManager. The host starts a server and a local client, then shows this machine's IPv4
 * address. The client checks the typed address and connects to it. Either path sets isComplete_,
 * which ignores later presses, spins the wait icon and turns off the other button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Net;
using System.Net.Sockets;

//ネットワーク通信で使うボタン用スクリーンで使うスクリプト ロードシーン
public class NetButton : MonoBehaviour
{

	//1Pになる方が押すボタンはtrueで
	[SerializeField]
	bool isHost_;
	
	//IPアドレスの入力欄
	[SerializeField]
	GameObject inputField_;
	
	//回転マーク
	[SerializeField]
	GameObject wait_;

	//別対応のボタン
	[SerializeField]
	GameObject anotherButton_;

	//自分のIPアドレス表示
	[SerializeField]
	GameObject hostIpAddress_;
	
	//終わったかどうか
	bool isComplete_;

	//ネットワークのやり取りを変更できるように
	GameObject networkManager_;
	
	// Use this for initialization
	void Start ()
	{		
		//ネットワークのやり取りを変更できるように
		networkManager_ = GameObject.Find("NetworkManager");
	}
	
	// Update is called once per frame
	void Update ()
	{
		//待っているなら
		if (isComplete_) {
			// Spins the wait icon at 10 * 40 = 400° per second, clockwise because z is negative.
			RectTransform rt=wait_.GetComponent<RectTransform>();
			rt.localEulerAngles+=new Vector3(0,0,-10) * Time.deltaTime * 40;
			return;
		}
	}

	//ボタンを押した場合
	public void PushButton(){
		
		//もう終わっているなら無視
		if (isComplete_)
			return;
		
		//ホストなら
		if (isHost_)
			HostButton();
		//クライアントなら
		else
			ClientButton();
	}
	
	//自分のIPアドレスを取得してくれる
	private string GetMyIpAddress(){
		string address=string.Empty;
		string hostName=Dns.GetHostName();
		IPAddress[] ipAddresses=Dns.GetHostAddresses(hostName);
		// Only IPv4 addresses are kept, and each match overwrites the one before, so the last is
		// returned. The result is empty if there is none.
		foreach(IPAddress ipAddress in ipAddresses){
			if(ipAddress.AddressFamily == AddressFamily.InterNetwork){
				address=ipAddress.ToString();
			}
		}
		return address;
	}

	//ホストボタンを押した時
	void HostButton(){
		//サーバーセットで開始する
		networkManager_.GetComponent<MyNetworkManager>().SetupServer();
		// The host also joins as a local client, and SetupLocalClient marks it as 1P.
		networkManager_.GetComponent<MyNetworkManager>().SetupLocalClient();
		//テキスト表記
		hostIpAddress_.GetComponent<Text>().text=GetMyIpAddress();
		//テキストがでる
		hostIpAddress_.SetActive(true);
		//ボタンを押すことは出来なくなる
		isComplete_ = true;
		//回転を開始する
		wait_.SetActive(true);
		//ボタンを押すことが出来なくなる
		anotherButton_.GetComponent<UnityEngine.UI.Button>().interactable=false;
	}

	//クライアントボタンを押した時
	void ClientButton(){
		//文字列が.の数が3つOK
		System.Func<string,char,int> GetCharacterCount = (str, c) => 
		str.Length - str.Replace(c.ToString(), string.Empty).Length;
		//もしも．の数が3つではなかったら無視
		if (GetCharacterCount (inputField_.GetComponent<InputField>().text, '.') != 3) {
			return;
		}
		//クライアントセットで開始する
		networkManager_.GetComponent<MyNetworkManager>().SetupClient(inputField_.GetComponent<InputField>().text);
		//ボタンを押すことは出来なくなる
		isComplete_ = true;
		//回転を開始する
		wait_.SetActive(true);
		//ボタンを押すことが出来なくなる
		anotherButton_.GetComponent<UnityEngine.UI.Button>().interactable=false;
	}
}
