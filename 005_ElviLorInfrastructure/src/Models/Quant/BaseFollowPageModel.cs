/*
 * Mutable holder for the values behind a strategy-following form: the strategy, copy count with
 * its allowed minimum and maximum, target account and broker, available funds, amount to follow
 * and stop-loss. Every setter stores its value as given.
 */
namespace ElviLor.Infrastructure.Models.Quant
{
	public class BaseFollowPageModel
	{
		private string strategyName;

		private string followUnits;

		/// <summary>
		/// Not clamped to MinCopies..MaxCopies here: setting 12 while MaxCopies is 10 keeps 12, and
		/// Min above Max is also accepted.
		/// </summary>
		private int copies;

		private int minCopies;

		private int maxCopies;

		private string accountId;

		/// <summary>
		/// Broker kind as a plain int alongside the BrokerName text; nothing here maps one to the
		/// other.
		/// </summary>
		private int brokerType;

		private string brokerName;

		/// <summary>
		/// Kept as text while FollowAmount and StopLoss are doubles, so comparing them needs a
		/// parse first.
		/// </summary>
		private string avaiable;

		private double followAmount;

		private double stopLoss;

		public string StrategyName
		{
			get
			{
				return strategyName;
			}
			set
			{
				strategyName = value;
			}
		}

		public string FollowUnits
		{
			get
			{
				return followUnits;
			}
			set
			{
				followUnits = value;
			}
		}

		public int Copies
		{
			get
			{
				return copies;
			}
			set
			{
				copies = value;
			}
		}

		public int MinCopies
		{
			get
			{
				return minCopies;
			}
			set
			{
				minCopies = value;
			}
		}

		public int MaxCopies
		{
			get
			{
				return maxCopies;
			}
			set
			{
				maxCopies = value;
			}
		}

		public string AccountId
		{
			get
			{
				return accountId;
			}
			set
			{
				accountId = value;
			}
		}

		public int BrokerType
		{
			get
			{
				return brokerType;
			}
			set
			{
				brokerType = value;
			}
		}

		public string BrokerName
		{
			get
			{
				return brokerName;
			}
			set
			{
				brokerName = value;
			}
		}

		public string Avaiable
		{
			get
			{
				return avaiable;
			}
			set
			{
				avaiable = value;
			}
		}

		public double FollowAmount
		{
			get
			{
				return followAmount;
			}
			set
			{
				followAmount = value;
			}
		}

		public double StopLoss
		{
			get
			{
				return stopLoss;
			}
			set
			{
				stopLoss = value;
			}
		}
	}
}
