/*
 * Describes the JSON shape of a response carrying a state code, a message and, under "data", a
 * "ListSetting" array of per-project return rates and limits, each element read into a
 * ProjectReturn.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using LotteryProjects;

namespace ApiModels
{
    /// <summary>
    /// Opt-in serialization means only members marked with JsonProperty are read or written, so a
    /// new field needs that attribute.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    class ApiResponse
    {
        [JsonProperty("State")]
        public int State;

        [JsonProperty("Msg")]
        public string Message;

        [JsonProperty("data")]
        public ListSettingContainer Data;
    }

    [JsonObject(MemberSerialization.OptIn)]
    class ListSettingContainer
    {
        [JsonProperty("ListSetting")]
        public List<ProjectReturn> ListSettings;

    }
}

namespace LotteryProjects
{
    [JsonObject(MemberSerialization.OptIn)]
    class ProjectReturn
    {
        [JsonProperty("Code")]
        public string Code;

        [JsonProperty("ProjectName")]
        public string ProjectName;

        /// <summary>
        /// The JSON key AReturn maps to ReturnA, so each return field's letter sits at the other
        /// end of its name.
        /// </summary>
        [JsonProperty("AReturn")]
        public decimal ReturnA;

        [JsonProperty("BReturn")]
        public decimal ReturnB;

        [JsonProperty("CReturn")]
        public decimal ReturnC;

        [JsonProperty("DReturn")]
        public decimal ReturnD;

        [JsonProperty("ItemLimit")]
        public decimal ItemLimit;

        [JsonProperty("ProjectLimit")]
        public decimal ProjectLimit;

        [JsonProperty("LotteryType")]
        public string LotteryType;
    }
}
