/*
 * Shared state for the cloud-follow popup, used to create or modify a follow of a strategy. The
 * constructor copies the fields of a BaseFollowPageModel into bindable properties. It also sets
 * the share count (Hand) to the minimum, which derives TotalAmount from FollowUnits. IsCreate
 * switches the window title and button text between create and modify modes. Subclasses supply
 * BtnCommand, enforce the share bounds and set ExistFollow from the server reply.
 */
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.Quant;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Presentation.ViewModels.Common;
using System;
using System.Windows;

namespace ElviLor.Presentation.ViewModels.Quant
{
    public class BaseCloudFolowViewModel : PopWinViewModel
    {
        bool _existFollow;

        string _followUnits;

        string _futureAccount;

       

        int _hand;

        int _maxCopies;

        int _minCopies;

        string _strategyName;

        double _stopLossValue;

        /// <summary>
        /// Starts as "0", so the amount reads zero until a positive Hand is set.
        /// </summary>
        string _totalAmount = "0";

        string _avaiable;

        string _btnContent;
        /// <summary>
        /// Kept from the constructor so subclasses can send it with their requests.
        /// </summary>
        public string strategyId;

        public BaseFollowPageModel pageInfo;

        bool _isCreate;
        public Command BtnCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Copies the page data at once, so every property is filled before a subclass constructor
        /// runs.
        /// </summary>
        public BaseCloudFolowViewModel(BaseFollowPageModel pageInfo, string strategyId)
        {
           
            this.pageInfo = pageInfo;
            this.strategyId = strategyId;
            this.InitCommonData();

        }

        /// <summary>
        /// FollowUnits must be set before Hand, because the Hand setter multiplies by it. For
        /// example, FollowUnits "1000.5" and MinCopies 3 give a TotalAmount of "3001.50".
        /// </summary>
        private void InitCommonData()
        {
            this.StrategyName = pageInfo.StrategyName;
            this.FollowUnits =pageInfo.FollowUnits;
            // Shown as the broker name and the account id, separated by one space.
            this.FutureAccount = string.Format("{0} {1}", pageInfo.BrokerName, pageInfo.AccountId);
            this.MaxCopies = pageInfo.MaxCopies;
            this.MinCopies = pageInfo.MinCopies;
            this.Avaiable = pageInfo.Avaiable;
            // The share count starts at the smallest allowed number.
            this.Hand = pageInfo.MinCopies;
            this.StopLossValue = pageInfo.StopLoss;
        }

     


        /// <summary>
        /// Also sets WinTitle and BtnContent for the chosen mode, so the title and button text
        /// follow this flag.
        /// </summary>
        public bool IsCreate
        {
            get
            {
                return this._isCreate;
            }
            set
            {
                this._isCreate = value;
                if (value)
                {
                    this.WinTitle = "创建云托管";
                    this.BtnContent = "确定";
                }
                else
                {
                    this.WinTitle = "修改云托管";
                    this.BtnContent = "修改";
                }
                this.RaisePropertyChanged("IsCreate");
            }
        }

        public string FutureAccount
        {
            get
            {
                return this._futureAccount;
            }
            set
            {
                this._futureAccount = value;
                this.RaisePropertyChanged("FutureAccount");
            }
        }

        public bool ExistFollow
        {
            get
            {
                return this._existFollow;
            }
            set
            {
                this._existFollow = value;
                this.RaisePropertyChanged("ExistFollow");
            }
        }

        /// <summary>
        /// Only stored here; the create subclass checks Hand against MinCopies and MaxCopies when
        /// the button is pressed.
        /// </summary>
        public int MinCopies
        {
            get
            {
                return this._minCopies;
            }
            set
            {
                this._minCopies = value;
                this.RaisePropertyChanged("MinCopies");
            }
        }

        public int MaxCopies
        {
            get
            {
                return this._maxCopies;
            }
            set
            {
                this._maxCopies = value;
                this.RaisePropertyChanged("MaxCopies");
            }
        }

        public string FollowUnits
        {
            get
            {
                return this._followUnits;
            }
            set
            {
                this._followUnits = value;
                this.RaisePropertyChanged("FollowUnits");
            }
        }

        public int Hand
        {
            get
            {
                return this._hand;
            }
            set
            {
                this._hand = value;
                if (value > 0)
                {
                    // "F2" formats the amount with exactly two decimals.
                    this.TotalAmount = (value * Convert.ToDouble(this.FollowUnits)).ToString("F2");
                }
                this.RaisePropertyChanged("Hand");
            }
        }

        public string TotalAmount
        {
            get
            {
                return this._totalAmount;
            }
            set
            {
                this._totalAmount = value;
                this.RaisePropertyChanged("TotalAmount");
            }
        }

        public string StrategyName
        {
            get
            {
                return this._strategyName;
            }
            set
            {
                this._strategyName = value;
                this.RaisePropertyChanged("StrategyName");
            }
        }

        /// <summary>
        /// Sent along with the create request and shown in its confirmation text.
        /// </summary>
        public double StopLossValue
        {
            get
            {
                return this._stopLossValue;
            }
            set
            {
                this._stopLossValue = value;
                this.RaisePropertyChanged("StopLossValue");
            }
        }

        public string BtnContent
        {
            get
            {
                return this._btnContent;
            }
            set
            {
                this._btnContent = value;
                this.RaisePropertyChanged("BtnContent");
            }
        }

        public string Avaiable
        {
            get
            {
                return this._avaiable;
            }
            set
            {
                this._avaiable = value;
                this.RaisePropertyChanged("Avaiable");
            }
        }
    }
}
