/*
 * Counts a stored time down each frame while running, broadcasts "_CoinBonusTimerFinish" once when
 * it reaches zero, and keeps whole minutes and seconds for a zero-padded display string.
 */
using UnityEngine;

public class BelviriaCoinBonusTimer : MonoBehaviour
{
    public static BelviriaCoinBonusTimer core;

    public bool IsRunning;
    public float timeElapsed;

    public int curSecond;
    public int curMinutes;


    void Awake()
    {
        core = this;
    }

    public void StartTimer(float time)
    {
        timeElapsed = time;
        IsRunning = true;
    }

    public void StopTimer()
    {
        IsRunning = false;
    }

    void Update()
    {
        if (IsRunning)
        {
            if(timeElapsed > 0)
            {
                //Lapse time
                timeElapsed -= Time.deltaTime;
                // Clamped to zero so the display ends at 00m : 00s. StopTimer then halts further
                // updates, so the broadcast fires only once per StartTimer.
                if(timeElapsed <= 0)
                {
                    timeElapsed = 0;
                    Messenger.Broadcast("_CoinBonusTimerFinish", MessengerMode.DONT_REQUIRE_LISTENER);
                    StopTimer();
                }

                // Example: 125.4 s left gives curSecond 5 and curMinutes 2. The % 60 on minutes
                // wraps at one hour.
                curSecond = Mathf.FloorToInt(timeElapsed % 60);
                curMinutes = Mathf.FloorToInt((timeElapsed / 60) % 60);
            }
        }
    }

    string NormalizeFormat(int val)
    {
        string temp = val.ToString();
        // Pads single digits, so 5 becomes "05".
        if(val < 10)
        {
            temp = "0" + temp;
        }
        return temp;
    }

    public string GetElapsedWithTimeFormat()
    {
        return NormalizeFormat(curMinutes) + "m : "  + NormalizeFormat(curSecond) + "s";
    }
}
