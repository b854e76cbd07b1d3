/*
 * Base for components that override UpdateModule, an editor context-menu command that caches scene
 * data.
 */
using UnityEngine;

public class LoadDataTool : MonoBehaviour
{
    [ContextMenu("读取静态数据")]
    public virtual void UpdateModule()
    {
    }
}
