/*
 * Shows a combo score with up to three digit images plus tiered effects. SuperOnAwake looks up, by
 * name, the title image, three digit images, three effect objects and a particle system. SetScore
 * restarts the particle system and turns on one effect object per tier. From 3 upward it also
 * spawns a pooled coin. It then shows one digit image per decimal digit, hides the unused slots
 * and plays "popupjump". The ChangeSprite methods reapply each slot's stored digit sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class PopupScorePanel : EffectWidget
{
    private int Score;

    private GameObject Effect_0;

    private GameObject Effect_1;

    private GameObject Effect_2;

    private ParticleSystem Effect_Pupou;

    class NumData
    {
        public char char_Num;
        public GameObject Sp_Num;

        public Image Icon;
        public NumData(Image icon, string eventname, ED_Void eD_Void)
        {
            Icon = icon;
            
            // The digit's visible container is the image's parent; SetScore toggles it per slot.
            Sp_Num = icon.transform.parent.gameObject;
        }
    }
    
    private List<NumData> Lis_NumData = new List<NumData>();
    private Animator sAnimator;

    protected override void SuperOnAwake()
    {
        MTUtils.FindComponent<Image>(gameObject, "Score").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, StringTemplate.Tem("@1015").text);
        
        sAnimator = gameObject.GetComponent<Animator>();
        NumData n0 = new NumData(MTUtils.FindComponent<Image>(gameObject, "Num_0"), "ChangeSprite0", ChangeSprite0);
        NumData n1 =new NumData(MTUtils.FindComponent<Image>(gameObject, "Num_1"), "ChangeSprite1", ChangeSprite1);
        NumData n2 = new NumData(MTUtils.FindComponent<Image>(gameObject, "Num_2"), "ChangeSprite2", ChangeSprite2);
        Lis_NumData.Add(n0);
        Lis_NumData.Add(n1);
        Lis_NumData.Add(n2);

        Effect_0 = MTUtils.FindGameObjectByName(gameObject, "Effect_0");
        Effect_1 = MTUtils.FindGameObjectByName(gameObject, "Effect_1");
        Effect_2 = MTUtils.FindGameObjectByName(gameObject, "Effect_2");
        Effect_Pupou = MTUtils.FindComponent<ParticleSystem>(gameObject, "Effect_Pupou");
    }

    protected override void SuperOnStart()
    {
    }

    public void SetScore(int score)
    {
        Score = score;
        Effect_Pupou.Clear();
        Effect_Pupou.Play();

        // The tiers are exclusive, so only the highest reached is turned on: 12 activates Effect_1
        // alone.
        if(Score >= 15)
        {
            Effect_2.SetActive(true);
        }
        else if(Score >= 10)
        {
            Effect_1.SetActive(true);
        }
        else if (Score >= 5)
        {
            Effect_0.SetActive(true);
        }

        if(Score >= 3)
        {
            // The coin starts at the particle system's position and is recycled after 2 seconds.
            GameObject coin = PoolManager.Instance.CreatePool("Shop/gold", PoolType.None);
            coin.transform.position = Effect_Pupou.transform.position;
            PoolManager.Instance.TimingRecycleObj(2f, coin);
        }

        char[] chars = score.ToString().ToCharArray();

        // Example: 42 fills slot 0 with "combo_4" and slot 1 with "combo_2", and hides slot 2.
        // Only the first three characters of a longer number are shown.
        for(int i = 0; i < 3; i++)
        {
            if (i < chars.Length)
            {
                Lis_NumData[i].Sp_Num.SetActive(true);
                Lis_NumData[i].char_Num = chars[i];
                Lis_NumData[i].Icon.sprite = 
                UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "combo_" + Lis_NumData[i].char_Num);
            }
            else
            {
                Lis_NumData[i].Sp_Num.SetActive(false);
            }
      
        }
        sAnimator.Play("popupjump");
    }

    private void ChangeSprite0()
    {
         // Rebuilds the sprite from char_Num, so it shows the digit last stored by SetScore.
         Lis_NumData[0].Icon.sprite = 
        UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "combo_" + Lis_NumData[0].char_Num);
    }

    private void ChangeSprite1()
    {
         Lis_NumData[1].Icon.sprite = 
        UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "combo_" + Lis_NumData[1].char_Num);
    }

    private void ChangeSprite2()
    {
         Lis_NumData[2].Icon.sprite = 
        UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "combo_" + Lis_NumData[2].char_Num);
    }
}
