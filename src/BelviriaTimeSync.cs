using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Countdown in seconds that survives pauses. The wall-clock time is recorded on disable or pause,
/// and that gap is subtracted on the next enable or resume.
/// </summary>
public class BelviriaTimeSync : MonoBehaviour {
    
    // Cached variable 
    public int lastDay, lastMonth, lastYear;
    public int lastHour, lastMinute, lastSecond;
    public float timeElapsed, totalTime;
                
    WaitForSeconds timerWait;

    public bool autoRun;
    private Action enableCallback;
    private Action disableCallback;
    public Action finishCallback;
    private Action tickCallback;

    public bool Initialized;

    /// <summary>
    /// OnEnable/OnDisable and OnApplicationPause can report the same transition twice. These flags
    /// make each enable or disable run only once in a row.
    /// </summary>
    private bool isJustEnabled, isJustDisabled;

    private Coroutine timeCoroutine;
    
    private void Awake() {
        autoRun = false;
        Initialized = false;

        isJustEnabled = false;
        isJustDisabled = false;

        // Gives a starting reference time even if Initialize never decodes a valid one.
        RecordLastTimeDate();
        timerWait = new WaitForSeconds(1f);
    }

    /// <summary>
    /// Initialize the timesync
    /// </summary>
    /// <param name="totalTime"></param>
    /// <param name="encryptedLastData"></param>
    /// <param name="autoRun"></param>
    /// <param name="enableCallback"></param>
    /// <param name="disableCallback"></param>
    /// <param name="finishCallback"></param>
    public void Initialize(float totalTime, string encryptedLastData, bool autoRun = true,
        Action enableCallback = null, Action disableCallback = null,
        Action tickCallback = null, Action finishCallback = null){
        // Parameters are fixed once set; call DeInitialized first to assign new ones.
        if(Initialized) return ;

        this.autoRun = autoRun;
        this.totalTime = totalTime;
        this.timeElapsed = totalTime;
        // Must not be null. A string without ':' leaves the time recorded in Awake in place.
        DecodeTimeFromString(encryptedLastData);
        SetEnableCallback(enableCallback);
        SetDisableCallback(disableCallback);
        SetTickCallback(tickCallback);
        SetFinishCallback(finishCallback);
        this.Initialized = true;

        Debug.Log("Time Sync Initialized! - " + finishCallback);
    }

    /// <summary>
    /// DeInitialize the timesync, therefore we can reassign the timesync's paramater's again.
    /// </summary>
    public void DeInitialized(){
        if(!Initialized) return;

        autoRun         = false;
        totalTime       = 0f;
        timeElapsed     = 0f;

        enableCallback = null;
        disableCallback = null;
        tickCallback = null;
        finishCallback = null;

        this.Initialized = false;

        if(timeCoroutine != null) {
            StopCoroutine(timeCoroutine);
            timeCoroutine = null;
        }

        Debug.Log("Time Sync Deinitialized!");
    }

    /// <summary>
    /// Set the enable callback everytime the game is started
    /// </summary>
    /// <param name="_callback"></param>
    public void SetEnableCallback(Action _callback){
        enableCallback = _callback;
    }

    /// <summary>
    /// Set the disable callback everytime the game is off
    /// </summary>
    /// <param name="_callback"></param>
    public void SetDisableCallback(Action _callback){
        disableCallback = _callback;
    }

    /// <summary>
    /// Set the finish callback when the timer running is finished
    /// </summary>
    /// <param name="_callback"></param>
    public void SetFinishCallback(Action _callback){
        finishCallback = _callback;
        Debug.Log("Time Sync Finish callback has been set!");
    }
    
    /// <summary>
    /// Set the tick every interval of sec
    /// </summary>
    public void SetTickCallback(Action _callback){
        tickCallback = _callback;
    }

    public void OnEnable(){
        Debug.Log("Time Sync isJustEnable : " + isJustEnabled);
        if(isJustEnabled) {
            return;
        }
        isJustEnabled = true;
        isJustDisabled = false;

        // Counting starts here when autoRun is set, or when CalculateElapsedBasedOnLastTimeDate is
        // called directly.
        if(autoRun) {
            CalculateElapsedBasedOnLastTimeDate();
        }
        
        
        Debug.Log("Time Sync Enable Callback : " + enableCallback);

        if(enableCallback != null) {
            Debug.Log("Time Sync Enable Callback Triggered !");
            enableCallback();
        }
    }

    public void OnDisable(){
        Debug.Log("Time Sync isJustDisable : " + isJustDisabled);

        if(isJustDisabled) {
            return;
        }
        isJustDisabled = true;
        isJustEnabled = false;
        
        RecordLastTimeDate();

        Debug.Log("Time Sync Disable Callback : " + disableCallback);

        if(disableCallback != null) {
            Debug.Log("Time Sync Disable Callback Triggered !");
            disableCallback();
        }
    }

