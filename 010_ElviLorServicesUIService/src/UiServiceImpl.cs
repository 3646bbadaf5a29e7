/*
 * Holds the application's UI state: it maps string keys to window types read from an XML
 * configuration, builds or reuses IWindow instances, tracks center user controls per layout view,
 * and keeps a lock-guarded undo stack with a home entry at its base. The constructor throws unless
 * the configuration file exists, then subscribes to active-view change events. CreateOrGetWindow
 * looks up a key in the loaded map, takes a cached instance or creates one by reflection,
 * regenerates its view model and caches it when the entry allows. The message-box helpers go
 * through that same path, and the login and backup-center members are plain stored values.
 */
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Events;

using ElviLor.Core;
using ElviLor.Infrastructure;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Services.UIService.CyneVioMessageBox;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace ElviLor.Services.UIService
{
    public class UiServiceImpl : NotificationObject, IUiService
    {
        /// <summary>
        /// Static, so every instance of this service shares one lock for PushAction and PopAction.
        /// </summary>
        private static readonly Object LockObject = new Object();

        #region 字段属性

        /// <summary>
        /// Entry that PopAction treats as the next target; it is the element just below the most
        /// recently pushed one.
        /// </summary>
        private IUnDoAware _lastUnDoAware;
        /// <summary>
        /// Control most recently brought forward by CheckCenterControlIsOpen and exposed through
        /// Top.
        /// </summary>
        private UserControl _topUserControl;
        public UserControl Top
        {
            get { return _topUserControl; }
        }
        public event EventHandler CenterContentChanged;
        public event EventHandler<WindowEventArgs> WindowCreated;
        public IWindow OwnerWindow { get; set; }
        private ActiveViewType _currentActiveViewType;
        /// <summary>
        /// One user control per layout view, filled by RegisterWindow and read by
        /// CheckCenterControlIsOpen.
        /// </summary>
        private ConcurrentDictionary<LayoutCenterView, UserControl> _userControlCached = new ConcurrentDictionary<LayoutCenterView, UserControl>();

        public ReadOnlyCollection<UserControl> CenterConrolList
        {
            get
            {
                return (ReadOnlyCollection<UserControl>)_userControlCached.Values;
            }
        }

        public ActiveViewType CurrentActiveView
        {
            get { return _currentActiveViewType; }
        }
        /// <summary>
        /// Filled once in the constructor; CreateOrGetWindow searches it by key.
        /// </summary>
        private List<WindowTypeMapItem> _windowTypes; //窗口类型

        #endregion
         


        #region 构造函数
        public UiServiceImpl()
        {
            // Must run first so _windowTypes is populated before any window is requested; a
            // missing file makes construction fail.
            LoadWindowTypes();
            EventAggregator.Instance.GetEvent<CurrentViewActiveChangedEvent>().Subscribe(OnCurrentActiveViewChanged);
        }

        private void OnCurrentActiveViewChanged(Infrastructure.Events.CustomEventAgrs.CurrentActiveViewChangedArgs agrs)
        {
            // Only records the type; nothing else here reacts to the change.
            _currentActiveViewType = agrs.ViewType;
        }
        #endregion

        #region 缓存视图

        /// <summary>
        /// Holds only windows whose configuration entry is marked cacheable.
        /// </summary>
        private readonly ConcurrentDictionary<string, IWindow> _cachedWindows = new ConcurrentDictionary<string, IWindow>(); //已经缓存视图IWindow

        /// <summary>
        /// 已经缓存的窗口
        /// </summary>
        /// <param name="windowKey"></param>
        /// <returns></returns>
        private IWindow GetCachedWindow(string windowKey)
        {
            // Unknown keys give null, which CreateOrGetWindow reads as "create a new instance".
            return _cachedWindows.ContainsKey(windowKey) ? _cachedWindows[windowKey] : null;
        }

        /// <summary>
        /// 通过当前IWindow对象生成界面窗口
        /// </summary>
        /// <param name="typeItem"></param>
        /// <returns></returns>
        internal virtual IWindow GetCyneVioWindow(WindowTypeMapItem typeItem)
        {
            // Loads the type by assembly name and type name; the result is null when the created
            // object does not implement IWindow.
            var objectHandle = Activator.CreateInstance(typeItem.AssemblyName, typeItem.TypeName);
            return objectHandle.Unwrap() as IWindow;
        }

        /// <summary>
        /// 视图加入缓存
        /// </summary>
        /// <param name="windowKey"></param>
        /// <param name="window"></param>
        private void CacheWindow(string windowKey, IWindow window)
        {
            // Indexer assignment replaces any earlier window stored under the same key.
            _cachedWindows[windowKey] = window;
        }
        #endregion

        #region 可撤销堆栈

        readonly Stack<IUnDoAware> _unDoStack = new Stack<IUnDoAware>();
        /// <summary>
        /// Example: on an empty stack, pushing A gives [Home, A] with last = Home; pushing B then
        /// gives [Home, A, B] with last = A.
        /// </summary>
        public void PushAction(IUnDoAware unDoAware)
        {
            lock (LockObject)
            {
                if (_unDoStack != null)
                {
                    // 数量大于0时 记录一个最近的一个
                    if (_unDoStack.Count > 0)
                    {
                        _lastUnDoAware = _unDoStack.Peek();
                    }
                    else
                    {
                        // 如果压站里没有 放一个HOME
                        _unDoStack.Push(UnDoHome);
                        // UnDoHome must be set before the first push, since it becomes the base of
                        // the stack.
                        _lastUnDoAware = UnDoHome;
                    }
                    // 放一个可撤销对象
                    _unDoStack.Push(unDoAware);
                    Logger.WriteLineInfo("Push UnDoAction Name {0}", unDoAware.Name);
                }
            }
        }

        /// <summary>
        /// 找到最近记录的对象
        /// </summary>
        /// <returns></returns>
        private IUnDoAware FindLastUnDoAware()
        {
            // Pops entries until it reaches the recorded last one, compared by reference, so
            // anything above it is discarded; returns null if the stack runs out first.
            IUnDoAware latestAware = null;
            // 当最近记录不为空时
            if (_lastUnDoAware != null&&_unDoStack.Count>0)
            {
                //找到这个最近对象
                latestAware = _unDoStack.Pop();
                // 如果找到的不是我们认为的对象
                if (latestAware != _lastUnDoAware)
                {
                    // 递归这个方法 再找一次 
                    // 因为现在我们并不知道 最近的那个真的是最近的么 
                    //有可能他已经调用过了 但是未消毁 只是存在路线的左右节点 就像线程一样
                    latestAware = FindLastUnDoAware();
                }
            }
            // 返回这个对象
            return latestAware;
        }
        /// <summary>
        /// Example: with [Home, A, B] and last = A, B is dropped and A returned, leaving [Home]
        /// with last = Home; the next call returns Home and empties the stack. If no last entry is
        /// recorded, null is returned without touching the stack.
        /// </summary>
        public IUnDoAware PopAction()
        {
            lock (LockObject)
            {
                if (_unDoStack.Count > 0)
                {
                    IUnDoAware unAware = null;
                    // 如果Last 有值
                    if (_lastUnDoAware != null)
                    {
                        // 找到最近的对象
                        unAware = FindLastUnDoAware();
                        // 如果最近的对象是首页
                        if (unAware == UnDoHome)
                        {
                            // 清空堆栈
                            _unDoStack.Clear();
                            // Reaching home resets the history, so the next push starts again with
                            // a fresh home entry.
                            return unAware;
                        }
                    }

                    // 最近的对象不为空 并且堆栈不为空
                    if (unAware != null && _unDoStack.Count > 0)
                    {
                        // The new top becomes the target for the following pop.
                        _lastUnDoAware = _unDoStack.Peek();
                    }
                    return unAware;
                }
                return null;
            }
        }

        public IUnDoAware UnDoHome { get; set; }
        public void ClearAction()
        {
            // Not taken under LockObject, unlike push and pop.
            _unDoStack.Clear();
        }
        #endregion

        #region 窗口类型

        private void LoadWindowTypes()
        {
            var fileName = "WindowTypeConfiguration.xml";
            // The file is read from the service manager's resource folder.
            string filePath = System.IO.Path.Combine(ServiceManager.ResoucesPath, fileName);
            if (File.Exists(filePath))
            {
                _windowTypes = Deserialize(filePath);
                Logger.WriteLineInfo("WindowTypeConfiguration:{0} loaded succeed.", filePath);
            }
            else
            {
                Logger.WriteLineError("WindowTypeConfiguration:{0} not found.", filePath);
                // The exception carries only the file name, while the log line holds the full
                // path.
                throw new FileNotFoundException("WindowTypeConfiguration not found.", fileName);
            }
        }

        /// <summary>
        /// 反序列化WindowTypeConfiguration
        /// </summary>
        private List<WindowTypeMapItem> Deserialize(string fileName)
        {
            List<WindowTypeMapItem> retList = new List<WindowTypeMapItem>();
            XmlDocument xd = new XmlDocument();
            // A null resolver stops the loader from fetching external resources referenced by the
            // XML.
            xd.XmlResolver = null;
            xd.Load(fileName);
            // Only direct WindowTypeMapItem children of the root element are read; each must carry
            // all four attributes.
            XmlNodeList node_book = xd.DocumentElement.SelectNodes("./WindowTypeMapItem");
            foreach (XmlNode n in node_book)
            {
                string assemblyName = n.Attributes["AssemblyName"].Value;
                string typeName = n.Attributes["TypeName"].Value;
                var typeKey = n.Attributes["TypeKey"].Value;
                // Accepts "True" or "False" in any case; other text makes Convert throw
                // FormatException.
                var iscacheable = Convert.ToBoolean(n.Attributes["Cacheable"].Value);
                retList.Add(new WindowTypeMapItem()
                {
                    AssemblyName = assemblyName,
                    IsCacheable = iscacheable,
                    Key = typeKey,
                    TypeName = typeName
                });
            }

            return retList;
        }
        #endregion

        public void CacheWindows()
        {
        }

        public bool CheckCenterControlIsOpen(LayoutCenterView centerContent)
        {
            UserControl reUc;
            _userControlCached.TryGetValue(centerContent,out reUc);

            // Returns true only when a control is registered for the view and is not already on
            // top; false covers both the unregistered and the already-on-top case.
            if (reUc != null && Top != reUc)
            {
                _topUserControl = reUc;
                if (CenterContentChanged != null)
                {
                    // Raised with null sender and arguments, so handlers should read Top to find
                    // the new control.
                    CenterContentChanged(null, null);
                }
                return true;
            }
            return false;
        }

        public void RegisterWindow(LayoutCenterView centerContent, UserControl centerControl)
        {
            // The first control registered for a view is kept; later registrations under the same
            // view are ignored.
            if (!_userControlCached.ContainsKey(centerContent))
            {
                
                _userControlCached.TryAdd(centerContent,centerControl);
            }
        }

        public void UnRegisterWindow(LayoutCenterView centerContent,UserControl centerControl)
        {
            if (_userControlCached.ContainsKey(centerContent))
            {
                // Removal goes by view key alone, whatever control was passed in.
                _userControlCached.TryRemove(centerContent, out centerControl);
            }
        }

        /// <summary>
        /// 构造视图
        /// </summary>
        /// <param name="uiTypeName">界面Key</param>
        /// <param name="dataContext">数据上下文</param>
        /// <returns>返回视图树</returns>
        public IWindow CreateOrGetWindow(string uiTypeName, object dataContext = null)
        {
            // Keys are matched with ordinal, case-sensitive comparison; an unknown key throws
            // before the try block, so it is not logged here.
            var item = _windowTypes.FirstOrDefault(x => string.Equals(x.Key, uiTypeName));
            if (item == null)
            {
                throw new ArgumentOutOfRangeException(String.Format("Key{0} not found", uiTypeName));
            }
            try
            {
                // A cached window is reused but still gets a fresh view model from the new
                // dataContext below.
                var window = GetCachedWindow(item.Key);
                if (window == null)
                {
                    // WindowCreated is raised only for newly built instances, never for ones taken
                    // from the cache.
                    window = GetCyneVioWindow(item);
                    if (WindowCreated != null)
                    {
                        WindowCreated(this, new WindowEventArgs(window));
                    }
                }
                if (window != null)
                    window.GenerateViewModel(dataContext);
                else
                {
                    throw new InvalidOperationException(String.Format("Can't generate the view model for window with key {0} ", uiTypeName));
                }
                if (window.ViewModel != null)
                {
                    // The view model is named after the requested key.
                    window.ViewModel.Name = uiTypeName;
                }
                // Caching happens after the view model is built, so a window whose generation
                // throws is never stored.
                if (item.IsCacheable)
                {
                    CacheWindow(item.Key, window);
                }
                return window;
            }
            catch (Exception exc)
            {
                Logger.WriteLineError("{0}", exc);
                // Bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        #region 接口实现
        public string LiveToken { get; set; }
        public string LogonUserName { get; set; }
        public string LoginToken { get; set; }
        public int LiveType { get; set; }
        public int AgentID { get; set; }
        BackupCentersModel _backupCenters = new BackupCentersModel();

        /// <summary>
        /// Explicit interface implementation: reachable only through IUiService, and backed by the
        /// same field SetServerList writes.
        /// </summary>
        BackupCentersModel IUiService.BackupCenters
        {
            get
            {
                return _backupCenters;
            }
            set
            {
                _backupCenters = value;
            }
        }
        public void SetUserInfo(string token, string userName)
        {
            LoginToken = token;
            LogonUserName = userName;
        }

        public void SetServerList(BackupCentersModel model)
        {
            _backupCenters = model;
        }



        /// <summary>
        /// The box is resolved through the "CyneVioMsgBox" configuration key, so that key must be
        /// in the XML file; whether it is reused depends on its Cacheable flag.
        /// </summary>
        public CyneVioMessageBoxResult ShowEx(string content, CyneVioMessageBoxButton button = CyneVioMessageBoxButton.OK, Window owner = null, string msgTitle = "", string title = "", bool ShowNextTip = false)
        {
            CyneVioMsgBox msgBox = CreateOrGetWindow("CyneVioMsgBox") as CyneVioMsgBox;
            return msgBox.ShowDialogEx(content, button, owner, msgTitle, title, ShowNextTip);
        }

        public void ShowAutoCloseBox(string msg)
        {
            // Resolved through the "AutoCloseMsgBox" key in the same way as ShowEx.
            AutoCloseMsgBox msgBox = CreateOrGetWindow("AutoCloseMsgBox") as AutoCloseMsgBox;
            msgBox.ShowBox(msg);
        }
        #endregion
    }
}
