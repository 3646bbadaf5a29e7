/*
 * Basic contract identity: numeric id, symbol, name, and a read-only BoardCategory.
 */
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Models.ContractModels
{
    public interface IContent
    {
        int ContractId { get; set; }
        string Symbol { get; set; }
        string ContractName { get; set; }
        BoardCategory BoardCategory { get; }
    }
}
