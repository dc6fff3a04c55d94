/*
 * Unity component whose public methods open the luck wheel screen, show the free-gold click result
 * on its button, or reset all stored record data.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITestMenu : MonoBehaviour
{
  public Button btn_freeGold;
  private void Start()
  {
    
  }
  private void Update()
  {

  }
  private void OnEnable()
  {
  }
  public void testLuckWheel()
  {
    UIManager.Get().show(UIName.UILuckeyWheel);
  }
  #region FreeGold
  public void TestFreeGold()
  {
    int rs = MoneyGames.Get().FreeGoldClick();
    // Needs a child named Text with a Text component under btn_freeGold, or this lookup fails.
    btn_freeGold.transform.Find("Text").GetComponent<Text>().text = rs.ToString();
  }
  #endregion
  public void CleanData()
  {
    GameGlobal.Get().PRecordManager.ResetAllData();
  }

}
