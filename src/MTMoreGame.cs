/*
 * Fetches a remote promotion manifest for other games, caches each promo's animated GIF locally,
 * and shows one of the ready entries in a view picked at random by weight. Fetch starts a chain
 * that runs on the lazily created singleton. LoadManifest downloads and parses the JSON and drops
 * entries whose local path falls outside the temporary cache folder. Verifyfile then checks
 * existing files by MD5 one at a time, and OnLoadGif downloads the remaining GIFs one per round.
 * CanShow and Show consider only entries marked Completed, and a failed request is retried after a
 * delay that doubles each time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.Networking;
using System;
using LitJson;

public class MTMoreGame : MonoBehaviour
{
    /// <summary>
    /// Created on first access to Instance and hosted on a DontSave GameObject kept with
    /// DontDestroyOnLoad, so its coroutines and Invoke retries keep running across scene loads.
    /// </summary>
    static MTMoreGame sInstance = null;
    public static MTMoreGame Instance {
        get {
            if (sInstance == null) {
				GameObject gameObj = new GameObject("__mt_moregame__");
				sInstance = gameObj.AddComponent<MTMoreGame>();
				sInstance.gameObject.hideFlags = HideFlags.DontSave;
				DontDestroyOnLoad(sInstance.gameObject);
            }
            return sInstance;
        }
    }

    /// <summary>
    /// Creates the folder under persistentDataPath on each access if it is absent, and returns it
    /// with a trailing slash so file names can be appended directly.
    /// </summary>
    public string MoreGamePath {
		get {
            string moreGamePath = Application.persistentDataPath + "/MTMoreGame";
            if (!Directory.Exists(moreGamePath))
            {
                Directory.CreateDirectory(moreGamePath);
            }
            return moreGamePath + "/";
        }
    }

    enum MoreGameState {
        none,
        fetching,
        fetchsucceed,
        fetchfailed,
    }


    /// <summary>
    /// Fetch only starts work from none. OnLoadGif sets fetchsucceed once no entry is left without
    /// its GIF, and a failed manifest request sets fetchfailed.
    /// </summary>
    MoreGameState mCurrentState = MoreGameState.none;
    /// <summary>
    /// Retry delay in seconds, shared by manifest and GIF retries and doubled after each failure:
    /// 8, then 16, then 32.
    /// </summary>
    int mNextReloadTime = 8;

    MTMoreGameData mMoreGameData;

    string mHost = "https://cdn.moregame-host.example/moregame/";
    string mSystemLanguage = "";

    public void Fetch () {
        if (mCurrentState == MoreGameState.none) {
            mCurrentState = MoreGameState.fetching;
            OnLoadManifest();
        }
    }

    public bool CanShow() {
        bool hasMoreGame = false;
        if (mMoreGameData == null || mMoreGameData.info.Count==0) {
            return hasMoreGame;
        }
        if (!mMoreGameData.enable)
        {
            return hasMoreGame;
        }

        foreach (MoreGameInfo item in mMoreGameData.info)
        {
            if (item.Completed)
            {
                hasMoreGame = true;
                break;
            }
        }

        // Returns false while a view exists, so only one promo is on screen at a time.
        return !MTMoreGameView.LastMoreGameView && hasMoreGame;
    }

    public MTMoreGameView Show (string prefabPath, Transform parent)
    {
        MTMoreGameView view = null;
        if (CanShow()) {
            view = MTUtils.Instantiate(prefabPath, parent).AddComponent<MTMoreGameView>();

            // Weighted pick among Completed entries. With priorities 3 and 1, count is 4 and hit
            // is 0 to 3, since the integer Random.Range excludes its maximum. Hits 0 to 2 pick the
            // first entry and hit 3 picks the second.
            int count=0;
            for (int i = 0; i < mMoreGameData.info.Count; i++)
            {
                if (mMoreGameData.info[i].Completed)
                {
                    count += mMoreGameData.info[i].priority;
                }
            }
            int hit=UnityEngine.Random.Range(0,count);
            MoreGameInfo mgi=null;
            int current = 0;
            for (int i = 0; i < mMoreGameData.info.Count; i++)
            {
                if (mMoreGameData.info[i].Completed)
                {
                    current += mMoreGameData.info[i].priority;
                    if (current > hit) {
                        mgi = mMoreGameData.info[i];
                        break;
                    }
                }
            }
            // Reached when no running total exceeds hit, as when every Completed priority is zero
            // and count is 0.
            if (mgi == null) {
                mgi = mMoreGameData.info[0];
            }

            view.SetInformation(mgi.GifLocalPath, mgi.name, mgi.title, mgi.buttonText, mgi.url);
        }
        return view;
    }

    public MTMoreGameView Show(Transform parent) {
        return Show("Prefabs/MoreGameTemplate", parent);
    }

    public void Hide () {
        if (MTMoreGameView.LastMoreGameView) {
            GameObject.Destroy(MTMoreGameView.LastMoreGameView.gameObject);
        }
    }

    /// <summary>
    /// Looks up the key with mSystemLanguage appended first, then the bare key, and returns an
    /// empty string when neither exists.
    /// </summary>
    string getLocationString(JsonData jd, string key) {
        string k = key + mSystemLanguage;
        if (jd.Keys.Contains(k)) {
            return jd[k].ToString();
        }

        if (jd.Keys.Contains(key)) {
            return jd[key].ToString();
        }
        return "";
    }

    void OnLoadManifest() {
        StartCoroutine(LoadManifest());
    }

    void OnLoadGif() {
        MoreGameInfo mgi = null;
        foreach (MoreGameInfo item in mMoreGameData.info)
        {
            if (!item.Completed) {
                mgi = item;
                break;
            }
        }
        if (mgi != null) {
            StartCoroutine(LoadGif(mgi));
        } else {
            mCurrentState = MoreGameState.fetchsucceed;
        }
    }

    IEnumerator LoadGif (MoreGameInfo mgi) {
        // The texture handler is replaced with a plain buffer so downloadHandler.data holds the
        // raw GIF bytes that get written to disk.
        var uwr=UnityWebRequestTexture.GetTexture(new Uri(mgi.gif));
        uwr.downloadHandler = new DownloadHandlerBuffer();

        yield return uwr.SendWebRequest();

        if (uwr.isHttpError || uwr.isNetworkError)
        {
            // Retries the same search later by name; this entry is still not Completed, so
            // OnLoadGif picks it again.
            Invoke("OnLoadGif", mNextReloadTime);
            mNextReloadTime*=2;
        }
        else
        {
            File.WriteAllBytes(mgi.GifLocalPath, uwr.downloadHandler.data);
            mgi.Completed = true;
            // Moves on to the next entry not yet Completed, so downloads run one at a time.
            OnLoadGif();
        }
    }

    IEnumerator LoadManifest () {
        // Cleared first so CanShow and Show report nothing until the new manifest is parsed.
        mMoreGameData = null;

        string url;
        if (Application.isEditor)
        {
            url = mHost + "editor/com.drabenex.moregame/moregame.json";
        }
        else
        {
            url = mHost + GameApplication.Instance.channel.ToString().ToLower() + "/" + Application.identifier + "/moregame.json";
        }

        // No request is made for an unknown channel, and the state stays fetching.
        if (GameApplication.Instance.channel == MTApplication.Channel.unknown)
        {
            yield break;
        }

        var uwr=new UnityWebRequest(new Uri(url));

        uwr.downloadHandler = new DownloadHandlerBuffer();

        yield return uwr.SendWebRequest();

        if (uwr.isHttpError || uwr.isNetworkError)
        {
            mCurrentState = MoreGameState.fetchfailed;
            Invoke("OnLoadManifest", mNextReloadTime);
            mNextReloadTime*=2;
        }
        else
        {
            mMoreGameData=JsonUtility.FromJson<MTMoreGameData>(uwr.downloadHandler.text);
            // Drops any entry whose GifLocalPath resolves outside temporaryCachePath before
            // anything is read or written at that path.
            mMoreGameData.info.RemoveAll(item => !IsInCacheFolder(item));
            if (mMoreGameData.info.Count > 0 && mMoreGameData.enable) {
                Verifyfile();
            }
        }
    }

    /// <summary>
    /// The root gets a trailing separator so a sibling folder whose name merely starts with the
    /// same characters does not match. Paths that GetFullPath rejects throw and count as outside.
    /// </summary>
    static bool IsInCacheFolder(MoreGameInfo mgi) {
        try {
            string root = Path.GetFullPath(Application.temporaryCachePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(mgi.GifLocalPath).StartsWith(root, StringComparison.Ordinal);
        } catch (Exception) {
            return false;
        }
    }

    /// <summary>
    /// Walks the entries in order with one async MD5 check at a time, and each callback recurses
    /// for the next index. An existing file counts only if its hash equals gifHash. Once the index
    /// passes the end, OnLoadGif downloads whatever is not Completed.
    /// </summary>
    int mVerifyIndex=0;
    void Verifyfile() {
		if (mVerifyIndex < mMoreGameData.info.Count) {
            MoreGameInfo mgi = mMoreGameData.info[mVerifyIndex++];
			if (File.Exists(mgi.GifLocalPath)) {
                CryptUtils.Md5FromFileAsyn(mgi.GifLocalPath, (md5)=>{
					if (md5 == mgi.gifHash) {
						mgi.Completed = true;
					}
					Verifyfile();
				});
            } else {
				Verifyfile();
            }
		}else{
			OnLoadGif();
	    }
    }
}

[System.Serializable]
public class MoreGameInfo
{
    public string TempGifPath { get; set; }
    /// <summary>
    /// Set only after a verified or freshly downloaded file exists. As a property it is not filled
    /// from the manifest JSON.
    /// </summary>
    public bool Completed { get; set; }
    /// <summary>
    /// Always under temporaryCachePath, combined with the manifest's gifFileName.
    /// </summary>
    public string GifLocalPath { get { return Path.Combine(Application.temporaryCachePath, gifFileName); } }

    public string bundleID = "";
    public string name = "";
    public string title = "";
    public string buttonText = "";
    public string gif="";
    public string gifFileName="";
    public string gifHash="";
    public string url="";
    /// <summary>
    /// Relative weight in Show's random pick.
    /// </summary>
    public int priority=1;
}

[System.Serializable]
public class MTMoreGameData{
    public long timestamp;
    public List<MoreGameInfo> info;
    /// <summary>
    /// When false, LoadManifest skips verification and downloads, and CanShow returns false.
    /// </summary>
    public bool enable=true;
    public string bundleId="";
}