    /// <summary>
    /// precious prefer method on Unity is calling OnAppPause instead of onEnable and Disable
    /// , somehow tends to be more accurate in recording the time
    /// </summary>
    /// <param name="pause"></param>
    public void OnApplicationPause(bool pause){
        // if not active on the gameobject, just ignore
        if(!this.gameObject.activeSelf) return;

        Debug.Log("[TimeSync] Application Paused : " + pause);
        
        // Pausing is handled as a disable and resuming as an enable, so the same
        // record-and-subtract logic covers both.
        if(pause){
            OnDisable();
        } else {
            OnEnable();
        }
    }

    /// <summary>
    /// Record the time, futher will calls as a lastTime
    /// </summary>
    public void RecordLastTimeDate(){
        InitializeLastDateTimeWithCurrentTime();
    }

    /// <summary>
    /// Start calculating the remainder elapsed time based on the time difference between the
    /// last time & currentTime
    /// </summary>
    public float CalculateElapsedBasedOnLastTimeDate(){
        // Subtracts the whole gap since the last record, so the record has to be refreshed
        // (OnDisable does it) before another call. Example: 300 s left, recorded 120 s ago, leaves
        // 180 s.
        timeElapsed -= GetTotalSecondsFromLastDateTime();

        if(timeElapsed < 0) timeElapsed = 0;

        // Restarts rather than stacks the coroutine. At 0 nothing starts, and the finish callback
        // is not fired from here.
        if(timeElapsed > 0){
            if(timeCoroutine != null) {
                StopCoroutine(timeCoroutine);
                timeCoroutine = null;
            }

            timeCoroutine = StartCoroutine(IETimerRunning());

            return timeElapsed;
        }
        
        return 0;
    }

    /// <summary>
    /// Timer is running, execute each interval
    /// </summary>
    /// <returns></returns>
    private IEnumerator IETimerRunning(){
        // The tick fires before each one-second wait, so the first tick sees the starting value. A
        // fractional total such as 2.5 ticks at 2.5, 1.5 and 0.5, then drops below 0.
        while(timeElapsed > 0){
            if(tickCallback != null) tickCallback();

            yield return timerWait;

            timeElapsed -= 1;
        }

        // Clamps the last step, so callbacks see exactly 0.
        timeElapsed = 0;

        if(tickCallback != null){
            tickCallback();
            tickCallback = null;
        }

        // Tick and finish callbacks are cleared after firing, so each fires once per setup and
        // must be set again for another run.
        if(finishCallback != null){
            finishCallback();
            finishCallback = null;
        } 
    }

    /// <summary>
    /// Initialize the lasttime with current DateTime.Now
    /// </summary>
    public void InitializeLastDateTimeWithCurrentTime(){
        lastYear    = DateTime.Now.Year;
        lastMonth   = DateTime.Now.Month;
        lastDay     = DateTime.Now.Day;
        lastHour    = DateTime.Now.Hour;
        lastMinute  = DateTime.Now.Minute;
        lastSecond  = DateTime.Now.Second;
    }

    /// <summary>
    /// Forcibly Finish the timesync, resetting the timeElapsed to 0 and triggering the callback
    /// </summary>
    public void ForceFinish(){
        if(timeCoroutine != null) {
            StopCoroutine(timeCoroutine);
            timeCoroutine = null;
        }

        timeElapsed = 0;

        if(tickCallback != null) {
            tickCallback();
            tickCallback = null;
        }

        if(finishCallback != null){
            finishCallback();
            finishCallback = null;
        }

        Debug.Log("Time Sync has been forced to finish!");
    }

    public DateTime GetLastDateTime(){
        // Seconds only; any sub-second part of the gap is counted from the whole second.
        return new DateTime(lastYear, lastMonth, lastDay, lastHour, lastMinute, lastSecond);
    }

    /// <summary>
    /// Start calculate the difference in sec (60 -> 1 minute) from the lasttime with current time
    /// </summary>
    /// <returns></returns>
    public float GetTotalSecondsFromLastDateTime(){
        var elapsedTime = DateTime.Now.Subtract(GetLastDateTime());
        return (float)elapsedTime.TotalSeconds;
    }

    /// <summary>
    /// Convert the time value from int -> string
    /// </summary>
    /// <returns></returns>
    public string GetEncodedCurrentTime(){
        // Six colon-separated integers, year to second, without zero padding. This is the format
        // DecodeTimeFromString reads back.
        return DateTime.Now.Year + ":" + DateTime.Now.Month + ":" + DateTime.Now.Day
        + ":" + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second;
    }

    /// <summary>
    /// Decoder and stored on each slot
    /// </summary>
    /// <param name="val"></param>
    public void DecodeTimeFromString(string val){
        // Needs at least six numeric parts; fewer parts or non-numeric text makes the parse throw.
        if(val.Contains(":")){
            var extractVal  = val.Split(':');
            lastYear        = Int32.Parse(extractVal[0]);
            lastMonth       = Int32.Parse(extractVal[1]);
            lastDay         = Int32.Parse(extractVal[2]);
            lastHour        = Int32.Parse(extractVal[3]);
            lastMinute      = Int32.Parse(extractVal[4]);
            lastSecond      = Int32.Parse(extractVal[5]);
        } else {
            Debug.LogWarning("The Value has not a valid format!");
        }
    }
}
