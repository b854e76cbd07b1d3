/*
 * In-game HUD panel. On awake it shows the current and next chapter numbers and wires the three
 * buttons. On start it fills the bullet slider from TagerCount, zeroes level progress and sets the
 * star slider to a full 3 of 3. During play, callers push changes through OnUpdateBullet,
 * OnShotingUpdateBullet, OnEndOneLevel and OnReset. Home and reset taps go out through the two ED_
 * events.
 */
using MT;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GamePanel : EffectWidget
{
    public List<MapTemplate> lis_ChapterMap = new List<MapTemplate>();
    /// <summary>
    /// Raised by the home button, after the optional interstitial ad.
    /// </summary>
    public ED_Void ED_OnGamePanelClickOut;
    public ED_Void ED_OnGamePanelClickReset;

    public UGUIItemSlider Slider_Level;
    public UGUIItemSlider Slider_Bullet;
    public UGUIItemSlider Slider_Star;

    public Animator an_KillCharacter;

    public Button btn_home;
    public Button btn_reset;
    public Button btn_skip;

    public Text tx_level_from;
    public Text tx_level_to;
    public Text tx_count;

    public int TagerCount;

    public bool b_BounsMap;
    protected override void SuperOnAwake()
    {

        tx_level_from.text = GameArchives.ChapterIndex.ToString();
        tx_level_to.text = (GameArchives.ChapterIndex + 1).ToString();
        btn_home.onClick.AddListener(OnClickHome);
        btn_reset.onClick.AddListener(OnClickReset);
        btn_skip.onClick.AddListener(OnClickSkip);
    }

    protected override void SuperOnStart()
    {
        OnUpdateBullet(TagerCount, b_BounsMap);
        Slider_Level.Value = 0;

        Slider_Star.MaxValue = 3;
        Slider_Star.Value = 3;
    }

    /// <summary>
    /// Resets both the slider's maximum and its current value to the bullet count. The bonus flag
    /// hides the parent object of the count text.
    /// </summary>
    public void OnUpdateBullet(int bullet, bool bounsMap = false)
    {
        Slider_Bullet.UpdateMaxValue(bullet);
        Slider_Bullet.Value = bullet;
        tx_count.text = "x" + bullet;
        tx_count.transform.parent.gameObject.SetActive(!bounsMap);
    }

    /// <summary>
    /// Only moves the value, keeping the maximum from OnUpdateBullet, and fires the "t_kill"
    /// trigger on every call.
    /// </summary>
    public void OnShotingUpdateBullet(int bullet)
    {
        Slider_Bullet.Value = bullet;
        tx_count.text = "x" + bullet;
        an_KillCharacter.SetTrigger("t_kill");
    }

    public void OnEndOneLevel()
    {

        Slider_Level.Value++;
    }

    public void OnReset()
    {

        Slider_Level.Value = 0;
    }


    void OnClickHome()
    {
        // Interstitial only from chapter 4 on (index greater than 3); the out event fires either
        // way.
        if (GameArchives.ChapterIndex > 3)
            Singleton<AdsManager>.Instance.PlayInterstitialAd(new Dictionary<string, object> { { "from", "chapter_end" } });
        ED_OnGamePanelClickOut?.Invoke();
    }

    void OnClickReset()
    {
        ED_OnGamePanelClickReset?.Invoke();
    }
    void OnClickSkip()
    {
    }
}
