/*
 * Gateway handler that takes its keys from AppRuntime.ApiStrings and, when constructed, parses the
 * GWIN settings string into an ApiResponse held in Config.
 */
using System.ComponentModel;
using Newtonsoft.Json;
using Gateways;

namespace GwinProviders
{
    [Description("GWIN,GWIN系统")]
    class GwinSystemProvider : GatewayHandler
    {

        [Description("wc")]
        public override string GetAccessKey()
        {
            return AppRuntime.ApiStrings.AccessKey();
        }

        [Description("fn")]
        public override string GetSecretKey()
        {
            return AppRuntime.ApiStrings.SecretKey();
        }

        [Description("de")]
        public override string GetDefaultKey()
        {
            // Returns the same value as GetSecretKey.
            return AppRuntime.ApiStrings.SecretKey();
        }

        public GwinSystemProvider()
        {
            Interval = 1000;
            // Malformed settings JSON makes this constructor throw.
            Config = JsonConvert.DeserializeObject<ApiModels.ApiResponse>(AppRuntime.ApiStrings.GwinSettings());
        }
    }
}
