/*
 * Each frame while synced, queued after-sync callbacks run once, a backward or over-long device
 * clock step drops the sync and requests a new one, and a change of synced date sets needReset
 * until MainUI allows DailyPuzzleManager.Reset. The offset comes from the Date header of a fixed
 * web request, accepted only near the device clock. Update and resume skip starting a request
 * while SyncNow marks one in flight.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lazily created singleton that survives scene loads. It tracks the offset between the device
/// clock and the time a server reports, and flags the daily reset when the date changes.
/// </summary>
public class TimeManager : MonoBehaviour
{
    /// <summary>
    /// Three minutes: a larger gap between frames, or any backwards step, is taken as a clock
    /// change.
    /// </summary>
    private static readonly float syncOverSeconds = 60 * 3.0f;
    /// <summary>
    /// A server time this many hours or more from the device clock is rejected and the sync fails;
    /// 30 hours off fails, 2 hours off passes and DiffTime absorbs the difference.
    /// </summary>
    private static readonly float serverAndSystemDiffMaxHour = 24.0f;

    private static TimeManager instance;
    public static TimeManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject gobj = new GameObject("TimeManager");
                instance = gobj.AddComponent<TimeManager>();
                DontDestroyOnLoad(gobj);
            }
            return instance;
        }
    }

    private DateTime prevFrameTime;
    private DateTime prevFrameSyncTime;



    private void Start()
    {
        prevFrameTime = System.DateTime.Now;
    }

    public void Init()
    {
        IsSync = false;
        // On success, seeds prevFrameSyncTime so Update's first date comparison has a synced
        // baseline.
        Sync(()=> {
		}, (time) => {
            prevFrameSyncTime = SynchronizedTime;
        });
    }

    public DateTime SynchronizedTime { get {
            // Example: a server 90 s ahead at sync gives DiffTime +90 s, and this returns device
            // time plus 90 s.
            if (IsSync) return System.DateTime.Now + DiffTime;
            return System.DateTime.Now;
        } }

    public delegate void GetServerTimeFailDelegate();
    public delegate void GetServerTimeSuccessDelegate(System.DateTime time);

    /// <summary>
    /// Callbacks added before a sync wait here, then run on the first synced Update with the synced
    /// time.
    /// </summary>
    List<GetServerTimeSuccessDelegate> SyncAfterDelegate = new List<GetServerTimeSuccessDelegate>();
    public void AddSyncAfterDelegate(GetServerTimeSuccessDelegate del)
    {
        SyncAfterDelegate.Add(del);
    }

    private TimeSpan DiffTime;
    private bool needReset;

    public bool NeedReset { get => needReset; set => needReset = value; }
    void Update()
    {
        DateTime now = System.DateTime.Now;

		if (IsSync)
		{
			if (SyncAfterDelegate.Count > 0)
			{
				for (int i = 0; i < SyncAfterDelegate.Count; ++i)
				{
					SyncAfterDelegate[i](SynchronizedTime);
				}
				SyncAfterDelegate.Clear();
			}

			if (!SyncNow)
			{
				// Read before a resync below falls back to the device clock, so both sides of the
				// date check are synced times.
				DateTime syncTime = SynchronizedTime;
				TimeSpan diff = now - prevFrameTime;
				if (diff.TotalSeconds < 0 || diff.TotalSeconds > syncOverSeconds)
				{
					IsSync = false;
					Sync(()=> {
					}, (time) =>
					{
					});
				}

				// Only calendar dates are compared, so passing midnight in synced local time sets
				// needReset.
				if(syncTime.Date != prevFrameSyncTime.Date)
				{
					needReset = true; 
				}

				prevFrameSyncTime = syncTime;
			}

			// needReset stays set across frames until MainUI permits the reset.
			if(needReset && MainUI.Instance.IsPossibleResetDaily())
			{
				DailyPuzzleManager.Reset();
				needReset = false;
			}
		}

		// Set every frame, synced or not, so the gap check always measures from the previous
		// frame.
		prevFrameTime = System.DateTime.Now;
    }

    void OnApplicationPause(bool pause)
    {
        if(pause == false)
        { 
            IsSync = false;
            // A request already in flight is left to finish rather than started twice.
            if (!SyncNow)
            {
                Sync(()=> {
                }, (time) =>
                {
                });
            }
        }
    }

    public bool IsSync { get; private set; }
    bool SyncNow { get; set; }
    public void Sync(GetServerTimeFailDelegate failDel, GetServerTimeSuccessDelegate successDel)
    {
        StartCoroutine(GetServerTime(failDel, successDel));
    }

    IEnumerator GetServerTime(GetServerTimeFailDelegate failDel, GetServerTimeSuccessDelegate successDel)
    {
        SyncNow = true;
        string url = "https://www.google.com/robots.txt";
        WWW www = new WWW(url);

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("get time www error");
			SyncNow = false;
            failDel();
			yield break;
        }

        if (!www.responseHeaders.ContainsKey("DATE"))
        {
            Debug.Log("get time can't find date error");
            SyncNow = false;
            failDel();
            yield break;
        }

        string dateStr = www.responseHeaders["DATE"];
		DateTime serverTime;
        if (DateTime.TryParse(dateStr, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out serverTime))
		{
            SyncNow = false;

            if(Mathf.Abs((float)(DateTime.Now - serverTime).TotalHours) < serverAndSystemDiffMaxHour)
            { 
				IsSync = true;
                // The offset is taken against DateTime.Now after the response arrived, so the
                // request's travel time counts toward it.
                DiffTime = serverTime - System.DateTime.Now;
                successDel(serverTime);
            
                if(UserData.Instance != null)
                { 
                    UserData.Instance.TimeSync();
                } 
            } 
            else
            {
                failDel();
                Debug.Log("Time Sync Failed. Check System Time");
            }
        }
        else
        {
            Debug.Log("get time parse error");
            SyncNow = false;
            failDel();
			yield break;
        }

    
    }
}
