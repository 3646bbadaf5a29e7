/*
 * Holds a named alternative URL. Both strings are read through StringConverter, while IsCheck is a
 * plain bool.
 */
using Newtonsoft.Json;
using ElviLor.Infrastructure.JsonConverters;

namespace ElviLor.Infrastructure.Models.WebResposeModels
{
   public  class BackupUrls
    {
       [JsonConverter(typeof(StringConverter))]
       public string  Name { get; set; }
       [JsonConverter(typeof(StringConverter))]
       public string BackupUrl { get; set; }
       public bool IsCheck { get; set; }
    }
}
