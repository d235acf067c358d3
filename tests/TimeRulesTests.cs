using Xunit;

public class TimeRulesTests
{
    [Fact]
    public void EncodedDateReadsBackAsSecondsElapsed()
    {
        string now = BelviriaMath.GetEncodedCurrentTime();
        Assert.InRange(BelviriaMath.GetTotalSecondsFromEncryptedDate(now), 0f, 2f);
        Assert.Equal(0f, BelviriaMath.GetTotalSecondsFromEncryptedDate("not a date"));
    }
}
