/*
 * Bindable holder for one row of text values and two GridLength sizes that a view can display.
 * Each setter stores the value and raises a change notification. No validation or parsing is done,
 * so price and amount stay as whatever text the caller supplies.
 */
using ElviLor.Infrastructure.ViewModels;
using System.Windows;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend
{
    public class FiveDishViewModel : ViewModel
    {
        private string _fiveDishName;
        private string _fiveDishPrice;
        private string _fiveDishAmount;
        /// <summary>
        /// The two GridLength values are independent here: nothing keeps them in any ratio or
        /// summing to a total, so a caller that needs a left/right split must set both.
        /// </summary>
        private GridLength _fiveDishRateLeft;
        private GridLength _fiveDishRateRight;
        public string FiveDishName
        {
            get
            {
                return _fiveDishName;
            }

            set
            {
                _fiveDishName = value;
                this.RaisePropertyChanged(() => FiveDishName);
            }
        }
        public string FiveDishPrice
        {
            get
            {
                return _fiveDishPrice;
            }

            set
            {
                _fiveDishPrice = value;
                this.RaisePropertyChanged(() => FiveDishPrice);
            }
        }
        public string FiveDishAmount
        {
            get
            {
                return _fiveDishAmount;
            }

            set
            {
                _fiveDishAmount = value;
                this.RaisePropertyChanged(() => FiveDishAmount);
            }
        }
        public GridLength FiveDishRateLeft
        {
            get
            {
                return _fiveDishRateLeft;
            }

            set
            {
                _fiveDishRateLeft = value;
                this.RaisePropertyChanged(() => FiveDishRateLeft);
            }
        }
        public GridLength FiveDishRateRight
        {
            get
            {
                return _fiveDishRateRight;
            }

            set
            {
                _fiveDishRateRight = value;
                this.RaisePropertyChanged(() => FiveDishRateRight);
            }
        }
    }
}
