/*
 * Attaches runtime animation events to an Animator's clips; these events call back into C# by
 * string key. AddAnimatorEvent stores the callback under the key and adds an event to the named
 * clip that invokes DoCallBackEvent with that key. It also records each added event per clip, and
 * OnDestroy uses that record to strip the events from the clips again. Awake must run first,
 * because clip lookup goes through the override controller it builds from the Animator's
 * controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UGUIAnimationEvent : MonoBehaviour
{
    Dictionary<AnimationClip, List<AnimationEvent>> Dic_AnimationEvent = new Dictionary<AnimationClip, List<AnimationEvent>>();
    Animator An_Self;
    AnimatorOverrideController An_OverrideController;
    /// <summary>
    /// Holds one callback per key; SetCallBackEvent replaces an existing one.
    /// </summary>
    Dictionary<string, ED_Void> mDic_CallBackEvent = new Dictionary<string, ED_Void>();


    void Awake()
    {
        An_Self = gameObject.GetComponent<Animator>();
        An_OverrideController = new AnimatorOverrideController();
        An_OverrideController.runtimeAnimatorController = An_Self.runtimeAnimatorController;
    }


    public void SetCallBackEvent(string key, ED_Void callback)
    {
        if (!mDic_CallBackEvent.ContainsKey(key))
        {
            mDic_CallBackEvent.Add(key, callback);
        }
        else
        {
            mDic_CallBackEvent[key] = callback;
        }
    }
    public void DoCallBackEvent(string key)
    {
        if (mDic_CallBackEvent.ContainsKey(key))
        {
            mDic_CallBackEvent[key]();
        }
    }

    public void DoCallBackEvents(string key)
    {
        // Keys are separated by semicolons, so "open;sound" runs both callbacks in that order;
        // unknown keys are skipped.
        string[] funKeyArr = key.Split(';');
        for (int i = 0; i < funKeyArr.Length; i++)
        {
            if (mDic_CallBackEvent.ContainsKey(funKeyArr[i]))
            {
                mDic_CallBackEvent[funKeyArr[i]]();
            }

        }
    }

    public void ClearCallBackEvent() {
        mDic_CallBackEvent.Clear();
    }

    void OnDestroy()
    {
        mDic_CallBackEvent.Clear();
        // Rebuilds the events of each clip touched here, keeping only those whose string parameter
        // differs from every key added here. Any other event that uses one of the same strings is
        // dropped too.
        using (Dictionary<AnimationClip, List<AnimationEvent>>.KeyCollection.Enumerator eDicKeys = Dic_AnimationEvent.Keys.GetEnumerator()) {
            while (eDicKeys.MoveNext()) {
                AnimationClip clip = eDicKeys.Current;

                List<AnimationEvent> tList = new List<AnimationEvent>();
                for (int i = 0; i < clip.events.Length; i++) {
                    if (!Dic_AnimationEvent[clip].Exists(item => (item.stringParameter == clip.events[i].stringParameter))) {
                        tList.Add(clip.events[i]);
                    }
                }

                clip.events = null;
                for (int i = 0; i < tList.Count; i++) {
                    clip.AddEvent(tList[i]);
                }


            }
        }
    }

    public float AddAnimatorEventByControllerName(string clipname, string key, ED_Void callback, float time, TimeAdd addtype = TimeAdd.Percent) {
        // Clip names get the controller name and "@" as a prefix.
        clipname = An_OverrideController.runtimeAnimatorController.name + "@" + clipname;
        return AddAnimatorEvent(clipname, key, callback, time, addtype);
    }

    public float AddAnimatorEvent(string clipname, string key, ED_Void callback, float time, TimeAdd addtype = TimeAdd.Percent)
    {
        if (An_Self != null)
        {
            SetCallBackEvent(key, callback);
            AnimationEvent aniEvent = new AnimationEvent();
            // The clip is looked up by name through the override controller.
            AnimationClip tClip = An_OverrideController[clipname];
            aniEvent.stringParameter = key;
            aniEvent.functionName = "DoCallBackEvent";

            // For a 2 s clip and time 0.5, LaterAdd gives 2.5 s, Percent gives 1 s and Fixation
            // gives 0.5 s.
            switch (addtype)
            {
                case TimeAdd.LaterAdd:
                    aniEvent.time = tClip.length + time;
                    break;
                case TimeAdd.Percent:
                    aniEvent.time = tClip.length * time;
                    break;
                case TimeAdd.Fixation:
                    aniEvent.time = time;
                    break;
            }
            tClip.AddEvent(aniEvent);

            if (Dic_AnimationEvent.ContainsKey(tClip))
            {
                Dic_AnimationEvent[tClip].Add(aniEvent);
            }
            else
            {
                List<AnimationEvent> lis = new List<AnimationEvent>();
                lis.Add(aniEvent);
                Dic_AnimationEvent.Add(tClip, lis);
            }
            // Returns the clip length, or 0 when An_Self is null.
            return tClip.length;
        } else
        {
            return 0;
        }

    }

    public void RemoveAnimatorEventByControllerName(string clipname, string key) {
        clipname = An_OverrideController.runtimeAnimatorController.name + "@" + clipname;
        RemoveAnimatorEvent(clipname, key);
    }

    public void RemoveAnimatorEvent(string clipname, string key)
    {

        AnimationClip tClip = An_OverrideController[clipname];
        // Removes every event carrying this key from the clip. The callback and the record used by
        // OnDestroy are left as they are.
        List<AnimationEvent> tList = new List<AnimationEvent>(tClip.events);

        for (int i = 0; i < tList.Count;)
        {
            if (tList[i].stringParameter == key)
                tList.RemoveAt(i);
            else
                i++;
        }
        tClip.events = tList.ToArray();
    }

    public void PlayEndDestroySelf()
    {


        Destroy(gameObject);
    }

    public enum TimeAdd
    {
        LaterAdd,
        Percent,
        Fixation
    }
}
