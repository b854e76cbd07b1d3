using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Delayed and repeating callbacks on scaled time, advanced in Update. Timers tagged by SetId are
/// stopped together by DoKill.
/// </summary>
public class TimerManager : Singleton<TimerManager>
{
    public class Timer
    {
        public object Id;
        internal ED_Void mCallback;
        internal float mNext;
        internal float mInterval;
        internal bool mRepeat;
        internal bool mDone;

        /// <summary> Tags the timer for DoKill and returns it. </summary>
        public Timer SetId(object id)
        {
            Id = id;
            return this;
        }
    }

    private List<Timer> mLis_Timer = new List<Timer>();
    private float mTime;

    /// <summary> Calls cb once after delay seconds. </summary>
    public Timer DoTime(float delay, ED_Void cb)
    {
        return Add(delay, 0f, false, cb);
    }

    /// <summary> Calls cb after delay seconds and then every interval seconds until killed. </summary>
    public Timer DoTime(float delay, float interval, ED_Void cb)
    {
        return Add(delay, interval, true, cb);
    }

    /// <summary> Stops every timer whose id equals id (strings by value, objects by identity). </summary>
    public void DoKill(object id)
    {
        if (id == null)
        {
            return;
        }
        foreach (Timer t in mLis_Timer)
        {
            if (t.Id != null && id.Equals(t.Id))
            {
                t.mDone = true;
            }
        }
    }

    private Timer Add(float delay, float interval, bool repeat, ED_Void cb)
    {
        Timer t = new Timer { mCallback = cb, mNext = mTime + delay, mInterval = interval, mRepeat = repeat };
        mLis_Timer.Add(t);
        return t;
    }

    void Update()
    {
        mTime += Time.deltaTime;
        // Timers added by a callback wait for the next frame; killed ones are skipped and removed.
        int count = mLis_Timer.Count;
        for (int i = 0; i < count; i++)
        {
            Timer t = mLis_Timer[i];
            if (t.mDone || mTime < t.mNext)
            {
                continue;
            }
            if (t.mRepeat)
            {
                t.mNext += Mathf.Max(t.mInterval, 0.0001f);
            }
            else
            {
                t.mDone = true;
            }
            try
            {
                t.mCallback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        mLis_Timer.RemoveAll(t => t.mDone);
    }
}
