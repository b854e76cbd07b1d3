using System.Collections.Generic;

/// <summary>
/// Chapter-won screen. GameScene fills the gold, chapter maps and bullets left before it opens.
/// </summary>
public class WinPanel : EffectWidget
{
    public int i_GoldCount;
    public List<MapTemplate> lis_ChapterMap = new List<MapTemplate>();
    public int i_ResidueBullet;
    public ED_Void ED_OnClickNext;

    protected override void SuperOnAwake()
    {
    }

    protected override void SuperOnStart()
    {
    }
}
