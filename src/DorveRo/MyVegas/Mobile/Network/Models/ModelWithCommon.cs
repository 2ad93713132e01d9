/*
 * Abstract base that gives network models a Common property, which Json.NET reads and writes under
 * the key "Common".
 */
using Newtonsoft.Json;
using DorveRo.Network;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
    public abstract class ModelWithCommon : IModelWithCommon
    {
        protected ModelWithCommon()
        {
        }

        [JsonProperty("Common")]
        public Common Common { get; set; }
    }
}
