/*
 * Holds one named indicator setting: its value as text plus integer bounds. The bounds are only
 * stored; no member here compares Value against Minimum or Maxmum.
 */
using Newtonsoft.Json;

namespace ElviLor.Infrastructure.Models.Parameter
{
	public class IndicatorParameter
	{
		private string name;

		private string parameterValue;

		private int maxmum;

		private int minimum;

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

		public string Value
		{
			get
			{
				return parameterValue;
			}
			set
			{
				parameterValue = value;
			}
		}

		public int Maxmum
		{
			get
			{
				return maxmum;
			}
			set
			{
				maxmum = value;
			}
		}

		public int Minimum
		{
			get
			{
				return minimum;
			}
			set
			{
				minimum = value;
			}
		}
	}
}
