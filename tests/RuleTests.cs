using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class IxbeVelTests : SceneTest
{
    [Fact]
    public void ParseStringSplitsOnTheSeparatorSkippingLeadingSpaces()
    {
        Assert.Equal(new List<string> { "1", "2 ", "3" }, IxbeVel.parseString(" 1, 2 ,3", ","));
        Assert.Equal(new List<string> { "a", "b" }, IxbeVel.parseString("a|b"));
    }

    [Fact]
    public void ParseStringOfAnEmptySourceLogsAnErrorAndGivesNothing()
    {
        var logged = new List<LogType>();
        Application.logMessageReceived += (m, s, t) => logged.Add(t);
        Assert.Empty(IxbeVel.parseString(""));
        Assert.Contains(LogType.Error, logged);
    }
}
