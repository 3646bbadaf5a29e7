/*
 * Holds one trading signal: instrument symbol and name, the Offset and OrderSide enum values,
 * trade time, price, cost price and contract id. Each enum has a separate text companion,
 * OffsetStr and OrderSideStr. Setting an enum does not update its string, so whoever fills the
 * object must set both to keep them consistent.
 */
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Infrastructure.Models.Quant
{
	public class QuantStrategySignal
	{
		private string symbol;

		private string name;

		private OffSet offset;

		private string offsetStr;

		private OrderSide orderSide;

		private string orderSideStr;

		/// <summary>
		/// Time and both prices are strings, not dates or numbers, so they keep whatever format was
		/// assigned and need parsing before arithmetic or sorting.
		/// </summary>
		private string tradeTime;

		private string price;

		private string costPrice;

		private int contractId;

		public string Symbol
		{
			get
			{
				return symbol;
			}
			set
			{
				symbol = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public OffSet Offset
		{
			get
			{
				return offset;
			}
			set
			{
				offset = value;
			}
		}

		public string OffsetStr
		{
			get
			{
				return offsetStr;
			}
			set
			{
				offsetStr = value;
			}
		}

		public OrderSide OrderSide
		{
			get
			{
				return orderSide;
			}
			set
			{
				orderSide = value;
			}
		}

		public string OrderSideStr
		{
			get
			{
				return orderSideStr;
			}
			set
			{
				orderSideStr = value;
			}
		}

		public string TradeTime
		{
			get
			{
				return tradeTime;
			}
			set
			{
				tradeTime = value;
			}
		}

		public string Price
		{
			get
			{
				return price;
			}
			set
			{
				price = value;
			}
		}

		public string CostPrice
		{
			get
			{
				return costPrice;
			}
			set
			{
				costPrice = value;
			}
		}

		public int ContractId
		{
			get
			{
				return contractId;
			}
			set
			{
				contractId = value;
			}
		}
	}
}
