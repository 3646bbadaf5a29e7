/*
 * Holds a message list with a Total count; the constructor sets Data to an empty list, so a new
 * instance has no null Data.
 */
using System.Collections.Generic;
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Models.WebResposeModels.MsgCenter
{
    public class MsgListByCategoryIdModel:WebResposeBaseModel
    {
        public List<SingleMsg> Data { get; set; }
        public int Total { get; set; }

        public MsgListByCategoryIdModel()
        {
            Data=new List<SingleMsg>();
        }
    }
}
