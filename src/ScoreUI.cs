/*
 * Displays an integer with up to six digit images. Start activates children "num_01" to "num_06",
 * stores each one's "sp_num" image and animation event component, then shows 0. SetNum fills one
 * slot per decimal digit from left to right with sprite NumTitile plus the digit and hides the
 * rest. When NeedPlayAnimator is set, it also plays "changeNum01".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreUI : MonoBehaviour
{
    public bool NeedPlayAnimator = true;
    public string NumTitile = "num_";
    class NumPre
    {
        public int Num;
        public Image Sp_Num;
        public UGUIAnimationEvent An_Event;
        public Animator An_Model;
    }
    List<NumPre> mLis_NumPre = new List<NumPre>();
    RectTransform mRectModel;
    Animator An_Model;
    void Start()
    {
        for (int i = 1; i < 7; i++)
        {
            // i runs from 1 to 6, giving the names "num_01" to "num_06".
            RectTransform mRect = MTUtils.FindComponent<RectTransform>(gameObject, "num_0" + i);
            mRect.gameObject.SetActive(true);
            NumPre num = new NumPre();
            num.Num = 0;
            num.Sp_Num = MTUtils.FindComponent<Image>(mRect.gameObject, "sp_num");
            num.An_Event = mRect.gameObject.GetComponent<UGUIAnimationEvent>();
            mLis_NumPre.Add(num);
        }
        An_Model = gameObject.GetComponent<Animator>();
        SetNum(0);
    }

    public void SetNum(int nums)
    {
        char[] str_Num = nums.ToString().ToCharArray();
        for (int i = 0; i < mLis_NumPre.Count; i++)
        {
            // Example: 305 gives "num_3", "num_0" and "num_5" in slots 1 to 3, and slots 4 to 6
            // are hidden.
            if (i < str_Num.Length)
            {
                NumPre numPre = mLis_NumPre[i];
                numPre.An_Event.gameObject.SetActive(true);
                numPre.Num = int.Parse(str_Num[i].ToString());
                if (NeedPlayAnimator)
                {
                    An_Model.Play("changeNum01");
                }
                numPre.Sp_Num.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, NumTitile + numPre.Num);
            }
            else
            {
                mLis_NumPre[i].An_Event.gameObject.SetActive(false);
            }
        }
    }
}
