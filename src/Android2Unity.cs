/*
 * Receives platform callbacks as named methods and forwards them into game code. Ad lifecycle
 * calls go to the MoneyADUtil singleton. Currency and profile updates are written into the player
 * record and saved, and a received user id starts login. The class holds no state of its own;
 * every handler works through shared singletons.
 */
using UnityEngine;
using static JsonModels;

public class Android2Unity : MonoBehaviour
{
	// Use this for initialization
	void Awake () {
	}

	// 信息通信回调
	public void FromAndroid(string content)
	{
		Debug.Log("Unity FromAndroid "+content);

	}

	public void RewardAdClose()
	{
		Debug.Log("Unity RewardAdClose ");
		MoneyADUtil.Get().OnRewardVideoClose(); 
	}

	public void AdLoadOver()
	{
		Debug.Log("Unity AdLoad Over ");
		MoneyADUtil.Get().OnVideoCached();
	}
	
	public void AdLoadError()
	{
		Debug.Log("Unity AdLoad Error ");
		MoneyADUtil.Get().DoSomethingLoadFailed ();
	}

	public void ADClose()
	{
		Debug.Log("Unity ADClose ");
		MoneyADUtil.Get().ADClose ();
	}

	//广告回调
	public void ADShowing()
	{
		Debug.Log("Unity ADShowing ");
		MoneyADUtil.Get().ADShowing ();
	}

	public void ShowJinbi(string jinbiNumber)
	{
		JsonPlayerData jsonPlayerData = GameGlobal.Get().PRecordManager.GetPlayerData ();
		MoneyData arrivedMoney = jinbiNumber;
		// The old amount is read before the overwrite below so the gain can still be measured;
		// both strings become MoneyData through an implicit conversion.
		MoneyData oldMoney = jsonPlayerData.money.ToString ();
		// The incoming value replaces the stored money rather than adding to it; float.Parse
		// throws on non-numeric text before anything is saved or posted.
		jsonPlayerData.money = float.Parse (jinbiNumber);

		GameGlobal.Get ().PRecordManager.SavePlayerData ();
		CustomEventManager.Instance ().PostEvent (CustomEventId.CurrencyUpdate, GameCurrency.CurrencyType.HongBao);
		//显示红包数字动效，并显示金币飞到红包动效
		if( arrivedMoney > oldMoney )
		{
			// Only an increase posts the effect event, and it carries the difference as a long; an
			// equal or lower value posts just the currency update.
			CustomEventManager.Instance ().PostEvent (CustomEventId.XianjinEffect,long.Parse((arrivedMoney - oldMoney).ToString()));
		}
		
	}

	public void OpenCheckIn()
	{
		UIManager.Get ().show(UIName.UILOGINREWARD);
	}

	public void CheckinSuccess()
	{
		Debug.Log("Unity CheckinSuccess ");
	}

	public void ShowHongbaoMoney(string hongbaoNumber)
	{
		Debug.Log("Unity ShowHongbaoMoney ");
		CustomEventManager.Instance().PostEvent(CustomEventId.GotHongbaoSuccess, null);
	}

	public void ShowHongbaoEffect()
	{
		Debug.Log("Unity ShowHongbaoEffect ");
	}

	public void ShowHongbaoAD()
	{

	}

	public void EndHongbaoAD()
	{

	}
		
#region "微信信息"
	public void GetWechatInfo(string jsonstr)
	{
		// JsonUtility fills fields by matching names, and keys absent from the JSON keep their
		// defaults; only the name, image URL and today's check-in flag reach the record.
		WechatUserInfo infoResult = (WechatUserInfo)JsonUtility.FromJson(jsonstr, typeof(WechatUserInfo));
		JsonPlayerData jsonPlayerData = GameGlobal.Get().PRecordManager.GetPlayerData ();
		jsonPlayerData.name = infoResult.userName;
		jsonPlayerData.userImgUrl = infoResult.userImgUrl;
		jsonPlayerData.today_checkin = infoResult.isTodayCheckIn;
		GameGlobal.Get ().PRecordManager.SavePlayerData ();
	}

	public void GetCustomerUserID(string userId)
	{
		Debug.Log( "unity GetCustomerUserID " + userId);
		MoneyGames.Get().customerUserId = userId;
		// The login response is stored before user data is requested, and the request runs only
		// while userDataLoading is set.
		MoneyHttp.Get ().SendLogin (userId, (response) => {
			MoneyGames.Get().loginData = response;
			if(MoneyGames.Get().userDataLoading){
				MoneyHttp.Get().LoadUserData();
			}
		}
		);
	}

	public void GetWxToken(string wxId)
	{
		MoneyWX.Get().GetWxCodeCallBack(wxId);
	}

#endregion
	/// <summary>
	/// Field names, chekckInDays included as spelled, must match the JSON keys for JsonUtility to
	/// fill them.
	/// </summary>
	public class WechatUserInfo
	{
		public string userId;
		public string userName;
		public bool	isNewUser;
		public string userImgUrl;
		public int chekckInDays;
		public bool  isBindingWX;
		public bool  isNewUserWithdraw;
		public bool	isTodayCheckIn;
	}
}
