/*
 * Attached properties that flash an up or down storyboard on an element whenever a bound price or
 * rate changes direction. Setting SourceValueChangedStoryboard makes a shared StoryBoardHelperBase
 * listen to the element's Binding.TargetUpdated events. Each update reads the current value from
 * the DataContext, swaps it into an old-value field on the model, and compares the two to pick a
 * storyboard. Storyboards come from application resources under a theme-prefixed key. They are
 * reloaded on each skin change and loaded lazily on first use. The helper classes differ only in
 * model type, value selector, old-value field and which storyboard pair they use.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.Presentation.Controls.Common.StoryBoard
{
    /// <summary>
    /// Uses the linear storyboard pair for an INavigationContract's LastPrice, with the previous
    /// value kept in OldLastPrice.
    /// </summary>
    public class NavigationNowPriceHelper
    {
        /// <summary>
        /// Shared instance, so every element using this helper plays the same storyboard objects.
        /// </summary>
        private static StoryBoardHelperBase helper = StoryBoardHelperBase.LinearHelperBase;

        #region Dependency Porperty
        /// <summary>
        /// The Storyboard value itself is never played. What matters is setting the property (old
        /// value null) or clearing it (new value null), which adds or removes the TargetUpdated
        /// handler.
        /// </summary>
        public static readonly DependencyProperty SourceValueChangedStoryboardProperty =
            DependencyProperty.RegisterAttached("SourceValueChangedStoryboard",
            typeof(Storyboard), typeof(NavigationNowPriceHelper),
            new PropertyMetadata(new PropertyChangedCallback(SourceValueChangedStoryboardChanged)));

        public static Storyboard GetSourceValueChangedStoryboard(DependencyObject obj)
        {
            return (Storyboard)obj.GetValue(SourceValueChangedStoryboardProperty);
        }

        public static void SetSourceValueChangedStoryboard(DependencyObject obj, Storyboard value)
        {
            obj.SetValue(SourceValueChangedStoryboardProperty, value);
        }

        #endregion

        private static void SourceValueChangedStoryboardChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            helper.SourceValueChanged<INavigationContract>(d, e, x => x.LastPrice, NavigationOldValue);
        }

        /// <summary>
        /// Stores the new value and returns the previous one. If OldLastPrice was 0, the first
        /// update returns 0 and no flash plays, but later changes animate.
        /// </summary>
        private static double NavigationOldValue(INavigationContract contract, double value)
        {
            var temp = contract.OldLastPrice;
            contract.OldLastPrice = value;
            return temp;
        }
    }

    /// <summary>
    /// Compares LastPrice with OldAskPx1 using the normal storyboard pair.
    /// </summary>
    public class StoryBoardSellPriceHelper
    {
        private static StoryBoardHelperBase helper = StoryBoardHelperBase.NormalHelperBase;

        #region Dependency Porperty
        public static readonly DependencyProperty SourceValueChangedStoryboardProperty =
            DependencyProperty.RegisterAttached("SourceValueChangedStoryboard",
            typeof(Storyboard), typeof(StoryBoardSellPriceHelper),
            new PropertyMetadata(new PropertyChangedCallback(SourceValueChangedStoryboardChanged)));

        public static Storyboard GetSourceValueChangedStoryboard(DependencyObject obj)
        {
            return (Storyboard)obj.GetValue(SourceValueChangedStoryboardProperty);
        }

        public static void SetSourceValueChangedStoryboard(DependencyObject obj, Storyboard value)
        {
            obj.SetValue(SourceValueChangedStoryboardProperty, value);
        }

        #endregion

        private static void SourceValueChangedStoryboardChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            helper.SourceValueChanged<ContractInfoModel>(d, e, x => x.LastPrice, ContractOldValue);
        }

        private static double ContractOldValue(ContractInfoModel contract, double value)
        {
            // Returns the prior OldAskPx1 and replaces it with the incoming value, so each update
            // compares against the previous one.
            var temp = contract.OldAskPx1;
            contract.OldAskPx1 = value;
            return temp;
        }
    }

    /// <summary>
    /// One pair of up/down storyboards shared by the attached-property helpers, identified by
    /// resource key suffixes.
    /// </summary>
    public class StoryBoardHelperBase
    {
        /// <summary>
        /// Suffixes only. The full key is ClientConfig.GetThemeHeader of the skin, then "-", then
        /// the suffix.
        /// </summary>
        public readonly string UpResources;
        public readonly string DownResources;

        public StoryBoardHelperBase(string up, string down)
        {
            UpResources = up;
            DownResources = down;

            // Subscribing here makes the storyboard pair reload whenever the skin changes.
            EventAggregator.Instance.GetEvent<Infrastructure.Events.CustomEvents.SetSkinChangeEvent>().Subscribe(OnSkinChanged);
        }
        private void OnSkinChanged(int obj)
        {
            string skinName = ClientConfig.GetThemeHeader(obj) + "-";

            // TryFindResource returns null for a missing key, which leaves that storyboard null
            // until the next reload attempt.
            UpStroryborad = (Storyboard)Application.Current.TryFindResource(skinName + UpResources);
            DownStroryborad = (Storyboard)Application.Current.TryFindResource(skinName + DownResources);
        }
        /// <summary>
        /// Normal DependencyProperty Type Storyborad
        /// </summary>
        public static readonly StoryBoardHelperBase NormalHelperBase = new StoryBoardHelperBase("UpStroryborad", "DownStroryboard");

        /// <summary>
        /// Linear DependencyProperty Type Storyborad
        /// </summary>
        public static readonly StoryBoardHelperBase LinearHelperBase = new StoryBoardHelperBase("UpLinearStroryborad", "DownLinearStroryboard");

        public Storyboard UpStroryborad { get; private set; }
        public Storyboard DownStroryborad { get; private set; }

        /// <summary>
        /// Adds the TargetUpdated handler when the property is first set and calls RemoveHandler
        /// with a matching lambda when it is cleared. The lambda captures func and oldFunc, so each
        /// element uses the selector and old-value swap of the helper that attached it.
        /// TargetUpdated is only raised for bindings with NotifyOnTargetUpdated enabled.
        /// </summary>
        public void SourceValueChanged<T>(DependencyObject d,
            DependencyPropertyChangedEventArgs e, Func<T, string> func, Func<T, double, double> oldFunc)
            where T : class
        {
            var element = d as FrameworkElement;
            if (element != null && func != null && oldFunc != null)
            {
                if (e.OldValue == null)
                {
                    element.AddHandler(Binding.TargetUpdatedEvent, (EventHandler<DataTransferEventArgs>)((o, de) => TargetUpdatedHandler(o, de, func, oldFunc)));
                }
                if (e.NewValue == null)
                {
                    element.RemoveHandler(Binding.TargetUpdatedEvent, (EventHandler<DataTransferEventArgs>)((o, de) => TargetUpdatedHandler(o, de, func, oldFunc)));
                }
            }
        }
        /// <summary>
        /// Example: the new value 10.5 meets a stored 10.2. oldFunc stores 10.5 and returns 10.2,
        /// so the up storyboard plays. A stored 0 or an equal value plays nothing, though the new
        /// value is still stored.
        /// </summary>
        private void TargetUpdatedHandler<T>(object o, DataTransferEventArgs e, Func<T, string> func, Func<T, double, double> oldFunc) where T : class
        {
            var border = o as FrameworkElement;
            if (border == null) return;
            // For StoryBoardUpDownRateHelper two typed handlers are attached, and the one whose
            // type doesn't match the DataContext returns here.
            var dataContext = border.DataContext as T;
            if (dataContext == null) return;
            if (border.IsLoaded)
            {
                var newValue = Utility.GetDoubleTrim(func(dataContext));
                var oldValue = oldFunc(dataContext, newValue);
                if (oldValue == 0)
                    return;
                if (oldValue == newValue) return;
                if (UpStroryborad == null || DownStroryborad == null)
                    OnSkinChanged(ClientConfig.CurrThemeSkin);
                Storyboard storyboard = null;
                if (newValue > oldValue)
                {
                    storyboard = UpStroryborad;
                }
                else if (newValue < oldValue)
                {
                    storyboard = DownStroryborad;
                }
                if (storyboard != null)
                    storyboard.Begin(border, HandoffBehavior.SnapshotAndReplace, true);
            }
            else
            {
                // Updates arriving while the element isn't loaded clear any storyboard applied to
                // it instead of animating.
                if (UpStroryborad != null) UpStroryborad.Remove(border);
                if (DownStroryborad != null) DownStroryborad.Remove(border);
            }
        }
    }

    /// <summary>
    /// Same as the sell helper but tracks OldBidPx1.
    /// </summary>
    public class StoryBoardBuyPriceHelper
    {
        private static StoryBoardHelperBase helper = StoryBoardHelperBase.NormalHelperBase;
        #region Dependency Porperty
        public static readonly DependencyProperty SourceValueChangedStoryboardProperty =
            DependencyProperty.RegisterAttached("SourceValueChangedStoryboard",
            typeof(Storyboard), typeof(StoryBoardBuyPriceHelper),
            new PropertyMetadata(new PropertyChangedCallback(SourceValueChangedStoryboardChanged)));

        public static Storyboard GetSourceValueChangedStoryboard(DependencyObject obj)
        {
            return (Storyboard)obj.GetValue(SourceValueChangedStoryboardProperty);
        }

        public static void SetSourceValueChangedStoryboard(DependencyObject obj, Storyboard value)
        {
            obj.SetValue(SourceValueChangedStoryboardProperty, value);
        }

        #endregion

        private static void SourceValueChangedStoryboardChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            helper.SourceValueChanged<ContractInfoModel>(d, e, x => x.LastPrice, ContractOldValue);
        }

        private static double ContractOldValue(ContractInfoModel contract, double value)
        {
            // Returns the prior OldBidPx1 and replaces it with the incoming value.
            var temp = contract.OldBidPx1;
            contract.OldBidPx1 = value;
            return temp;
        }
    }

    /// <summary>
    /// Flashes on UpDownRate for either ContractInfoModel or AStockEntity data contexts, using the
    /// normal pair.
    /// </summary>
    public class StoryBoardUpDownRateHelper
    {
        private static StoryBoardHelperBase helper = StoryBoardHelperBase.NormalHelperBase;
        #region Dependency Porperty
        public static readonly DependencyProperty SourceValueChangedStoryboardProperty =
            DependencyProperty.RegisterAttached("SourceValueChangedStoryboard",
            typeof(Storyboard), typeof(StoryBoardUpDownRateHelper),
            new PropertyMetadata(new PropertyChangedCallback(SourceValueChangedStoryboardChanged)));

        public static Storyboard GetSourceValueChangedStoryboard(DependencyObject obj)
        {
            return (Storyboard)obj.GetValue(SourceValueChangedStoryboardProperty);
        }

        public static void SetSourceValueChangedStoryboard(DependencyObject obj, Storyboard value)
        {
            obj.SetValue(SourceValueChangedStoryboardProperty, value);
        }

        #endregion

        private static void SourceValueChangedStoryboardChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            helper.SourceValueChanged<ContractInfoModel>(d, e, x => x.UpDownRate, ContractOldValue);
            // A second handler for AStockEntity. Each element gets both, and only the one matching
            // its DataContext type acts.
            helper.SourceValueChanged<Infrastructure.Models.WebResposeModels.AStock.AStockEntity>(d, e, x => x.UpDownRate, AStockOldValue);
        }

        private static double ContractOldValue(ContractInfoModel contract, double value)
        {
            var temp = contract.OldUpDownRate;
            contract.OldUpDownRate = value;
            return temp;
        }

        /// <summary>
        /// Same swap as ContractOldValue, applied to the AStockEntity's OldUpDownRate field.
        /// </summary>
        private static double AStockOldValue(Infrastructure.Models.WebResposeModels.AStock.AStockEntity contract, double value)
        {
            var temp = contract.OldUpDownRate;
            contract.OldUpDownRate = value;
            return temp;
        }
    }
}
