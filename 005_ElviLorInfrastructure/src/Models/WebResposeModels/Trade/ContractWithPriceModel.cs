/*
 * Response model whose Data list starts empty, so callers can add ContractWithPrice items without
 * a null check.
 */
using System.Collections.Generic;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
  public class ContractWithPriceModel : WebResposeBaseModel
  {
    private List<ContractWithPrice> _data;

    public ContractWithPriceModel()
    {
      Data = new List<ContractWithPrice>();
    }
    
    public List<ContractWithPrice> Data
    {
      get { return _data; }
      set { _data = value; }
    }
  }
}
