/*
 * Draws a character whose head and body sprites are picked by the index from
 * MoneyUtil.GetLvConfigIndex. Indices above 36 shift the images up 45 units and the face down 45.
 * Init wires the face button to ChangeBiaoqing, which shows a random face 1 to 4 that differs from
 * the one currently shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class XiaoRen : MonoBehaviour {
    public Image img_tou;
    public Image img_shenti;
    public Image img_biaoqing;
    public Button btn_change;

    /// <summary>
    /// Number of face sprites; valid ids run from 1 to this value.
    /// </summary>
    int _biaoqing_id_num = 4;
    /// <summary>
    /// Starts at 3, so the first change never picks face 3.
    /// </summary>
    int _cur_biaoqing_id = 3;

    public void Init () {
        // Each Init call adds one more listener, so Init is meant to run once per instance.
        btn_change.onClick.AddListener(()=>{
            ChangeBiaoqing();
        });
    }

    public void ShowXiaoRen () {
        int index = MoneyUtil.GetLvConfigIndex();
        string path = "image/tou/tou-" + index.ToString();
        img_tou.sprite = Resources.Load<Sprite>(path);
        img_tou.SetNativeSize();

        string path2 = "image/shenti/shenti-" + index.ToString();
        img_shenti.sprite = Resources.Load<Sprite>(path2);
        img_shenti.SetNativeSize();

        // Larger indices use art that sits differently, so the parts are offset to line up.
        if(index > 36) {
            img_tou.transform.localPosition = new Vector3(0, 45, 0);
            img_shenti.transform.localPosition = new Vector3(0, 45, 0);
            img_biaoqing.transform.localPosition = new Vector3(5, -45, 0);
        }
        else {
            img_tou.transform.localPosition = new Vector3(0, 0, 0);
            img_shenti.transform.localPosition = new Vector3(0, 0, 0);
            img_biaoqing.transform.localPosition = new Vector3(5, 0, 0);
        }
    }

    public void ChangeBiaoqing () {
        // Range with int arguments excludes the upper bound, giving 0 to 3, then 1 to 4 after
        // adding 1.
        int bq_index = UnityEngine.Random.Range(0, _biaoqing_id_num) + 1;
        if(bq_index == _cur_biaoqing_id) {
            // Jumps two faces ahead on a repeat: 1 becomes 3, 2 becomes 4, 3 becomes 1 and 4
            // becomes 2, so the result always differs from the current face.
            bq_index = (bq_index + 1) % _biaoqing_id_num + 1;
        }
        // The shown face is what the next repeat check compares against.
        _cur_biaoqing_id = bq_index;

        string path = "image/biaoqing/biaoqing0-" + bq_index.ToString();
        Debug.Log(path);
        img_biaoqing.sprite = Resources.Load<Sprite>(path);
        img_biaoqing.SetNativeSize();
    }
}
