using UnityEngine;
using UnityEngine.Networking;

public class MyNetworkManager : MonoBehaviour
{
	
	private NetworkClient myClient;

	//はじめは必ずtrue サーバークライアントした場合にfalse
	public bool isAtStartup = true;

	//Playerが１Pか２P
	public bool is1P_=true;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	//サーバに接続時
	void OnConnected (NetworkMessage netMsg)
	{
		Debug.Log ("Connected to server");
	}

	//サーバとして待ち受けを開始する
	public void SetupServer ()
	{
		// Listens on fixed port 4444, which SetupClient also uses.
		NetworkServer.Listen (4444);
		isAtStartup = false;
	}

	//サーバと通信開始用 サーバマシンのIPアドレスになる
	public void SetupClient (string ipAddress)
	{
		myClient = new NetworkClient ();
		//OnConnectedにつなげる
		myClient.RegisterHandler (MsgType.Connect, OnConnected);
		//ポートは4444番固定 IPアドレスを入力する
		myClient.Connect (ipAddress, 4444);

		//これでNetworkManagerを使わずにネットワーク通信ができる
		isAtStartup = false;
		// Joining as a client makes this machine player 2.
		is1P_ = false;
	}

	//一人でやる用
	public void SetupLocalClient ()
	{
		// The host also plays as a local client, making it player 1.
		myClient = ClientScene.ConnectLocalServer ();
		myClient.RegisterHandler (MsgType.Connect, OnConnected);
		isAtStartup = false;
		is1P_ = true;
	}
}
