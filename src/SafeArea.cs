/*
 * At start, lowers the RectTransform's top edge by half the gap between the screen height and the
 * safe area height, less 23 when that gap is positive.
 */
using UnityEngine;
using UnityEngine.UI;


public class SafeArea : MonoBehaviour
{
    void Start()
    {
        RectTransform trans = gameObject.GetComponent<RectTransform>();
        var height = (Screen.height - Screen.safeArea.height) / 2;
        if (height > 0)
        {
            height -= 23;
        }
        trans.offsetMin = new Vector2(trans.offsetMin.x, trans.offsetMin.y);
        trans.offsetMax = new Vector2(trans.offsetMax.x, trans.offsetMax.y- height);
    }
}
