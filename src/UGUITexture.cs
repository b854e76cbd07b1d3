using UnityEngine;

/// <summary>
/// 路径配置
/// </summary>
public class UGUITexture
{
    /// <summary>
    /// 获取图片
    /// </summary>
    /// <param name="name">图像名称</param>
    /// <returns></returns>
    public static Texture Getexture(string name)
    {
        // Resources.Load returns null when no texture exists at the path.
        return Resources.Load<Texture>("UI/Texture/" + name);
    }

    /// <summary>
    /// 获取国旗图片
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Texture GetFlagTexture(string name)
    {
        // Flags load from "Textures" (plural), while the other loaders use "Texture".
        return Resources.Load<Texture>("UI/Textures/Flag/" + name);
    }

    /// <summary>
    /// 获取Line图片
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Texture GetLineTexture(string name)
    {
        return Resources.Load<Texture>("UI/Texture/Line/" + name);
    }

    /// <summary>
    /// 获取Pen图片
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Texture GetPenTexture(string name)
    {
        return Resources.Load<Texture>("UI/Texture/Pen/" + name);
    }
}
