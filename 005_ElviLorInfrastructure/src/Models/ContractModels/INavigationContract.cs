/*
 * Adds price data to IContent: last price and up-down rate as strings, OldLastPrice as a double,
 * the contract type and a MainContinueFlag string.
 */
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Models.ContractModels
{
    public interface INavigationContract : IContent
    { 
        string LastPrice { get; set; }
        string UpDownRate { get; set; }
        double OldLastPrice { get; set; }
        ContractTypeEnum ContractType { get; set; }
        string MainContinueFlag { get; set; }

    }
}
