using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chapter reward screen: shows the chapter won with its gold and the last map's bullets, gives the
/// weapon waiting for level-up its parts and advances the map style. Next hands on to the next
/// chapter, or to the new style's scene once the style changes.
/// </summary>
public class WinPanel : EffectWidget
{
    public int i_GoldCount;
    public List<MapTemplate> lis_ChapterMap;
    public int i_ResidueBullet;
    public ED_Void ED_OnClickNext;

    public Text tx_chapter;
    public Text tx_gold;
    public Text tx_bullet;
    public GameObject go_WeaponProgress;
    public Text tx_weapon;
    public Text tx_progress;
    public Image img_progress;
    public Button btn_next;

    private string str_NextScene = "";

    protected override void SuperOnAwake()
    {
        btn_next.onClick.AddListener(OnClickNext);
    }

    protected override void SuperOnStart()
    {
        // The chapter index has already moved on, so the chapter won is the one before it.
        tx_chapter.text = string.Format(StringTemplate.Tem("@1004").text, GameArchives.ChapterIndex - 1);
        tx_gold.text = i_GoldCount.ToString();
        tx_bullet.text = i_ResidueBullet.ToString();
        UpdateWeaponProgress();
        UpdateSceneStyle();
    }

    void UpdateWeaponProgress()
    {
        string key = GoodsManager.GetSignGoods(GoodsType.Weapon, SignActionType.WaitLevelUp, "");
        WeaponTemplate temp = key == "" ? null : WeaponTemplate.Tem(key);
        go_WeaponProgress.SetActive(temp != null);
        if (temp == null)
        {
            return;
        }
        int count = GoodsManager.AddGoods(GoodsType.WeaponDebris, temp.key, temp.GetProgress, "WinPanel");
        tx_weapon.text = temp.key;
        tx_progress.text = Mathf.Min(count, temp.UnlockCount) + "/" + temp.UnlockCount;
        img_progress.fillAmount = Mathf.Clamp01((float)count / temp.UnlockCount);
        if (count < temp.UnlockCount)
        {
            return;
        }
        // Full: the weapon is offered, and the mark moves to the next weapon in table order that
        // is neither owned nor hidden.
        Singleton<PanelManager>.Instance.Create<NewWeaponPanel>("UI/Prefabs/NewWeaponPanel",
            GameObject.Find("UICanva/Canvas"), panel => panel.temp_Weapon = temp);
        List<WeaponTemplate> list = GameArchives.WeaponTemp;
        string next = "";
        for (int i = list.IndexOf(temp) + 1; i < list.Count; i++)
        {
            if (list[i].Level >= 0 && !GoodsManager.IsHaveGoods(GoodsType.Weapon, list[i].key))
            {
                next = list[i].key;
                break;
            }
        }
        GoodsManager.SignGoods(GoodsType.Weapon, SignActionType.WaitLevelUp, next);
    }

    void UpdateSceneStyle()
    {
        int count = PlayerPrefsManager.GetInt("S-SceneStyleChange", 0) + 1;
        int last = GoodsManager.GetSignGoods(GoodsType.SceneStyle, SignActionType.LastSceneStyle, 1);
        // At the interval the previewed style becomes the current one, if the list holds it.
        if (count >= GameSetting.Instance.i_SceneStyleChangeInterval && last < GameSetting.Instance.lis_SceneStyle.Count)
        {
            GoodsManager.SignGoods(GoodsType.SceneStyle, SignActionType.NowSceneStyle, last);
            GoodsManager.SignGoods(GoodsType.SceneStyle, SignActionType.LastSceneStyle, last + 1);
            count = 0;
            str_NextScene = GameSetting.Instance.lis_SceneStyle[last].SceneStyleName;
        }
        PlayerPrefsManager.SetInt("S-SceneStyleChange", count);
    }

    void OnClickNext()
    {
        if (str_NextScene == "")
        {
            ED_OnClickNext?.Invoke();
            return;
        }
        Singleton<PanelManager>.Instance.ClosePanel(this);
        Singleton<PanelManager>.Instance.LoadScene(str_NextScene);
    }
}
