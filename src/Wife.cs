/*
 * Loads a wife's head and body sprites from Resources by the names in her config, sizing each
 * image to its sprite. With check set, an unowned wife is tinted dark grey. Without it, or when
 * owned, both images stay white.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Wife : MonoBehaviour {
    public Image img_tou;
    public Image img_shenti;

    public void Init () {
    }

    /// <summary>
    /// Color's three-argument constructor leaves alpha at 1, so unowned art is darkened to 20%
    /// brightness but not faded.
    /// </summary>
    static Color gray = new Color(0.2f, 0.2f, 0.2f);
    public void ShowWife (JsonModels.WifeConfig config, bool check = false) {
        string path = "image/wife_head/" + config.head_pic;
        Debug.Log(path);
        // Resources.Load yields null when no sprite exists at the path.
        img_tou.sprite = Resources.Load<Sprite>(path);
        img_tou.SetNativeSize();

        string path2 = "image/wife_body/" + config.body_pic;
        img_shenti.sprite = Resources.Load<Sprite>(path2);
        img_shenti.SetNativeSize();
        // Without check, white is set again so an image reused after a grey display returns to
        // full colour.
        if(check) {
            bool have = MoneyGames.Get().HaveWife(config.id);
            img_shenti.color = have ? Color.white : gray;
            img_tou.color = have ? Color.white : gray;
        }
        else {
            img_shenti.color = Color.white;
            img_tou.color = Color.white;
        }
    }
}
