/*
 * Extends WebResposeBaseModel with a Data list of ContractDiscussionEntity items.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Discuss
{
    public class ContractDiscussionModel : WebResposeBaseModel
    {
        public List<ContractDiscussionEntity> Data { get; set; }

        public ContractDiscussionModel()
        {
            // Starting empty means reading Data after construction never meets null unless a
            // caller sets it.
            Data = new List<ContractDiscussionEntity>();
        }
    }
}
