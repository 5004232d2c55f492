using System.Globalization;
using EldeVel.Localization;
using Xunit;

public class LocaleTests
{
    [Fact]
    public void CultureWithoutFileFallsBackToDefaultFileAndFieldNames()
    {
        Locale.GetInstance().SetLocalization(new CultureInfo("ja-JP"));
        Assert.Equal("Exit", Locale.Exit);
    }
}
