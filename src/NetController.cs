/*
 * Unity component that starts push registration, logs the player in over HTTP on Start and wires
 * the keyboard's tip button to a paid hint request. Login posts the device identifier, fills
 * PlayerData.userinfo and the main panel from the reply, and quits the app on a network error or a
 * too-short reply. The methods in the function region take string callbacks; this object's name is
 * passed to JPush at Init, and several of them store the latest result in str_unity. The
 * IBerryPeerListener methods are empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ObriDor;
public class NetController : MonoBehaviour,IBerryPeerListener {
	private string str_unity = string.Empty;
	void Awake () {
		
	}

	void Start () {
		JPush.JPushBinding.Init(gameObject.name);
		JPush.JPushBinding.SetDebug(true);
		JPush.JPushBinding.GetRegistrationId();  
		Application.targetFrameRate = 60;
		Login ();

		// Confirming the dialog with text 15003 posts to tipGlod. A reply code of 1 applies the
		// hint and sends an analytics event, -1 shows a not-enough-gold dialog, and any other code
		// does nothing.
		GameMain.Instance.uikeyboard.onTipKeyEvent = k=> {
			UIDialog.Instance.ShowDialog(string.Empty,ChartManager.Instance.GetTextByID("15003"),()=>{
					// The last lambda supplies the request body when the post is made, here the
					// player's uid.
					BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL ("tipGlod"), result => {
						int code = MessageData.CreateMessage(result).GetInt();
						if(code == 1){
							GameMain.Instance.uikeyboard.TipResult();

							Dictionary<string,string> dict = new Dictionary<string, string>();
							dict.Add("gameMode","1");
							dict.Add("itemType","2");
							CocoSdk.Instance.OnEvent ("data1",false,dict);
						}else if(code == -1){
							UIDialog.Instance.ShowDialog("金币不足！");
						}
					},error=>{
						UIDialog.Instance.ShowDialog(error);
					}, () => {
						return PlayerData.userinfo.uid;
					});

						
					},()=>{

					});
			};
	}

	void ViewAD(){
		// The raw code is shown first. -1 shows text 15004 and stops, 1 does nothing, and any
		// other value plays a video ad whose completion goes to YZADFinish.
		BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("lookLevelAdvenceGet"),message=>{
			int code = MessageData.CreateMessage(message).GetInt();
			UIDialog.Instance.ShowDialog(code+string.Empty);
			if(code == -1) {
				UIDialog.Instance.ShowDialog(ChartManager.Instance.GetTextByID("15004"));
				return;
			} else if(code == 1){
			} else { 
			
				YZADHandler.onVideoCompletionEnvet = YZADFinish;
				YZADHandler.ShowVideoAD ();

			}

		},error=>{
			UIDialog.Instance.ShowDialog(error);
		},()=>{
			MessageData data = new MessageData();
			data.AddString(SystemInfo.deviceUniqueIdentifier);
			// The second field joins the current mode's entry with the level number, so an entry
			// "easy" at level 3 sends "easy3".
			data.AddString(GameMain.Instance.modeInfo[GameMain.Instance.curretModeInt] + GameMain.Instance.currentLevel + string.Empty);
			return data;
		});
	}

	/// <summary>
	/// Both ad completion handlers apply the hint locally before reporting to the server through
	/// ADFinish.
	/// </summary>
	void YOMODFinish (string msg) {
		GameMain.Instance.uikeyboard.TipResult();
		this.ADFinish();
	}

	void YZADFinish () {
		GameMain.Instance.uikeyboard.TipResult();
		this.ADFinish();
	}

	void ADFinish () {
		// A successful reply is ignored; only a failure shows a dialog.
		BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("getAdLevel"),bytes=>{
		},error=>{
			UIDialog.Instance.ShowDialog(error);
		},()=>{
			MessageData data = new MessageData();
			data.AddString(SystemInfo.deviceUniqueIdentifier);
			data.AddString(GameMain.Instance.modeInfo[GameMain.Instance.curretModeInt] + GameMain.Instance.currentLevel + string.Empty);
			return data;
		});
	}

	public void GetRegistID() {
		UIDialog.Instance.ShowDialog(JPush.JPushBinding.GetRegistrationId());
	}

	void Login ()
	{

			BerryNetObj.Instance.HttpPostBytes (HttpUrls.GetURL ("login"), bytes => {

				// A reply of 4 bytes or fewer shows a dialog that quits the app on confirm, and
				// the return skips parsing it as user data.
				if (bytes.Length <= 4) {
					UIDialog.Instance.ShowDialog("提示","本次测试已结束。",()=>{
						Application.Quit ();
					},null);
				
					return;
				}
				// Fills the shared userinfo object in place, and the panel fields below read it.
				MessageData.CreateMessage (bytes).Pakcet2Object (PlayerData.userinfo);
				Debug.Log (PlayerData.userinfo.nikename + " " + PlayerData.userinfo.phoneip + " " + PlayerData.userinfo.uid + " " + PlayerData.userinfo.avatar);
				UIPanelMainUI	panelMain = HWindowManager.Instance.GetWindow ("Canvas_Main_New").GetChildPanel ("Panel_Main").GetComponent<UIPanelMainUI> ();
				panelMain.textUsername.text = PlayerData.userinfo.nikename;
				panelMain.textGoldCount.text = string.Empty + PlayerData.userinfo.glod;
				// Resources.Load returns null when no sprite exists at Texture/Avatar/ plus the
				// avatar name, which leaves the image blank.
				panelMain.imgUserAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + PlayerData.userinfo.avatar);
	
			}, error => {
				UIDialog.Instance.ShowDialog("提示","请在网络畅通的情况下打开游戏。",()=>{
					Application.Quit ();
				},null);
			
			}, () => {
				Debug.Log("发送书记");
				return SystemInfo.deviceUniqueIdentifier;
			});
	}
	

	

	void Update () {
	}
		
	#region fucntion
	void OnReceiveMessage(string jsonStr)
	{
		Debug.Log("recv----message-----" + jsonStr);
		// Takes the text from character 12 up to the next double quote. Input shorter than 12
		// characters, or with no quote after that point, throws.
		string str=jsonStr.Remove(0,12);
		str = str.Substring (0, str.IndexOf ('"'));
		UIWindowTips.Instance.ShowTips (str);
	}

	void OnReceiveNotification(string jsonStr)
	{
		Debug.Log("recv---notification---" + jsonStr);
	}
	/// <summary>
	/// 打开的回调
	/// </summary>
	/// <param name="jsonStr">JSON string.</param>
	void OnOpenNotification(string jsonStr)
	{
		Debug.Log("recv---openNotification---" + jsonStr);
		// str_unity holds only the latest value written by these callbacks; nothing in this
		// component reads it.
		str_unity = jsonStr;
	}

	void OnJPushTagOperateResult(string result)
	{
		Debug.Log("JPush tag operate result: " + result);  
		str_unity = result;
	}  

	void OnJPushAliasOperateResult(string result)
	{
		Debug.Log("JPush alias operate result: " + result);
		str_unity = result;
	}

	void OnGetRegistrationId(string result)
	{
		Debug.Log("JPush on get registration Id: " + result); 
		str_unity = "JPush on get registration Id: "+result;
	}
	#endregion


	/// <summary>
	/// 第一次成功连接
	/// </summary>
	/// <param name="client">Client.</param>
	public void OnFristConnect (ObriDor.BerryClient client)
	{

	}

	/// <summary>
	/// 当网络消息消息
	/// </summary>
	/// <param name="messageData">Message data.</param>
	public void OnReceiveHandler(ObriDor.MessageData messageData)
	{

	}	


	/// <summary>
	/// 重连成功
	/// </summary>
	/// <param name="client">Client.</param>
	public void OnSyncResponse(ObriDor.BerryClient client)
	{

	}

	/// <summary>
	/// Empty like the other listener callbacks, so connection status changes have no effect here.
	/// </summary>
	public void OnConnectStatusChange(ObriDor.ConnectStatus connectStatus)
	{


	}
}
