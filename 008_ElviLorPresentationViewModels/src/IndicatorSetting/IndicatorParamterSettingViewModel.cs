/*
 * Backs the dialog that edits the parameters of one indicator type. The constructor reads the
 * title and description from IndicatorSettingManager.IndicatorMergedSettings and the rows from
 * ParameterGenerator, so LoadSetting must already have merged. For MA and AMA, rows can be added
 * up to three and removed through each row's PreParameterRemoved event. Confirm closes the window,
 * queues an edited copy, saves, has the parent status view model refresh and publishes
 * MapIndicatorParameterChangedEvent.
 */
namespace ElviLor.Presentation.ViewModels.IndicatorSetting
{
    /// <summary>
    /// Desprcription of IndicatorParamterSettingViewModel
    /// </summary>
    using ElviLor.Infrastructure.Commands;
    using ElviLor.Infrastructure.Enums;
    using ElviLor.Infrastructure.Events;
    using ElviLor.Infrastructure.Events.CustomEvents;
    using ElviLor.Infrastructure.Interfaces;
    using ElviLor.Infrastructure.Models;
    using ElviLor.Infrastructure.Utilities;
    using ElviLor.Infrastructure.ViewModels;
    using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.TopOfChartTool;
    using ElviLor.Presentation.ViewModels.Common;
    using ElviLor.Presentation.ViewModels.Functions;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;

    public class IndicatorParamterSettingViewModel : PopWinViewModel, IIndicatorSettingAware
    {
        #region Fields

        private ObservableCollection<Parameter> _parameters;

        #endregion Fields
        #region Properties

        public IndicatorType IndicatorType
        {
            get;
            set;
        }

        /// <summary>
        /// 确认按钮
        /// </summary>
        public Command ConfirmCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 加参数按钮
        /// </summary>
        public Command AddCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 默认设置
        /// </summary>
        public Command DefaultCommand
        {
            get;
            set;
        }

        public BaseChartTopStatusViewModel ParentIndicatorViewModel
        {
            get;
            set;
        }

        public ObservableCollection<Parameter> Parameters
        {
            get
            {
                return _parameters;
            }
            set
            {
                _parameters = value;
                RaisePropertyChanged(() => Parameters);
            }
        }

        #endregion Properties

        #region Constructors

        public IndicatorParamterSettingViewModel(BaseChartTopStatusViewModel vm, IndicatorType type)
        {
            ParentIndicatorViewModel = vm;
            IndicatorType = type;
            Parameters = new ObservableCollection<Parameter>();
            ConfirmCommand = new Command("Confirm", OnConfirmExcute);
            AddCommand = new Command("Add", OnAddExcute);
            DefaultCommand = new Command("Default", OnDefaultExcute);
            InitailizeParameters();
        }

        #endregion

        #region Private Methods

        private void InitailizeParameters()
        {
            // Throws NullReferenceException while the merged list is null. When no merged entry
            // has this type, Parameters stays the empty collection set by the constructor.
            var indicatorMergedSettings = IndicatorSettingManager.IndicatorMergedSettings.FirstOrDefault(x => x.IndicatorType == IndicatorType);
            if (indicatorMergedSettings != null)
            {
                Description = indicatorMergedSettings.Description;
                WinTitle = indicatorMergedSettings.Title;
                Parameters = new ObservableCollection<Parameter>(ParameterGenerator.Generate(IndicatorType));
                if (IndicatorType == IndicatorType.MA || IndicatorType == IndicatorType.AMA)
                {
                    RegisterEvents();
                }
            }
        }

        /// <summary>
        /// Only rows whose remove command is visible are subscribed.
        /// </summary>
        private void RegisterEvents()
        {
            foreach (var item in Parameters)
            {
                if (item.ParameterRemoveCommand.IsVisible)
                {
                    item.PreParameterRemoved += OnParameterPreRemoved;
                }
            }
        }

        private void OnParameterPreRemoved(object sender, EventArgs e)
        {
            Parameter param = sender as Parameter;
            if (param != null)
            {
                // Unsubscribing before removal leaves the removed row with no handler pointing
                // back to this view model.
                param.PreParameterRemoved -= OnParameterPreRemoved;
                Parameters.Remove(param);
            }
        }

        /// <summary>
        /// Must run before Parameters is replaced; otherwise rows of the old collection would still
        /// call OnParameterPreRemoved.
        /// </summary>
        private void UnRegisterEvents()
        {
            foreach (var item in Parameters)
            {
                if (item.ParameterRemoveCommand.IsVisible)
                {
                    item.PreParameterRemoved -= OnParameterPreRemoved;
                }
            }
        }

        private void OnDefaultExcute(object obj)
        {
            UnRegisterEvents();
            Parameters = new ObservableCollection<Parameter>(ParameterGenerator.GenerateDefault(IndicatorType));
            if (IndicatorType == IndicatorType.MA || IndicatorType == IndicatorType.AMA)
            {
                RegisterEvents();
            }
        }

        private void OnAddExcute(object obj)
        {
            // Adding applies only to MA and AMA and stops at three rows. A new row is named from
            // the count: with two rows it becomes P3, starts at 5 and accepts 1 to 300.
            if (IndicatorType == IndicatorType.MA || IndicatorType == IndicatorType.AMA)
            {
                if (Parameters.Count == 3)
                {
                    return;
                }

                Parameter p = new Parameter(true) { Maximum = 300, Minimum = 1, ParameterName = string.Format("P{0}", Parameters.Count + 1), ParameterValue = 5 };
                p.PreParameterRemoved += OnParameterPreRemoved;
                Parameters.Add(p);
            }
        }

        private void OnConfirmExcute(object obj)
        {
            UnRegisterEvents();
            // If no Window parent is found for the command parameter, nothing is closed and the
            // save still runs.
            Window win = Utility.FindVisualParent<Window>(obj as DependencyObject);
            if (win != null)
            {
                win.Close();
            }

            // SyncToManager must queue the copy before SaveSetting, which applies and writes the
            // queue. The returned object is the merged entry itself, which SaveSetting updates in
            // place, so the published event carries the new values.
            IndicatorSettingModel setting = SyncToManager();

            IndicatorSettingManager.SaveSetting();

            ParentIndicatorViewModel.UpdateFromSettingChanged();

            //send event
            EventAggregator.Instance.GetEvent<MapIndicatorParameterChangedEvent>().Publish(setting);
        }

        /// <summary>
        /// 同步设置到管理器和Cache
        /// </summary>
        private IndicatorSettingModel SyncToManager()
        {
            var indicatorSetting = IndicatorSettingManager.IndicatorMergedSettings.FirstOrDefault(x => x.IndicatorType == IndicatorType); //正常情况是显示数据，所以不可能为NULL
            // The copy is edited rather than the merged entry, which only UpdateMergeCache
            // changes.
            var dirty = indicatorSetting.DeepCopy();
            dirty.Parameters.Clear();
            dirty.Place.Clear();
            dirty.ColorHex.Clear();
            // Only Parameters is refilled from the dialog rows, each value stored as a string;
            // Place and ColorHex stay empty in the copy.
            foreach (var p in Parameters)
            {
                dirty.Parameters.Add(new ElviLor.Infrastructure.Models.Parameter.IndicatorParameter() { Maxmum = p.Maximum, Minimum = p.Minimum, Name = p.ParameterName, Value = p.ParameterValue.ToString() });
            }

            IndicatorSettingManager.DirtyInidcatorSettings.Add(dirty);
            return indicatorSetting;
        }

        #endregion
    }
}
