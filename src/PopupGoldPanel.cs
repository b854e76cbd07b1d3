/*
 * PopupGold lazily creates a single panel under Canvas_Top and hides its gold template. Each later
 * call spawns up to 20 clones of that template with random positions, animator speeds and delayed
 * shrinks. It also starts a one-second linear tween from 0 to count after a one-second delay; the
 * tween's callback only records the latest value.
 */
using DG.Tweening;
using UnityEngine;

public class PopupGoldPanel : MonoBehaviour
{

    static private RectTransform gold;

    static private PopupGoldPanel sPopupGoldPanel;

    static public void PopupGold(int count)
    {
        if(sPopupGoldPanel == null)
        {
            sPopupGoldPanel = MTUtils.InstantiateDump("UI/Prefabs/PopupGoldPanel", GameObject.Find("UICanva/Canvas_Top")).AddComponent<PopupGoldPanel>();
            gold = MTUtils.FindComponent<RectTransform> (sPopupGoldPanel.gameObject, "gold");
            gold.gameObject.SetActive(false);
        }
        
        sPopupGoldPanel.SetCount(count);
    }

    public void SetCount(int count)
    {
        // Caps the clone count: 35 coins spawn 20 clones, and 5 coins spawn 5.
        int max = count > 20 ? 20 : count;

        for(int i = 0; i < max; i++)
        {
            GoldFly();
        }
        int lastgold = 0;
        DOTween.To(() => 0, 
        (x)=>
            {
                if(lastgold != x)
                {
                    lastgold = x;
                }
            }, count, 1).SetEase(Ease.Linear).SetDelay(1);
    }

    private void GoldFly()
    {
        // Each clone is parented beside the hidden template, so it shares the template's layout
        // space.
        RectTransform ware = GameObject.Instantiate<RectTransform>(gold, gold.transform.parent);

        ware.gameObject.SetActive(true);
        ware.GetComponent<Animator>().speed = Random.Range(0.4f, 1f);

        // Scatters the clone within a 220-by-220 square centred on its anchor.
        ware.anchoredPosition = new Vector2(Random.Range(-110f, 110f), Random.Range(-110f, 110f));
        ware.transform.DOScale(Vector3.one * 0.5f , Random.Range(0.0f, 1.0f)).SetDelay(1);
        ware.gameObject.SetActive(true);
    }
}
