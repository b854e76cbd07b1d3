/*
 * Places three star Animators along a bar and fires their "lose" and "acquire" triggers, with
 * i_StartStarCount tracking how many stars remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class StarSliderControl : MonoBehaviour
{
    public int i_StartStarCount = 3;
    public List<Animator> mLis_An_Star = new List<Animator>();

    public void InitStarPos(float oneStar ,float twoStar , float threeStar)
    {
        RectTransform node = this.gameObject.GetComponent<RectTransform>();
        // Each fraction scales the node's width: 0.5 on a 400-wide bar gives x 200. The list needs
        // at least three entries.
        mLis_An_Star[0].gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(node.sizeDelta.x * oneStar, 0);
        mLis_An_Star[1].gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(node.sizeDelta.x * twoStar, 0);
        mLis_An_Star[2].gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(node.sizeDelta.x * threeStar, 0);
    }

    public void LoseOneStar()
    {
        // The lost star is the one whose index equals the new count, so going from 3 to 2 triggers
        // index 2. Below 0 the count clamps and nothing triggers.
        i_StartStarCount -= 1;
        if (i_StartStarCount < 0)
        {
            i_StartStarCount = 0;
            return;
        }
            

        for (int i = mLis_An_Star.Count - 1; i >= 0; i--)
        {
            if(i == i_StartStarCount)
            {
                mLis_An_Star[i].SetTrigger("lose");
            }
        }
    }
    public void GetOneStar()
    {
        // Going from 2 to 3 triggers "acquire" on index 2. Past the list count the count clamps
        // and nothing triggers.
        i_StartStarCount += 1;
        if (i_StartStarCount > mLis_An_Star.Count)
        {
            i_StartStarCount = mLis_An_Star.Count;
            return;
        }
            
        for (int i = 0; i < mLis_An_Star.Count; i++)
        {
            if (i == i_StartStarCount - 1)
            {
                mLis_An_Star[i].SetTrigger("acquire");
            }
        }
    }

}
