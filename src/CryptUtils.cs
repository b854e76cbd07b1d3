using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using UnityEngine;

/// <summary> File hashing off the main thread. </summary>
public static class CryptUtils
{
    /// <summary>
    /// Reads the file's MD5 on a worker and hands it, as lower-case hex, to onMd5 on the main
    /// thread in a later frame; null when the file cannot be read.
    /// </summary>
    public static void Md5FromFileAsyn(string path, Action<string> onMd5)
    {
        Task<string> task = Task.Run(() => Convert.ToHexString(MD5.HashData(File.ReadAllBytes(path))).ToLowerInvariant());
        Singleton<TimerManager>.Instance.StartCoroutine(WaitMd5(task, onMd5));
    }

    private static IEnumerator WaitMd5(Task<string> task, Action<string> onMd5)
    {
        while (!task.IsCompleted)
        {
            yield return null;
        }
        if (task.IsFaulted)
        {
            Debug.LogException(task.Exception.GetBaseException());
        }
        onMd5?.Invoke(task.IsFaulted ? null : task.Result);
    }
}
