/*
 * Coordinates the trade account tabs: a total account, a manual account and a list of strategy
 * accounts. Setting ExistFollow to true requests the cloud account list. The reply stores that
 * list, creates the manual account once, and raises IsDrawCloudAccount when the strategy IDs
 * differ from those stored. A ten-second timer, started and stopped with StartRefresh and
 * StopRefresh, refreshes the total fund info and the fund detail of the selected tab. Selecting a
 * tab refreshes its positions. Index 1 is the manual account, and index 2 and above map to
 * StrategyAccountsViewModel[index - 2].
 */
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.Trade.ManualAccount;
using ElviLor.Presentation.ViewModels.Trade.StrategyAccount;
using ElviLor.Presentation.ViewModels.Trade.TotalAccount;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ElviLor.Presentation.ViewModels.Trade
{
    public class TradeViewModel : ViewModel
    {
        /// <summary>
        /// Holds the last successful cloud account list. It is cleared when ExistFollow is set to
        /// false.
        /// </summary>
        private CloudAccountsModel _cloudAccountsModel;

        private bool _existFollow;

        /// <summary>
        /// Acts as a redraw signal. This class only ever sets it to true, never false.
        /// </summary>
        private bool _isDrawCloudAccount;

        /// <summary>
        /// Created stopped in the constructor. Ticks arrive on the dispatcher thread that created
        /// it.
        /// </summary>
        public DispatcherTimer queryTimer;

        private ManualAccountViewModel _manualAccountViewModel;

        private TotalAccountViewModel _totalAccountViewModel;

        private TabItem _accountTabSelectedItem;

        private int _accountTabSelectedIndex;

        public List<StrategyAccountViewModel> StrategyAccountsViewModel { get; set; }

        /// <summary>
        /// The strategy IDs from the first accepted cloud list. It is used to detect a changed list
        /// and as a membership check before refreshing a strategy.
        /// </summary>
        private List<string> _listStrategyId;
        /// <summary>
        /// Static, so it is shared by every instance. Each tick that reaches a selected tab sets it
        /// to that tab's Tag.
        /// </summary>
        public static string StrategyId { get; set; }

        public TradeViewModel()
        {
            this._totalAccountViewModel = new TotalAccountViewModel();
            // The trade window clears and refills this list when it draws the strategy tabs.
            this.StrategyAccountsViewModel = new List<StrategyAccountViewModel>();
            var timer = this.queryTimer;
            if (timer != null) {
                timer.Stop();
                this.queryTimer.Tick -= new EventHandler(this.queryTimer_Tick);
            }
            this.queryTimer = new DispatcherTimer();
            this.queryTimer.Interval = TimeSpan.FromSeconds(10.0);
            this.queryTimer.Tick += new EventHandler(this.queryTimer_Tick);
        }

        /// <summary>
        /// Each tick refreshes the total fund info first, then the fund detail of the selected
        /// account tab. Any exception is logged, and the rest of that tick is skipped.
        /// </summary>
        private void queryTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                TotalAccountViewModel.RightViewModel.QueryFundInfo();
                // On tab index 0, or while no manual account exists yet, only the total fund info
                // is refreshed.
                if (ManualAccountViewModel == null || AccountTabSelectedIndex == 0)
                {
                    return;
                }
                if (AccountTabSelectedItem == null)
                {
                    return;
                }
                string strategyId = AccountTabSelectedItem.Tag.ToString();
                StrategyId = strategyId;
                // The tab's Tag decides which account is queried. For example, Tag "S1" with a
                // manual account whose StrategyId is "S1" refreshes the manual detail. Any other
                // Tag is looked up among the strategy accounts.
                if (strategyId == ManualAccountViewModel.FundInfo.StrategyId)
                {
                    ManualAccountViewModel.QryManualAccountFundDetail();
                }
                else
                {
                    if (StrategyAccountsViewModel.Count <= 0)
                    {
                        return;
                    }
                    StrategyAccountViewModel strategy = StrategyAccountsViewModel.Find((StrategyAccountViewModel x) => x.FundInfo.StrategyId == strategyId);
                    if (strategy == null)
                        return;
                    strategy.QryStrategyAccountFundDetail();
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        public TotalAccountViewModel TotalAccountViewModel
        {
            get
            {
                return this._totalAccountViewModel;
            }
            set
            {
                this._totalAccountViewModel = value;
                this.RaisePropertyChanged("TotalAccountViewModel");
            }
        }

        public ManualAccountViewModel ManualAccountViewModel
        {
            get
            {
                return this._manualAccountViewModel;
            }
            set
            {
                this._manualAccountViewModel = value;
                this.RaisePropertyChanged("ManualAccountViewModel");
            }
        }

        public CloudAccountsModel CloudAccountsModel
        {
            get
            {
                return this._cloudAccountsModel;
            }
            set
            {
                this._cloudAccountsModel = value;
                this.RaisePropertyChanged("CloudAccountsModel");
            }
        }

        /// <summary>
        /// False clears the cloud list and the stored IDs and raises the redraw flag. True only
        /// sends the query, whose reply is handled in OnQueryCloudAccountsListBack. The change
        /// notification is raised in both cases.
        /// </summary>
        public bool ExistFollow
        {
            get
            {
                return this._existFollow;
            }
            set
            {
                try
                {
                    this._existFollow = value;
                    if (!value)
                    {
                        this.CloudAccountsModel = null;
                        this.ListStrategyId = null;
                        IsDrawCloudAccount = true;
                    }
                    else
                    {
                        CommunicationFactory.QueryCloudAccountsList(OnQueryCloudAccountsListBack);
                    }
                    base.RaisePropertyChanged(() => ExistFollow);
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError(ex.ToString());
                }
            }
        }

        public bool IsDrawCloudAccount
        {
            get
            {
                return this._isDrawCloudAccount;
            }
            set
            {
                this._isDrawCloudAccount = value;
                this.RaisePropertyChanged("IsDrawCloudAccount");
            }
        }

        /// <summary>
        /// Raises no change notification, so a binding does not see updates to this list.
        /// </summary>
        public List<string> ListStrategyId
        {
            get
            {
                return this._listStrategyId;
            }
            set
            {
                this._listStrategyId = value;
            }
        }

        /// <summary>
        /// Error 101 shows a message and sets ExistFollow to false on the UI thread, which clears
        /// the stored list. Any other nonzero error goes to DoTradeError and leaves the state
        /// unchanged.
        /// </summary>
        private void OnQueryCloudAccountsListBack(CloudAccountsModel model)
        {
            if (model.ErrorNo == 101)
            {
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    TradeApi.uiService.ShowEx("当前已经无云托管策略", Infrastructure.Enums.CyneVioMessageBoxButton.OK);
                    ExistFollow = false;
                }));
                return;
            }
            if (model.ErrorNo != 0)
            {
                TradeErrorBaseModel.DoTradeError(model.ErrorNo, model.ErrorInfo, "OnQueryCloudAccountsListBack");
                return;
            }
            this.CloudAccountsModel = model;
            if (ManualAccountViewModel == null)
            {
                // The manual account is built only on the first successful reply. If no entry has
                // AccountType 0, accountModel is null here.
                CloudAccount accountModel = CloudAccountsModel.Data.Find(x => x.AccountType == 0);
                ManualAccountViewModel = new ManualAccountViewModel(accountModel, TotalAccountViewModel.RightViewModel.ContractViewModel);
            }

            List<string> newListStategyId = model.Data.ConvertAll(x => x.StrategyId).ToList();
            if (ListStrategyId == null)
            {
                ListStrategyId = newListStategyId;
                IsDrawCloudAccount = true;
            }
            else
            {
                // The list counts as unchanged when the counts match and every stored ID appears
                // in the new list. For example, stored [A,B] with new [B,A] returns without a
                // redraw, while new [A,C] raises the flag.
                if (ListStrategyId.Count == newListStategyId.Count && ListStrategyId.Count(t => !newListStategyId.Contains(t)) == 0)
                    return;

                IsDrawCloudAccount = true;
            }
        }

        /// <summary>
        /// Passes disposal on to the total account view model.
        /// </summary>
        public void Dispose()
        {
            this._totalAccountViewModel.Dispose();
        }

        public TabItem AccountTabSelectedItem
        {
            get
            {
                return this._accountTabSelectedItem;
            }
            set
            {
                this._accountTabSelectedItem = value;
                this.RaisePropertyChanged("AccountTabSelectedItem");
            }
        }

        /// <summary>
        /// When TradeApi.TradeAccount is null, the value is ignored: it is not stored and no
        /// notification is raised. A value of -1 is stored but returns before the notification.
        /// Index 0 triggers no query.
        /// </summary>
        public int AccountTabSelectedIndex
        {
            get
            {
                return this._accountTabSelectedIndex;
            }
            set
            {
                if (TradeApi.TradeAccount == null) {
                    
                }else {
                this._accountTabSelectedIndex = value;
                if (value == -1)
                {
                    return;
                }
                if (value != 0)
                {
                    if (value != 1)
                    {
                        try
                        {
                            if (this.StrategyAccountsViewModel != null && this.StrategyAccountsViewModel.Count > 0)
                            {
                                // For example, index 3 reads StrategyAccountsViewModel[1]. An
                                // index past the list end throws, and the exception is caught and
                                // logged.
                                string strategyId = this.StrategyAccountsViewModel[value - 2].FundInfo.StrategyId;
                                this.RefreshPositionByStrategyId(strategyId);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteLineError(ex.ToString());
                        }
                    }
                    else
                    {
                        ManualAccountViewModel.RightViewModel.QueryPosition();
                    }
                }
                this.RaisePropertyChanged("AccountTabSelectedIndex");
                }
            }
        }

        /// <summary>
        /// Refreshes a strategy only when its ID is in ListStrategyId and a matching view model
        /// exists. Positions are queried if the position tab is selected, otherwise entrusts if the
        /// entrust tab is selected. If neither tab is selected, nothing is queried.
        /// </summary>
        public void RefreshPositionByStrategyId(string strategyId)
        {
            try
            {
                if (this.ListStrategyId == null || this.ListStrategyId.Count <= 0)
                {
                    return;
                }
                int index = this.ListStrategyId.IndexOf(strategyId);
                if (index == -1)
                {
                    return;
                }
                StrategyAccountViewModel strategy = this.StrategyAccountsViewModel.Find(x => x.FundInfo.StrategyId == strategyId);
                if (strategy == null)
                {
                    return;
                }
                if (strategy.RightViewModel.PosTabSelected)
                {
                    strategy.RightViewModel.QueryPosition();
                    return;
                }
                if (strategy.RightViewModel.EntrustTabSelected)
                {
                    strategy.RightViewModel.QueryEntrust();
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }


        /// <summary>
        /// Starts the tab timer and the total account's own refresh. Any exception is logged.
        /// </summary>
        public void StartRefresh()
        {
            try
            {
                if (this.queryTimer != null)
                {
                    this.queryTimer.IsEnabled = true;
                    this.queryTimer.Start();
                }
                TotalAccountViewModel.StartRefresh();
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        /// <summary>
        /// Stops the tab timer and the total account's own refresh, the reverse of StartRefresh.
        /// </summary>
        public void StopRefresh()
        {
            try
            {
                if (this.queryTimer != null)
                {
                    this.queryTimer.IsEnabled = false;
                    this.queryTimer.Stop();
                }
                TotalAccountViewModel.StopRefresh();
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }
    }
}
