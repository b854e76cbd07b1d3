/// <summary>
/// Kinds of goods GoodsManager stores. Member names are part of the save keys, so never rename.
/// </summary>
public enum GoodsType
{
    Weapon,
    WeaponSkin,
    WeaponDebris,
    RewardWeapons,
    AttributeLevel,
    SceneStyle,
    UnlockCondition
}

/// <summary> Named slots GoodsManager.SignGoods records a value under. </summary>
public enum SignActionType
{
    NowSceneStyle,
    LastSceneStyle,
    WaitLevelUp
}

/// <summary> How a target was killed; also the counters that unlock skins. </summary>
public enum UnlockCondition
{
    BulletKill,
    HeadShotKill,
    ExplodeKill,
    FallKill,
    PassChapter
}

public enum CurrencyType
{
    Gold
}

/// <summary> Groups of pooled objects. </summary>
public enum PoolType
{
    None,
    Map,
    Weapon,
    Bullet,
    Effect
}

namespace MTApplication
{
    public enum TapticImpactType
    {
        Light,
        Medium,
        Heavy
    }

    /// <summary> Store the build is published on. </summary>
    public enum Channel
    {
        unknown
    }
}
