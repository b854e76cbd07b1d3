/*
 * Lose screen. It shows the current chapter through the "@1004" template and passes the retry tap
 * out through ED_OnClickAgain.
 */
using UnityEngine;
using UnityEngine.UI;

public class LosePanel : EffectWidget
{
    public MapTemplate temp_Map;
    public ED_Void ED_OnClickAgain;

    public Text tx_level;

    public Button btn_again;


    protected override void SuperOnAwake()
    {
        btn_again.onClick.AddListener(OnClickAgain);
    }

    protected override void SuperOnStart()
    {
        tx_level.text = string.Format(StringTemplate.Tem("@1004").text, GameArchives.ChapterIndex);
    }

    void OnClickAgain()
    {
        ED_OnClickAgain?.Invoke();
    }



}
