/*
 * Response model that adds a list of strategy signals and a Total count to WebResposeBaseModel.
 */
using System.Collections.ObjectModel;

namespace ElviLor.Infrastructure.Models.Quant
{
	public class QuantStrategySignalModel : Models.WebResposeModels.WebResposeBaseModel
	{
		private ObservableCollection<QuantStrategySignal> obsSignal;

		private int total;

		/// <summary>
		/// Starts with an empty list, so ObsSignal is non-null unless a caller assigns null.
		/// </summary>
		public QuantStrategySignalModel()
		{
			ObsSignal = new ObservableCollection<QuantStrategySignal>();
		}

		public ObservableCollection<QuantStrategySignal> ObsSignal
		{
			get
			{
				return obsSignal;
			}
			set
			{
				obsSignal = value;
			}
		}

		/// <summary>
		/// Stored on its own and not derived from ObsSignal.Count.
		/// </summary>
		public int Total
		{
			get
			{
				return total;
			}
			set
			{
				total = value;
			}
		}
	}
}
