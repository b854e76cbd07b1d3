/*
 * Static entry points each lazily instantiate a prefab, attach PopupTipsPanel and cache the result
 * in one of four static slots: text tips, score, top icon and headshot. Both text entry points
 * share one slot. Each setter restarts the animator, then schedules "outtips" with Invoke and
 * cancels any pending one. Repeated calls therefore postpone the exit. Start binds animation
 * events named "DestroyTips" and "PopupNextTop" to their methods. The top icon panel keeps a
 * queue, showing its head item and advancing on each PopupNextTop.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PopupTipsPanel : MonoBehaviour
{

    private Animator mAnimator;
    static private PopupTipsPanel mPopupTipsPanel;

    static private PopupTipsPanel mPopupScorePanel;

        static private PopupTipsPanel mPopupTopIconPanel;

            static private PopupTipsPanel mPopupHeadShotPanel;
    
    static public void PopupTips(string txt)
    {
        PopupTips(txt, Color.white);
    }

    static public void PopupTips(string txt, Color color)
    {
        if (mPopupTipsPanel == null)
        {
            mPopupTipsPanel = MTUtils.InstantiateDump("UI/Prefabs/PopupTipsPanel", GameObject.Find("UICanva/Canvas_Top")).AddComponent<PopupTipsPanel>();
        }

        mPopupTipsPanel.SetText(txt, color);
    }

    static public void PopupStarTips(string txt)
    {
        if (mPopupTipsPanel == null)
        {
            // This shares mPopupTipsPanel with PopupTips, so an existing text tips panel is reused
            // instead of loading the star prefab.
            mPopupTipsPanel = MTUtils.InstantiateDump("UI/Prefabs/PopupStarPanel", GameObject.Find("UICanva/Canvas_Top")).AddComponent<PopupTipsPanel>();
        }

        mPopupTipsPanel.SetText(txt, Color.white);
    }

    
    static public void PopupTips(int txt)
    {
        if (mPopupScorePanel == null)
        {
            mPopupScorePanel = MTUtils.InstantiateDump("UI/Prefabs/PopupScorePanel", GameObject.Find("UICanva/Canvas_Top/TipsParent")).AddComponent<PopupTipsPanel>();
        }

        mPopupScorePanel.SetScore(txt);
    }

    static public void PopupTips(string icon, string txt)
    {
        if (mPopupTopIconPanel == null)
        {
            mPopupTopIconPanel = MTUtils.InstantiateDump("UI/Prefabs/PopupTopPanel", GameObject.Find("UICanva/Canvas_Top/TopParent")).AddComponent<PopupTipsPanel>();
            // Only the call that creates the panel displays at once. Every call, including that
            // one, enqueues, so the displayed item is at index 0.
            mPopupTopIconPanel.SetIconText(icon, txt); 
        }

        // Example: three quick calls show the first item and queue three. Each PopupNextTop drops
        // the head and shows the next one.
        mPopupTopIconPanel.lis_IconTipsData.Add(new IconTipsData(icon, txt));
        
    }

    static public void PopupHeadShot()
    {
        if (mPopupHeadShotPanel == null)
        {
            mPopupHeadShotPanel = MTUtils.InstantiateDump("UI/Prefabs/PopupHeadShotPanel", GameObject.Find("UICanva/Canvas_Top/TopParent")).AddComponent<PopupTipsPanel>();
        }
        mPopupHeadShotPanel.SetHeadShot();
    }

    void Start()
    {
        UGUIAnimationEvent e = gameObject.GetComponent<UGUIAnimationEvent>();
        // These names must match the animation events in the prefab's clips.
        e.SetCallBackEvent("DestroyTips", DestroyTips);
        e.SetCallBackEvent("PopupNextTop", PopupNextTop);
    }

    public class IconTipsData{
        public string Icon;
        public string Txt;
        public IconTipsData(string icon, string txt)
        {
            Icon = icon;
            Txt = txt;
        }
    }
    public List<IconTipsData> lis_IconTipsData = new List<IconTipsData>();

    public void SetScore(int txt)
    {
        mAnimator = mPopupScorePanel.GetComponent<Animator>();

        mAnimator.Play("NoState");
        if (IsInvoking("OpenAnimator"))
        {
            CancelInvoke("OpenAnimator");
        }
        // A call 0.3 s after the previous one cancels the pending exit, so "outtips" plays 0.5 s
        // after the latest call.
        Invoke("OpenAnimator", 0.5f);
        string mtxt = txt.ToString();
        if (mtxt.Length > 0)
        {
            // Only the last digit is used: 27 selects sprite "7".
            MTUtils.FindComponent<Image>(gameObject, "Num_0").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, mtxt.Substring(mtxt.Length - 1));
        }
    }

    public void SetText(string txt, Color color)
    {
        mAnimator = mPopupTipsPanel.GetComponent<Animator>();
        mAnimator.Play("NoState");
        if (IsInvoking("OpenAnimator"))
        {
            CancelInvoke("OpenAnimator");
        }
        // Text tips stay for 1 second, compared with 0.5 s for score and 0.6 s for headshot.
        Invoke("OpenAnimator", 1);

        Text _Text = MTUtils.FindComponent<Text>(gameObject, "Text");
        _Text.color = color;
        _Text.text = txt;
    }

    public void SetHeadShot()
    {
        mAnimator = mPopupHeadShotPanel.GetComponent<Animator>();
        mAnimator.Play("NoState");

        if (IsInvoking("OpenAnimator"))
        {
            CancelInvoke("OpenAnimator");
        }
        Invoke("OpenAnimator", 0.6f);
    }

    public void SetIconText(string icon, string txt)
    {
        mAnimator = mPopupTopIconPanel.GetComponent<Animator>();
        // Restarts "popuptop" on layer 0 from time 0, so each queued item replays the full clip.
        mAnimator.Play("popuptop", 0, 0);

        MTUtils.FindComponent<Image>(gameObject, "Icon").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, icon);
        MTUtils.FindComponent<Text>(gameObject, "Text").text = txt;
    }

    void PopupNextTop()
    {
        // Removes the item that just finished showing. The list is empty only after the last item.
        lis_IconTipsData.RemoveAt(0);
        if (lis_IconTipsData.Count == 0)
        {
            // Clearing the slot makes the next top tip create a fresh panel.
            mPopupTopIconPanel = null;
            Destroy(gameObject);
        }
        else
        {
            SetIconText(lis_IconTipsData[0].Icon, lis_IconTipsData[0].Txt);
        }
    }

    void OpenAnimator()
    {
        mAnimator.Play("outtips");
    }
    public void DestroyTips()
    {
        // Clears only the slot of the panel that is destroyed.
        if (mPopupTipsPanel == this) mPopupTipsPanel = null;
        if (mPopupHeadShotPanel == this) mPopupHeadShotPanel = null;
        Destroy(gameObject);
    }
}
