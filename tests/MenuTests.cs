using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void StartYearButtonsStepTheYearWithinItsRange()
    {
        for (int i = 0; i < 4; i++) Do("click StartMenuControl.StartYearUpClick");
        Assert.Equal(1864, GameManager.Instance.StartYear);
        Assert.Equal("1864", StartMenuControl.Instance.StartYearDisplay.text);
        Assert.False(StartMenuControl.Instance.StartYearUpButton.activeSelf);
        Do("click StartMenuControl.StartYearDownClick");
        Assert.Equal("1863", StartMenuControl.Instance.StartYearDisplay.text);
        Assert.True(StartMenuControl.Instance.StartYearUpButton.activeSelf);
    }
}
