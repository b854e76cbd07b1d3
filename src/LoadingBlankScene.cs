/*
 * On start, unloads unreferenced assets and forces a garbage collection pass.
 */
using System;
using UnityEngine;

public class LoadingBlankScene : MonoBehaviour
{
    void Start()
    {
        Debug.Log("Loading Blank Scene: release resources.");
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
}
