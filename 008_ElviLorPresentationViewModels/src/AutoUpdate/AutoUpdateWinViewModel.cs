/*
 * View model for the update window: it holds bindable state that raises a change notification on
 * each assignment, and exposes five commands built in the constructor. Progress comes from
 * download events and is throttled before it reaches bindings. The commands work through the
 * parent AutoUpdaterViewModel: starting the update, signalling its AutoResetEvent, or releasing
 * its Mutex before relaunching the executable. The two deferral commands only raise
 * StatusChangedEvent with UpdaterStatus.Closse and leave any closing to subscribers.
 */
using System;
using System.Windows.Forms;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.AutoUpdate
{
    public class AutoUpdateWinViewModel : ViewModel
    {
        /// <summary>
        /// Raised with UpdaterStatus.Closse by both deferral commands; the null check makes raising
        /// it with no subscriber a no-op.
        /// </summary>
        public event StatusChangedHandler StatusChangedEvent;

        public delegate void StatusChangedHandler(UpdaterStatus status);

        #region 客户端操作

        public Command StartUpdateCommand { get; private set; }
        public Command AfterUpdateCommand { get; private set; }
        public Command HideUpdateCommand { get; private set; }
        public Command RestartCommand { get; private set; }
        public Command AfterRestartCommand { get; private set; }

        #endregion

        /// <summary>
        /// Assigned once in the constructor and not null-checked, so the start, hide and restart
        /// commands throw NullReferenceException if it was given null.
        /// </summary>
        public AutoUpdaterViewModel ParentModel { get; private set; }
        public bool IsFromApplication = false;

        #region 数据

        private bool _isEnabled = true;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                this._isEnabled = value;
                this.RaisePropertyChanged(() => this.IsEnabled);
            }
        }


        private string _disPlayText;
        public string DisPlayText
        {
            get { return _disPlayText; }
            set
            {
                this._disPlayText = value;
                this.RaisePropertyChanged(() => this.DisPlayText);
            }
        }

        private string _updateTip;
        public string UpdateTip
        {
            get { return _updateTip; }
            set
            {
                this._updateTip = value;
                this.RaisePropertyChanged(() => this.UpdateTip);
            }
        }

        private string _lastestVer;
        public string LastestVer
        {
            get { return _lastestVer; }
            set
            {
                this._lastestVer = value;
                this.RaisePropertyChanged(() => this.LastestVer);
            }
        }

        private double _progress;
        public double Progress
        {
            get { return _progress; }
            set
            {
                this._progress = value;
                this.RaisePropertyChanged(() => this.Progress);
            }
        }

        private string _buttonText = "检查版本";
        public string ButtonText
        {
            get { return _buttonText; }
            set
            {
                this._buttonText = value;
                this.RaisePropertyChanged(() => this.ButtonText);
            }
        }

        private int _selectedIndex;
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // IsEnabled is forced false and then true around the notification, so after any
                // assignment it always ends true, even if it was false before.
                this.IsEnabled = false;
                this._selectedIndex = value;
                this.RaisePropertyChanged(() => this.SelectedIndex);
                this.IsEnabled = true;
            }
        }

        private bool _forceUpdate;
        public bool ForceUpdate
        {
            get { return _forceUpdate; }
            set
            {
                this._forceUpdate = value;
                this.RaisePropertyChanged(() => this.ForceUpdate);
            }
        }

        private bool _haveUpdate;
        public bool HaveUpdate
        {
            get { return _haveUpdate; }
            set
            {
                this._haveUpdate = value;
                this.RaisePropertyChanged(() => this.HaveUpdate);
            }
        }

        private bool _needUpdate;
        public bool NeedUpdate
        {
            get { return _needUpdate; }
            set
            {
                this._needUpdate = value;
                this.RaisePropertyChanged(() => this.NeedUpdate);
            }
        }

        private bool _isShowResetBtn;
        public bool IsShowResetBtn
        {
            get { return _isShowResetBtn; }
            set
            {
                this._isShowResetBtn = value;
                this.RaisePropertyChanged(() => this.IsShowResetBtn);
            }
        }

        private UpdateButtonStatus _buttonStatus;
        public UpdateButtonStatus ButtonStatus
        {
            get { return _buttonStatus; }
            set
            {
                this._buttonStatus = value;
                // Setting the status also sets ButtonText, which raises its own notification
                // before ButtonStatus's. A value outside these four cases leaves the previous text
                // unchanged.
                switch (value)
                {
                    case UpdateButtonStatus.None:
                        ButtonText = "检查版本";
                        break;
                    case UpdateButtonStatus.Checking:
                        ButtonText = "检查中";
                        break;
                    case UpdateButtonStatus.NewUpdate:
                        ButtonText = "有新版本";
                        break;
                    case UpdateButtonStatus.Updating:
                        ButtonText = "正在更新";
                        break;
                }
                this.RaisePropertyChanged(() => this.ButtonStatus);
            }
        }
        #endregion



        public AutoUpdateWinViewModel(AutoUpdaterViewModel model)
        {
            this.ParentModel = model;

            // Each command pairs a display text with a handler; the handlers below ignore their
            // parameter.
            this.StartUpdateCommand = new Command("立即更新", new Action<object>(this.OnStartUpdateCommand));
            this.AfterUpdateCommand = new Command("稍后更新", new Action<object>(this.OnAfterUpdateCommand));
            this.HideUpdateCommand = new Command("后台更新", new Action<object>(this.OnHideUpdateCommand));
            this.RestartCommand = new Command("立即重启", new Action<object>(this.OnRestartCommand));
            this.AfterRestartCommand = new Command("暂不重启", new Action<object>(this.OnAfterRestartCommand));
        }


        public void DownloaderOnDownloadProgressChanged(object sender, DataManager.Common.DownloadProgressChangedEventArgs e)
        {
            try
            {
                // The cast forces floating-point division, giving a percentage rounded to two
                // places: 512 of 2048 bytes gives 25.0. A zero total does not throw here because
                // the division is done on doubles.
                var num = Math.Round((e.BytesReceived / (double)e.TotalBytesToReceive) * 100.0, 2);

                // Only changes of at least 0.75 points are applied, to limit binding updates. From
                // 10.0, a value of 10.5 is dropped and 10.8 is stored. Because the absolute
                // difference is used, a drop in value is applied as well.
                if (Math.Abs(num - Progress) >= 0.75)
                {
                    Progress = num;
                }
            }
            catch (Exception ex)
            {
                // Any failure is only written to the console; Progress keeps its last value.
                Console.WriteLine(ex);
            }
        }


        public void SetText()
        {

        }

        /// <summary>
        /// Order matters: the parent's mutex is closed before the executable is relaunched, so this
        /// process no longer holds it when the new one starts. The current process is then killed.
        /// </summary>
        private void ReStart()
        {
            var path = Application.ExecutablePath;
            var mutex = this.ParentModel.Mutex;
            if (mutex != null)
            {
                mutex.Close();
                mutex.Dispose();
            }
            ElviLor.Infrastructure.Utilities.Utility.ProcessAppAdmin(path, string.Empty);
            // Kill ends the process at once, so no code after it runs and there is no normal
            // shutdown.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        // Update viewmodel command
        private void OnAfterRestartCommand(object obj)
        {
            if (this.StatusChangedEvent != null)
            {
                this.StatusChangedEvent(UpdaterStatus.Closse);
            }
        }

        private void OnRestartCommand(object obj)
        {
            ReStart();
        }

        private void OnHideUpdateCommand(object obj)
        {
            // The restart button is shown in both cases. The parent's AutoResetEvent is signalled
            // only when the update is not forced, so a forced update keeps whatever waits on it
            // blocked.
            IsShowResetBtn = true;
            if (ForceUpdate == false)
            {
                ParentModel.AutoResetEvent.Set();
            }
        }

        private void OnAfterUpdateCommand(object obj)
        {
            if (this.StatusChangedEvent != null)
            {
                this.StatusChangedEvent(UpdaterStatus.Closse);
            }
        }

        private void OnStartUpdateCommand(object obj)
        {
            IsShowResetBtn = true;
            // SelectedIndex is set after the update starts, and its setter also sets IsEnabled
            // back to true.
            ParentModel.StartUpdate();
            SelectedIndex = 1;
        }
    }
}
