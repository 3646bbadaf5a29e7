/*
 * Trade entity carrying contract identity, a numeric last price, an up-down rate string, the
 * contract type and a ContractFlag string.
 */
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    public interface IWithPriceEntity
    {
        int ContractId { get; set; }
        string Symbol { get; set; }
        string ContractName { get; set; }
        double LastPrice { get; set; }
        string UpDownRate { get; set; }
        ContractTypeEnum ContractType { get; set; }
        string ContractFlag { get; set; }
    }
}
