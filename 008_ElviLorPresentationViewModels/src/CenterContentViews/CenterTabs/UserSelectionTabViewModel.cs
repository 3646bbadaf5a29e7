/*
 * Drives the user-selection tab. On construction it creates its two child view models and asks the
 * server, through the task manager, for the user's selection groups. When the groups arrive, they
 * are published for binding, cached in DataCache and turned into a map from radio-button commands
 * to pages. Activating the tab announces the user-selection view through the event aggregator and
 * checks the first page command if none is checked. Deactivating it unchecks the parent's tab
 * command and every page command, while the A-share flag subscribes or unsubscribes quotes on the
 * A-share child as it is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ElviLor.Core;
using ElviLor.Core.Interfaces;
using ElviLor.DataManager;
using ElviLor.DataManager.DataCache;
using ElviLor.Infrastructure;
using ElviLor.Infrastructure.Collections;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Events.CustomEventAgrs;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.WebResposeModels.UserSelection;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.CenterTabs
{
    public class UserSelectionTabViewModel : ActivableViewModel
    {
        private ObservableCollection<UserSelectionGroup> _userSelectionGroups;
        private bool _isFutureUserSelectionSelected = true;
        /// <summary>
        /// Stays null until OnGetGroups builds it, so the activation handlers check for null before
        /// using it.
        /// </summary>
        private ObservableDictionary<ICommand, IActiveAware> _userSelectionPagesMap;
        private bool _isCyneVioGeneral;
        private bool _isAStockUserSelectionSelected;

        public ActivableViewModel Parent { get; private set; }
        public ObservableCollection<UserSelectionGroup> UserSelectionGroups
        {
            get { return _userSelectionGroups; }
            set
            {
                _userSelectionGroups = value;
                RaisePropertyChanged(() => UserSelectionGroups);
            }
        }

        public ObservableDictionary<ICommand, IActiveAware> UserSelectionPagesMap
        {
            get { return _userSelectionPagesMap; }
            set
            {
                _userSelectionPagesMap = value;
                RaisePropertyChanged(() => UserSelectionPagesMap);
            }
        }

        public bool IsCyneVioGeneral
        {
            get { return _isCyneVioGeneral;}
            set
            {
                _isCyneVioGeneral = value;
                RaisePropertyChanged(() => IsCyneVioGeneral);
            }
        }
        public bool IsFutureUserSelectionSelected
        {
            get { return _isFutureUserSelectionSelected; }
            set
            {
                _isFutureUserSelectionSelected = value;
                RaisePropertyChanged(() => IsFutureUserSelectionSelected);
            }
        }
        public bool IsAStockUserSelectionSelected
        {
            get { return _isAStockUserSelectionSelected; }
            set
            {
                _isAStockUserSelectionSelected = value;
                // Subscription follows every assignment, not only changes, so setting true twice
                // calls SubAstockQuote twice; it runs before listeners hear the property change.
                if (value)
                {
                    AStockUserSelectionViewModel.SubAstockQuote();
                }
                else
                {
                    AStockUserSelectionViewModel.UnSubAStockQuote();
                }
                RaisePropertyChanged(() => IsAStockUserSelectionSelected);
            }
        }

        public UserSelectionViewModel UserSelectionViewModel { get; set; }

        public AStockUserSelectionViewModel AStockUserSelectionViewModel { get; set; }

        public UserSelectionTabViewModel(ActivableViewModel parent)
        {
            Parent = parent;
            // The child view models must exist before GetGroups runs, because
            // InitializeUserSelectionPage maps every command to this UserSelectionViewModel
            // instance.
            UserSelectionViewModel = new UserSelectionViewModel(this);
            AStockUserSelectionViewModel = new AStockUserSelectionViewModel();
            GetGroups();
        }

        private void GetGroups()
        {
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            var taskManager = ServiceManager.Instance.GetService<ITaskManager>();
            // The request runs as a task named GetGroups with OnGetGroups as its callback; the
            // login token is read only when the task body runs, not when it is queued.
            taskManager.StartNewTaskProxy("GetGroups", () => CommunicationFactory.GetUserSelectionGroup(uiService.LoginToken, OnGetGroups), null);
        }

        private void InitializeUserSelectionPage(IEnumerable<UserSelectionGroup> groups)
        {
            // A fresh map is filled and then assigned whole, so bindings see one property change
            // rather than one per group.
            var userSelectionGroupCommandPagesMap = new ObservableDictionary<ICommand, IActiveAware>();
            foreach (var group in groups)
            {
                // The group name is passed twice to the command. Every command gets
                // OnUserSelectionCommandExcute as its handler and is mapped to the one shared
                // UserSelectionViewModel.
                var command = new RadioButtonCommand(group.GroupName,
                    null,
                    this.OnUserSelectionCommandExcute,
                    null,
                    group.GroupName);
                UserSelectionViewModel.Name = group.GroupName;
                userSelectionGroupCommandPagesMap.Add(command, UserSelectionViewModel);
            }
            UserSelectionPagesMap = userSelectionGroupCommandPagesMap;
        }

        private void OnUserSelectionCommandExcute(object command, object obj)
        {
            this.UpdateAcitved(command as RadioButtonCommand);
        }

        private void UpdateAcitved(RadioButtonCommand currentRadioButtonCommand)
        {
            // Unchecked or unknown commands are ignored, so unchecking a radio button never
            // deactivates pages; for a checked one, each page becomes active exactly when it
            // equals the page mapped to that command.
            if (currentRadioButtonCommand != null && currentRadioButtonCommand.IsChecked)
            {
                if (UserSelectionPagesMap.ContainsKey(currentRadioButtonCommand))
                {
                    var currentVM = UserSelectionPagesMap[currentRadioButtonCommand];
                    foreach (var vm in UserSelectionPagesMap.Values)
                    {
                        vm.IsActive = Equals(vm, currentVM);
                    }
                }
            }
        }

        private void OnGetGroups(UserSelectionGroupList list)
        {
            // A null reply is dropped, leaving the groups, cache and map as they were.
            if (list != null)
            {
                Logger.WriteLineInfo("UserSelection Get Groups {0}", list.UserSelectionGroups.Count);
                // The groups are copied into a new collection that replaces the property, so the
                // view rebinds once.
                UserSelectionGroups = new ObservableCollection<UserSelectionGroup>(list.UserSelectionGroups);
                DataCache.UserSelectionGroupList = list;
                InitializeUserSelectionPage(list.UserSelectionGroups);
            }
        }

        protected override void OnIsActiveChanged()
        {
            base.OnIsActiveChanged();
            // Activation announces UserSelection as the current view before a default page is
            // picked.
            if (IsActive)
            {
                EventAggregator.Instance.GetEvent<CurrentViewActiveChangedEvent>().Publish(new CurrentActiveViewChangedArgs()
                {ViewType = ActiveViewType.UserSelection});
                SetDefaultTabSelected();
            }
            else
            {
                // Only a QuotationsViewModel parent has its tab command unchecked; any other
                // parent is left alone.
                var parentQuotationsViewModel = Parent as QuotationsViewModel;
                if (parentQuotationsViewModel != null)
                {
                    if (parentQuotationsViewModel.UserSelectionTabCommand.IsChecked)
                    {
                        parentQuotationsViewModel.UserSelectionTabCommand.IsChecked = false;
                    }
                }
                // Unchecking every page command on deactivation lets SetDefaultTabSelected pick
                // the first page again on the next activation.
                if (UserSelectionPagesMap != null)
                {
                    foreach (var command in UserSelectionPagesMap.Keys)
                    {
                        var radioButtonCommand = command as IIsCheckedAware;
                        if (radioButtonCommand != null)
                        {
                            radioButtonCommand.IsChecked = false;
                        }
                    }
                }
            }
        }

        private void SetDefaultTabSelected()
        {
            // Acts only once the map exists and no page command is checked. For example, after a
            // deactivation has cleared all checks, the first command is chosen.
            if (UserSelectionPagesMap != null && !UserSelectionPagesMap.Keys.Any(x => (x as IIsCheckedAware).IsChecked))
            {
                var command = UserSelectionPagesMap.Keys.FirstOrDefault() as RadioButtonCommand;
                if (command != null)
                {
                    // IsChecked is set before Execute because UpdateAcitved, reached through the
                    // handler this command was built with, ignores unchecked commands.
                    command.IsChecked = true;
                    command.Execute(null);
                }
            }
        }
    }
}
