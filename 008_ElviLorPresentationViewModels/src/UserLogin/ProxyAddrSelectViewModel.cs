/*
 * Lets the user pick a network proxy from a list kept as JSON in the user data folder, then
 * applies the choice app-wide. When the file exists, construction asks the server for a fresh list
 * (its callback rewrites that file), reads the file from disk, and fills AddrList. It then times
 * each proxy on a background task and stores a grade on it. Afterwards it restores the host
 * remembered as the user's default. While timing runs, IsLoading drives a shared timer that
 * animates Progress; SaveProxyToLocal persists the graded list, sets the global proxy and
 * remembers the chosen host.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Common;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Infrastructure.Utilities;
using Newtonsoft.Json;
using SciChart.Core.Extensions;

namespace ElviLor.Presentation.ViewModels.UserLogin
{
    public class ProxyAddrSelectViewModel : ViewModel
    {
        public List<ProxyData> ProxyData { get; set; }
        private ProxyData _currentModel;
        public ProxyData CurrentAddr
        {
            get { return _currentModel; }
            set
            {
                _currentModel = value;
                this.AutoRaisePropertyChanged();
            }
        }

        public ObservableCollection<ProxyData> AddrList
        {
            get { return _addrList; }
            set { _addrList = value; this.RaisePropertyChanged(() => AddrList); }
        }
        private ObservableCollection<ProxyData> _addrList = new ObservableCollection<ProxyData>();
        private static readonly string DocProxyFile = Path.Combine(ServiceManager.UserDataRootPath, "proxy.json");
        private string _checkButtonContent;

        public string CheckButtonContent
        {
            get { return _checkButtonContent; }
            set
            {
                _checkButtonContent = value;
                this.RaisePropertyChanged(() => CheckButtonContent);
            }
        }
        private bool _isLoading;

        /// <summary>
        /// Setting true relabels the button, resets Progress to 0 and restarts the timer so the bar
        /// animates from zero; setting false stops it and zeroes Progress again.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                if (value)
                {
                    CheckButtonContent = "检测中";
                    Progress = 0;
                    Timer.Stop();
                    Timer.Start();
                }
                else
                {
                    CheckButtonContent = "确定";
                    Timer.Stop();
                    Progress = 0;
                }
                this.RaisePropertyChanged(() => IsLoading);
            }
        }

        private int _progress;

        public int Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                this.RaisePropertyChanged(() => Progress);
            }
        }
        
        /// <summary>
        /// Static, so every instance shares one timer; each constructor subscribes its own Elapsed
        /// handler to it.
        /// </summary>
        public static Timer Timer = new Timer(150);

        public ProxyAddrSelectViewModel()
        {
            Timer.Elapsed += ProgressTimerOnElapsed;
            // The field initializer starts AddrList empty, so a new instance always runs the
            // initial load.
            if (AddrList.IsEmpty())
            {
                InitAllProxy();
            }
        }

        private void InitAllProxy()
        {
            if (File.Exists(DocProxyFile))
            {
                // The server reply handler writes this same file; the read below uses whatever is
                // on disk when it runs.
                UpdateProxyList();
                //加载本地
                var strText = string.Empty;
                using (var fileStream = File.OpenRead(DocProxyFile))
                {
                    using (var sr = new StreamReader(fileStream))
                    {
                        strText = sr.ReadToEnd();
                    }
                }
                ProxyData = JsonConvert.DeserializeObject<List<ProxyData>>(strText);
                AddrList.AddRange(ProxyData);
                // Passes the same list objects kept in ProxyData, so the grades set while timing
                // land on the data that SaveProxyToLocal later serializes.
                CheckPing(ProxyData);
            }
        }
        /// <summary>
        /// With no argument it times ProxyData; an empty or missing list only turns loading off.
        /// </summary>
        public void CheckPing(List<ProxyData> lstProxy = null)
        {
            if (lstProxy == null)
                lstProxy = ProxyData;
            IsLoading = true;
            if (lstProxy != null && lstProxy.Count > 0)
            {
                // Proxies are timed one after another off the UI thread; only the list update and
                // selection are marshalled back through the dispatcher.
                Task.Factory.StartNew(() =>
                {
                    for (int i = 0; i < lstProxy.Count; i++)
                    {
                        var item = lstProxy[i];
                        GetPing(item);
                    }
                    Dispatcher.Invoke(new Action(() =>
                    {
                        IsLoading = false;
                        if (!AddrList.IsEmpty())
                        {
                            AddrList.Clear();
                        }
                        AddrList.AddRange(lstProxy);

                        // Reselects the previously saved host if it is still in the list;
                        // otherwise CurrentAddr is left as it was.
                        var userHabit = UserHabitMap.GetHabitByType(UserHabitType.DefaultProxyHost);
                        if (userHabit != null)
                        {
                            var currentData = AddrList.FirstOrDefault(x => x.Host == userHabit.HabitInfo);
                            if (currentData != null)
                                CurrentAddr = currentData;
                        }
                    }));
                });
            }
            else
                IsLoading = false;
        }

        /// <summary>
        /// Takes the mean of time measurements and maps it to a grade, e.g. 40, 60 and 80 average
        /// to 60, giving grade 5. With time equal to 1 the single measurement is taken but no grade
        /// is written.
        /// </summary>
        private void GetPing(ProxyData model, int time = 3)
        {
            if (model == null)
                return;
            if (time <= 0)
                return;

            if (time == 1)
            {
                GetConnectTime(model);
                return;
            }
            var count = 0;
            double totalTime = 0;

            for (int i = 0; i < time; i++)
            {
                var spanTime = GetConnectTime(model);
                count++;
                totalTime += spanTime;
            }

            // One failed call counts as 50000, so (40 + 60 + 50000) / 3 = 16700 and the proxy
            // grades 0.
            var avg = count <= 0 ? 0 : totalTime / count;
            model.Grade = GetGrade((int)avg);
        }

        /// <summary>
        /// Any exception from the API is printed and turned into 50000, which always lands in the
        /// lowest grade.
        /// </summary>
        private int GetConnectTime(ProxyData model)
        {
            try
            {
                return UsersApi.GetProxyResponseTime(model);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return 50000;
            }
            
        }

        /// <summary>
        /// Lower response values score higher: under 50 gives 6, then 5, 4, 3 and 2 at the 100,
        /// 150, 200 and 500 bounds; zero, negative or 500 and above give 0.
        /// </summary>
        private int GetGrade(int value)
        {
            if (value <= 0)
                return 0;
            if (value < 50)
                return 6;
            if (value < 100)
                return 5;
            if (value < 150)
                return 4;
            if (value < 200)
                return 3;
            if (value < 500)
                return 2;
            return 0;
        }

        /// <summary>
        /// Runs on the timer's thread, so the increment is dispatched to the UI thread. Each 150 ms
        /// tick adds 10 until Progress reaches 100, roughly 1.5 seconds, and then holds there.
        /// </summary>
        private void ProgressTimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            if (_isLoading)
            {
                if (Progress <= 100)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        // Rechecked inside the dispatched action because loading may have ended
                        // and stopped the timer before it executed.
                        if (Timer.Enabled)
                        {
                            if (Progress != 100)
                            {
                                Progress += 10;
                            }
                        }
                    }));
                    return;
                }
                Progress = 0;
                Timer.Stop();
            }
        }

        private string _errorInfo;

        public string ErrorInfo
        {
            get { return _errorInfo; }
            set
            {
                _errorInfo = value;
                this.RaisePropertyChanged(() => ErrorInfo);
            }
        }

        /// <summary>
        /// Returns false only when nothing is selected. If a later step throws, the exception is
        /// logged and the method still returns true.
        /// </summary>
        public bool SaveProxyToLocal()
        {
            try
            {
                if (CurrentAddr == null)
                {
                    ErrorInfo = "请从列表中选择一个代理";
                    return false;
                }
                // Only overwrites an existing file; it never creates it.
                if (File.Exists(DocProxyFile))
                {
                    var strContent = JsonConvert.SerializeObject(ProxyData);
                    File.WriteAllText(DocProxyFile, strContent);
                }
                HttpUtility.SetDefaultGolbalProxy(CurrentAddr);
                UserHabitMap.AddOrUpdate(UserHabitType.DefaultProxyHost, CurrentAddr.Host);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("SaveProxyToLocal() go wrong,ex={0}", ex.ToString());
            }
            return true;
        }

        public void UpdateProxyList()
        {
            // The reply arrives in OnGetProxyLstBack, which updates only the file, not AddrList.
            UsersApi.GetProxyList(OnGetProxyLstBack);
        }

        private void OnGetProxyLstBack(ProxyDataModel model)
        {
            try
            {
                // A non-zero error number leaves the existing file untouched.
                if (model.ErrorNo != 0)
                {
                    Logger.WriteLineError("OnGetProxyLstBack():" + model.ErrorInfo);
                    return;
                }
                var strContent = JsonConvert.SerializeObject(model.Data);
                File.WriteAllText(DocProxyFile, strContent);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("OnGetProxyLstBack():" + ex.ToString());
            }
        }
    }
}
