/*
 * Drives a popup for moving money between a bank card and the futures account in either direction,
 * plus a list of past transfers for the selected bank. Picking an account on either side looks up
 * its bank and sets the shared CurrentBankId, and a changed id triggers a record query whose
 * callback fills MoneyRecordInfos. The query-balance and transfer commands validate their own
 * side's fields, find the bank again by the selected account number, and call
 * CommunicationFactory. The balance query answers through a callback, while both transfers return
 * their result directly. The withdrawable figure comes from the main trade window's view model and
 * from TradeFundChangedEvent, which is subscribed in the constructor and released only in
 * UnInitialize.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.Trade.TradeMenu
{
    public class BankTransferViewModel : PopWinViewModel
    {
        #region 属性
        /// <summary>
        /// Banks from the constructor's model. Every lookup below matches a selected account number
        /// against BankAccount and takes the first hit, so duplicate account numbers always resolve
        /// to the earlier bank.
        /// </summary>
        private ObservableCollection<BankInfo> _obsBank;
        private string _bankSelectAccount;
        private string _futureSelectAccount;

        public Command TrandferCommand { get; set; }

        public ObservableCollection<BankInfo> ObsBank
        {
            get { return _obsBank; }
            set
            {
                _obsBank = value;
                RaisePropertyChanged(() => ObsBank);
            }
        }

        private string _bankPwd = "";
        /// <summary>
        /// Switching the bank-to-futures account clears the typed bank password and the last
        /// queried balance, so neither carries over to another card. It then sets CurrentBankId,
        /// which may start a record query.
        /// </summary>
        public string BankSelectAccount
        {
            get { return _bankSelectAccount; }
            set
            {
                _bankSelectAccount = value;
                BankPwd = "";
                BankAvaiable = "";
                var sel = ObsBank.FirstOrDefault(x => x.BankAccount == value);
                if (sel != null)
                {
                    CurrentBankId = sel.BankId;
                }
                RaisePropertyChanged(() => BankSelectAccount);
            }
        }
        /// <summary>
        /// Unlike the bank-side selector, this one clears nothing. It shares CurrentBankId with
        /// BankSelectAccount, so the record list follows whichever side changed account last.
        /// </summary>
        public string FutureSelectAccount
        {
            get { return _futureSelectAccount; }
            set
            {
                _futureSelectAccount = value;
                var sel = ObsBank.FirstOrDefault(x => x.BankAccount == value);
                if (sel != null)
                {
                    CurrentBankId = sel.BankId;
                }
                RaisePropertyChanged(() => FutureSelectAccount);
            }
        }

        private string currentBankId;
        public string CurrentBankId
        {
            get { return currentBankId; }
            set
            {
                // A query starts only for a non-empty id that differs from the current one. For
                // example, the constructor sets both selectors to the first account: the first set
                // changes the id from null and queries once, and the second finds the same id and
                // does not. The query uses the incoming value, so it runs before the field is
                // updated. No change notification is raised here.
                if (!string.IsNullOrEmpty(value) && currentBankId != value)
                {
                    GetBankSwitchRecord(value);
                }
                currentBankId = value;
            }
        }
        /// <summary>
        /// 银行密码
        /// </summary>
        public string BankPwd
        {
            get { return _bankPwd; }
            set
            {
                _bankPwd = value;
                RaisePropertyChanged(() => BankPwd);
            }
        }

        private string _fundPwd = "";
        /// <summary>
        /// 资金(交易)密码
        /// </summary>
        public string FundPwd
        {
            get { return _fundPwd; }
            set
            {
                _fundPwd = value;
                RaisePropertyChanged(() => FundPwd);
            }
        }

        private string _bankAvaiable;
        public string BankAvaiable
        {
            get { return _bankAvaiable; }
            set
            {
                _bankAvaiable = value;
                RaisePropertyChanged(() => BankAvaiable);
            }
        }
        private string _bankOutAmount = "";
        /// <summary>
        /// 转出金额
        /// </summary>
        public string BankOutAmount
        {
            get { return _bankOutAmount; }
            set
            {
                _bankOutAmount = value;
                RaisePropertyChanged(() => BankOutAmount);
            }
        }

        private string _futureAvaiable;
        public string FutureAviable
        {
            get { return _futureAvaiable; }
            set
            {
                _futureAvaiable = value;
                RaisePropertyChanged(() => FutureAviable);
            }
        }
        private string _fundPwd2 = "";
        /// <summary>
        /// 资金(交易)密码
        /// </summary>
        public string FundPwd2
        {
            get { return _fundPwd2; }
            set
            {
                _fundPwd2 = value;
                RaisePropertyChanged(() => FundPwd2);
            }
        }

        private string _futureOutAmount;
        /// <summary>
        /// 转出金额
        /// </summary>
        public string FutureOutAmount
        {
            get { return _futureOutAmount; }
            set
            {
                _futureOutAmount = value;
                RaisePropertyChanged(() => FutureOutAmount);
            }
        }

        /// <summary>
        /// Selecting the bank-to-futures side calls ResetErrorEmpty, so a message left from the
        /// other side does not stay on screen.
        /// </summary>
        private bool _isBankSelected;
        public bool IsBankSelected
        {
            get
            {
                return _isBankSelected;
            }
            set
            {
                _isBankSelected = value;
                if (value)
                {
                    ResetErrorEmpty();
                }
                RaisePropertyChanged(() => IsBankSelected);
            }
        }

        private bool _isFutureSelected;
        public bool IsFutureSelected
        {
            get
            {
                return _isFutureSelected;
            }
            set
            {
                _isFutureSelected = value;
                if (value)
                {
                    // On selecting the futures-to-bank side, the withdrawable amount is read from
                    // the fund info in the main trade window's view model. Nothing is read if that
                    // window cannot be obtained as a Window.
                    var winRoot = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName, null) as Window;
                    if (winRoot != null)
                    {
                        TradeRightViewModel rightViewModel = (winRoot.DataContext as TradeViewModel).TotalAccountViewModel.RightViewModel;
                        FutureAviable = rightViewModel.FundInfo.Withdraw;
                    }
                    ResetErrorEmpty();
                }
                RaisePropertyChanged(() => IsFutureSelected);
            }
        }

        /// <summary>
        /// BankToFuture, FutureToBank and WithDrawDesc are copied from the constructor's model and
        /// raise no change notification.
        /// </summary>
        public string BankToFuture { get; set; }

        public string FutureToBank { get; set; }

        public string WithDrawDesc { get; set; }

        private ObservableCollection<MoneyRecordInfo> _moneyRecordInfos;
        public ObservableCollection<MoneyRecordInfo> MoneyRecordInfos
        {
            get
            {
                return _moneyRecordInfos;
            }
            set
            {
                _moneyRecordInfos = value;
                RaisePropertyChanged(() => MoneyRecordInfos);
            }
        }

        public Command BankAvaiableCommand { get; set; }

        public Command RefreshRecordCommand { get; set; }

        /// <summary>
        /// Set true only by a record query started with isShowLoading, and set back to false by
        /// every query callback.
        /// </summary>
        private bool _isShowLoading;
        public bool IsShowLoading
        {
            get { return _isShowLoading; }
            set
            {
                _isShowLoading = value;
                RaisePropertyChanged("IsShowLoading");

            }
        }
        private bool _isShowEmptyMsg;
        public bool IsShowEmptyMsg
        {
            get { return _isShowEmptyMsg; }
            set
            {
                _isShowEmptyMsg = value;
                RaisePropertyChanged("IsShowEmptyMsg");

            }
        }


        #endregion

        public BankTransferViewModel(BankInfoModel model)
        {
            // The backing field is created directly, before any selector is set, because both
            // account setters search ObsBank.
            _obsBank = new ObservableCollection<BankInfo>();

            WinTitle = "银期转账";
            BankAvaiableCommand = new Command("查询银行卡余额", OnBankAvaiableCommand);
            RefreshRecordCommand = new Command("刷新银期记录", OnRefreshRecordCommand);
            // The handler stays subscribed until UnInitialize runs, so that call is what releases
            // this view model from the event.
            EventAggregator.Instance.GetEvent<TradeFundChangedEvent>().Subscribe(OnTradeFundChanged);
            TrandferCommand = new Command("确定转账", OnTrandferCommand);

            // With no banks, neither selector is set, CurrentBankId stays null and no record query
            // runs.
            ObsBank.AddRange(model.BankInfo);
            if (ObsBank.Count > 0)
            {
                var firstBank = ObsBank.FirstOrDefault();
                if (firstBank != null)
                {
                    BankSelectAccount = firstBank.BankAccount;
                    FutureSelectAccount = firstBank.BankAccount;
                }
            }
            WithDrawDesc = model.WithDrawDesc;
            BankToFuture = model.BankToFuture;
            FutureToBank = model.FutureToBank;

        }

        private void OnRefreshRecordCommand(object obj)
        {
            // The manual refresh passes true, so the loading indicator shows. Record queries
            // started by account changes or transfers do not show it.
            GetBankSwitchRecord(CurrentBankId, true);
        }

        private void OnTradeFundChanged(FundInfo fund)
        {
            if (fund != null)
            {
                // A null fund leaves the last withdrawable figure unchanged.
                FutureAviable = fund.Withdraw;
            }
        }
        public override void UnInitialize()
        {
            EventAggregator.Instance.GetEvent<TradeFundChangedEvent>().Unsubscribe(OnTradeFundChanged);
        }
        /// <summary>
        /// 获取银期记录
        /// </summary>
        private void GetBankSwitchRecord(string bankId, bool isShowLoading = false)
        {
            // The flag only turns the indicator on. OnTradeGetBankSwitchBack turns it off,
            // including when the query fails.
            if (isShowLoading) IsShowLoading = true;
            CommunicationFactory.TradeGetBankSwitch(bankId, OnTradeGetBankSwitchBack);
        }

        private void OnBankAvaiableCommand(object obj)
        {
            // Unlike the transfer command, this does not call ResetErrorEmpty first. A message
            // from an earlier attempt stays until a check here replaces it or another action
            // clears it.
            if (BankPwd.Length == 0)
            {
                ErrorInfo = "请输入银行卡密码";
                return;
            }

            if (FundPwd.Length == 0)
            {
                ErrorInfo = "请输入资金密码";
                return;
            }

            // No request is sent when no bank matches the selected account, and no message is
            // shown in that case.
            var backInfo = ObsBank.FirstOrDefault(x => x.BankAccount == BankSelectAccount);
            if (backInfo != null)
            {
                CommunicationFactory.QryBankBalance(backInfo.BankId, BankPwd, OnBankAvaiableBack, FundPwd, backInfo.BankAccount);
            }
        }

        private void OnBankAvaiableBack(TupleDataModel model)
        {
            // Failures go to TradeErrorBaseModel.DoTradeError instead of ErrorInfo, so they are
            // not shown through this window's error field.
            if (model.ErrorNo != 0)
            {
                TradeErrorBaseModel.DoTradeError(model.ErrorNo, model.ErrorInfo);
                return;
            }
            
            // If the reply's Data1 is not in the expected shape, the exception is logged and
            // BankAvaiable keeps its cleared value.
            try
            {
                BankAvaiable = model.Data1.Item1;
            }
            catch (Exception e)
            {
                Logger.WriteLineError(e.ToString());
            }
        }

        private void OnTrandferCommand(object obj)
        {
            ResetErrorEmpty();
            // The direction is chosen only by IsBankSelected. Any state where it is false,
            // including neither tab selected, runs the futures-to-bank transfer.
            if (IsBankSelected)
            {
                DoBankToFuture();
            }
            else
            {
                DoFutureToBank();
            }
        }

        private void DoBankToFuture()
        {
            if (String.IsNullOrEmpty(BankPwd))
            {
                ErrorInfo = "请输入银行卡密码";
                return;
            }
            if (String.IsNullOrEmpty(FundPwd))
            {
                ErrorInfo = "请输入资金密码";
                return;
            }
            if (String.IsNullOrEmpty(BankOutAmount))
            {
                ErrorInfo = "请输入转账金额";
                return;
            }

            // The TryParse result is not checked, so text that fails to parse, such as "12a",
            // leaves amount at 0, and 0 is the amount sent.
            double amount;
            double.TryParse(BankOutAmount, out amount);

            var backInfo = ObsBank.FirstOrDefault(x => x.BankAccount == BankSelectAccount);
            if (backInfo != null)
            {
                // This transfer is a synchronous call that returns its result directly. Field
                // clearing happens only on ErrorNo 0.
                WebResposeBaseModel model = CommunicationFactory.BankToFuture(backInfo.BankId, BankPwd, amount, backInfo.BankAccount, FundPwd);
                if (model.ErrorNo != 0)
                {
                    ErrorInfo = model.ErrorInfo;
                }
                else
                {
                    OnSwitchSuccess();
                }
                // The server's ErrorInfo text is shown whether the transfer failed or succeeded.
                // The record list is then queried again without the loading indicator, but only
                // when a bank was found.
                TradeApi.uiService.ShowEx(model.ErrorInfo);
                GetBankSwitchRecord(CurrentBankId);
            }
        }

        private void DoFutureToBank()
        {
            if (String.IsNullOrEmpty(FundPwd2))
            {
                ErrorInfo = "请输入资金密码";
                return;
            }
            if (String.IsNullOrEmpty(FutureOutAmount))
            {
                ErrorInfo = "请输入转账金额";
                return;
            }
            double amount;
            double.TryParse(FutureOutAmount, out amount);

            // The bank is looked up by the futures-side account, which may differ from the
            // bank-side selection.
            var backInfo = ObsBank.FirstOrDefault(x => x.BankAccount == FutureSelectAccount);
            if (backInfo != null)
            {
                var tupleDataModel = CommunicationFactory.FutureToBank(backInfo.BankId, FundPwd2, amount, backInfo.BankAccount);
                if (tupleDataModel.ErrorNo != 0)
                {
                    ErrorInfo = tupleDataModel.ErrorInfo;
                }
                else
                {
                    OnSwitchSuccess();
                }
                TradeApi.uiService.ShowEx(tupleDataModel.ErrorInfo);
            }
            // Unlike the bank-to-futures path, the record query here runs even when no bank
            // matched the account.
            GetBankSwitchRecord(CurrentBankId);
        }
        /// <summary>
        /// 转账成功
        /// </summary>
        private void OnSwitchSuccess()
        {
            // Only the direction just completed has its inputs cleared, and the other tab keeps
            // whatever was typed.
            if (IsBankSelected)
            {
                BankPwd = "";
                FundPwd = "";
                BankAvaiable = "";
                BankOutAmount = "";
            }
            else
            {
                FundPwd2 = "";
                // After money leaves the futures account, the main window's fund info is queried
                // again so the withdrawable figure there can be refreshed.
                Window winRoot = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName, null) as Window;
                if (winRoot != null)
                {
                    TradeRightViewModel rightViewModel = (winRoot.DataContext as TradeViewModel).TotalAccountViewModel.RightViewModel;
                    rightViewModel.QueryFundInfo();
                }
                FutureOutAmount = "";
            }
        }

        private void OnTradeGetBankSwitchBack(MoneyRecordModel model)
        {
            // The indicator is cleared before the error check, so a failed query does not leave it
            // spinning.
            IsShowLoading = false;
            if (model.ErrorNo != 0)
            {
                TradeErrorBaseModel.DoTradeError(model.ErrorNo, model.ErrorInfo, "OnTradeGetBankSwitchBack():");
                return;
            }
            // The empty-list message is derived from the count before the list is replaced. For
            // example, zero records shows the message and an empty list.
            IsShowEmptyMsg = model.MoneyRecordInfos.Count == 0;
            MoneyRecordInfos = model.MoneyRecordInfos;
        }
    }
}
