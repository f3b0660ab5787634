/*
 * Checks the defaults a new GwinSystemProvider reads from its settings: a 1000 ms interval, its
 * keys, and three projects whose first one has fixed returns, limits and lottery type.
 */
using System.Linq;
using GwinProviders;
using Xunit;

public class GwinSystemProviderTests
{
    [Fact]
    public void A_new_provider_polls_every_second_with_the_keys_and_projects_of_its_settings()
    {
        var provider = new GwinSystemProvider();

        Assert.Equal(1000, provider.Interval);
        Assert.Equal("gwin-access-key", provider.GetAccessKey());
        Assert.Equal("gwin-secret-key", provider.GetSecretKey());
        // The default key equals the secret key, not the access key.
        Assert.Equal("gwin-secret-key", provider.GetDefaultKey());
        var projects = provider.Config.Data.ListSettings;
        Assert.Equal(new[] { "P1", "P2", "P3" }, projects.Select(p => p.Code));
        var first = projects[0];
        Assert.Equal(("Champion", 9.8m, 9.7m, 9.6m, 9.5m, 5000m, 20000m, "JSSCPK10"),
            (first.ProjectName, first.ReturnA, first.ReturnB, first.ReturnC, first.ReturnD, first.ItemLimit, first.ProjectLimit, first.LotteryType));
    }
}
