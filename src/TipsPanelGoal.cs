/*
 * Queues goal notices and shows them one at a time on a panel that slides in from the left marker
 * to the center, holds, then slides out to the right. Create instantiates the prefab under the
 * scene's Canvas and keeps the instance in sTipsPanelGoal. AddText appends to mContens and tries
 * Show, which starts a notice only when the UI is ready and nothing is on screen. The head of the
 * queue stays in place while it is displayed. InvokTipsOut's slide-out callback removes it, then
 * starts the next notice or hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine.SceneManagement;

public class TipsPanelGoal : MonoBehaviour {
    /// <summary>
    /// Set by Create; calling Create again replaces it.
    /// </summary>
    public static TipsPanelGoal sTipsPanelGoal;

    private RectTransform Pos_Center;
    private RectTransform Pos_Left;
    private RectTransform Pos_Right;

    private RectTransform MoveTips;
    private Text Text_TipsName;
    private Text Text_TipsCount;
    private Image Sp_TipsName;
    private Image Sp_TipsType01;
    private Image Sp_TipsType02;
    private ScoreUI mScoreUI01;
    private ScoreUI mScoreUI02;
    /// <summary>
    /// True from the start of a slide-in until its slide-out finishes, so queued notices wait their
    /// turn.
    /// </summary>
    private bool mPlaying;

    /// <summary>
    /// Pending notices in arrival order; index 0 is the one being shown or about to be shown.
    /// </summary>
    List<NotifyInfo> mContens = new List<NotifyInfo>();


    public static TipsPanelGoal Create() {
        sTipsPanelGoal = MTUtils.InstantiateDump("UI/Prefab/TipsPanelGoal", GameObject.Find("Canvas")).AddComponent<TipsPanelGoal>();
        return sTipsPanelGoal;
    }

    void Start() {
        InitUI();
        // Notices added before Start waited for the UI; the first one starts now.
        Show();
    }


    void InitUI() {
        Pos_Center = MTUtils.FindComponent<RectTransform>(gameObject, "Center");
        Pos_Left = MTUtils.FindComponent<RectTransform>(gameObject, "Left");
        Pos_Right = MTUtils.FindComponent<RectTransform>(gameObject, "Right");
        MoveTips = MTUtils.FindComponent<RectTransform>(gameObject, "MoveTips");
        Text_TipsName = MTUtils.FindComponent<Text>(gameObject, "TipsName");
        Text_TipsCount = MTUtils.FindComponent<Text>(gameObject, "TipsCount");
        Sp_TipsName = MTUtils.FindComponent<Image>(gameObject, "SpTipsName");
        Sp_TipsType01 = MTUtils.FindComponent<Image>(gameObject, "SpTipsType01");
        Sp_TipsType02 = MTUtils.FindComponent<Image>(gameObject, "SpTipsType02");
        mScoreUI01 = MTUtils.FindComponent<ScoreUI>(gameObject, "TipsScore01");
        mScoreUI02 = MTUtils.FindComponent<ScoreUI>(gameObject, "TipsScore02");
        MoveTips.gameObject.SetActive(false);
    }

    void Show() {
        // A notice starts only when the queue is non-empty, the UI is set up, none is sliding and
        // no pending slide-out is scheduled; otherwise AddText just leaves it queued.
        if (mContens.Count > 0&& MoveTips&& !mPlaying&& !IsInvoking("InvokTipsOut")) {
            mPlaying = true;
            // The notice name is the sprite name looked up in the Game atlas.
            Sp_TipsName.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, mContens[0].name);
            // Count picks the badge: below 2 shows none, exactly 2 shows the first badge with its
            // score, and above 2 shows the second. For example, count 5 shows SpTipsType02 with 5.
            if (mContens[0].count < 2) {
                Sp_TipsType01.gameObject.SetActive(false);
                Sp_TipsType02.gameObject.SetActive(false);
            }
            else if (mContens[0].count == 2) {
                Sp_TipsType01.gameObject.SetActive(true);
                Sp_TipsType02.gameObject.SetActive(false);
                mScoreUI01.SetNum(mContens[0].count);
            }
            else if (mContens[0].count > 2) {
                Sp_TipsType01.gameObject.SetActive(false);
                Sp_TipsType02.gameObject.SetActive(true);
                mScoreUI02.SetNum(mContens[0].count);
            }

            MoveTips.gameObject.SetActive(true);
            MoveTips.transform.localPosition = Pos_Left.transform.localPosition;
            // The slide-in takes 0.3 s and the 1 s timer starts at the same moment, so the notice
            // rests at the center for about 0.7 s before sliding out.
            MoveTips.transform.DOLocalMoveX(Pos_Center.transform.localPosition.x, 0.3f);
            Invoke("InvokTipsOut", 1f);
        }

    }
    void InvokTipsOut() {
        MoveTips.transform.DOLocalMoveX(Pos_Right.transform.localPosition.x, 0.3f).OnComplete(() => {
            mPlaying = false;
            // Removal waits until the slide-out completes and mPlaying is cleared, so the
            // following Show finds the next notice at index 0.
            mContens.RemoveAt(0);
            if (mContens.Count > 0) {
                Show();
            } else {
                MoveTips.gameObject.SetActive(false);
            }
        });
    }

    public void AddText(string name, string type, int count) {
        mContens.Add(new NotifyInfo(name, type, count));
        Show();
    }

    class NotifyInfo {
        public string name = "";
        public string type = "";
        public int count = 0;
        public NotifyInfo(string _name, string _type,int _count) {
            name = _name;
            type = _type;
            count = _count;
        }
    }


}
