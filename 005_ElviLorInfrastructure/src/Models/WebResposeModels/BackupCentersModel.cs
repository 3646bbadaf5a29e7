/*
 * Adds a Data list of BackupUrls to what WebResposeBaseModel carries.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels
{

    public class BackupCentersModel : WebResposeBaseModel
    {
        public List<BackupUrls> Data { get; set; }

        public BackupCentersModel()
        {
            // An empty list keeps Data non-null until it is replaced.
            Data = new List<BackupUrls>();
        }
    }
}
