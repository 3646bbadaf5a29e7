/*
 * Account-list response whose Data list has no initializer, so it starts null.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    public class AccountModel : WebResposeBaseModel
    {
        public List<Account> Data { get; set; }
    }
}
