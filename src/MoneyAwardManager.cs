/*
 * Lazily created singleton that holds at most one prepared currency award. prepareAward stores it,
 * and SendAward adds it to GameGlobal's currency, clears it and returns the amount.
 */
using UnityEngine;

public class MoneyAwardManager {

	private static MoneyAwardManager _inst;

	public static MoneyAwardManager Get()
	{
		if (_inst == null) {
			_inst = new MoneyAwardManager ();
		}
		return _inst;
	}

	private MoneyAward preAward;

	public class MoneyAward
	{
		public JsonModels.MoneyAwardType award;
		public float number;
		public GameCurrency.CurrencyType type;
		public int videoType;
		public int videoPower;

		public MoneyAward(GameCurrency.CurrencyType _type, float value){
			// Reads the award config whose key is the currency type's string from MoneyUtil.
			award = JsonReader.Get ().ReadConfigs<JsonModels.MoneyAwardType> (MoneyUtil.GetStringForCurrencyType (_type));
			number = value;
			type = _type;
		}
	}
		
	public void prepareAward(GameCurrency.CurrencyType type, float value, int videoType = 1, int videoPower = 2)
	{
		preAward = new MoneyAward (type, value);
		preAward.videoType = videoType;
		preAward.videoPower = videoPower;
	}

	public float SendAward(bool adOver = false)
	{
		float amount = 0f;
		if (preAward == null)
			return 0;
		// Multiplying needs both a videoType above 1 and adOver. Example: 100 gold with videoType
		// 2 and videoPower 2 gives 200 after an ad and 100 without one; the default videoType 1
		// never multiplies.
		amount = preAward.videoType > 1 && adOver ? preAward.number * preAward.videoPower : preAward.number;
		Debug.Log ("SendAward " + preAward.type.ToString () + " " + amount);
		// Types other than the three listed add nothing, yet the award is still cleared and its
		// amount returned.
		switch (preAward.type) {
		case GameCurrency.CurrencyType.Gold:
			GameGlobal.Get ().PGameCurrency.AddCurrency (GameCurrency.CurrencyType.Gold, amount);
			break;
		case GameCurrency.CurrencyType.HongBao:
			GameGlobal.Get ().PGameCurrency.AddCurrency (GameCurrency.CurrencyType.HongBao, amount);
			break;
		case GameCurrency.CurrencyType.GGB:
			GameGlobal.Get ().PGameCurrency.AddCurrency (GameCurrency.CurrencyType.GGB, amount);
			break;
		}
		preAward = null;
		return amount;
	}

	/// <summary>
	/// Replaces any award already prepared, then sends the new one at once.
	/// </summary>
	public void SendAward(GameCurrency.CurrencyType type, float value, bool adOver = false)
	{
		// Video type 2: an ad seen (adOver) gives videoPower times the value.
		prepareAward (type, value, 2);
		SendAward (adOver);
	}

	public MoneyAward GetPreAward()
	{
		return preAward;
	}
}
