/*
 * Builds a strip of radio buttons from a dictionary injected through UserSelectionPages, whose
 * keys are commands. The first non-null dictionary assigned is cached and turned into one
 * CustomRadioButton per CommandBase key. Each button is labelled with the command's Description
 * and has the command as its DataContext. Once a dictionary is cached, later assignments are
 * ignored, so the buttons are built once per control.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.Controls.Primitives;

namespace ElviLor.Presentation.Controls.UserControls
{
    /// <summary>
    /// 由外面注入指令:action 属性
    /// </summary>
    public partial class UserSelectionTabsStack
    {
        public static readonly DependencyProperty UserSelectionPagesProperty =
            DependencyProperty.Register("UserSelectionPages", typeof(IDictionary<ICommand, IActiveAware>), typeof(UserSelectionTabsStack),
                        new PropertyMetadata(null, OnUserSelectionPagesChanged));

        public IDictionary<ICommand, IActiveAware> UserSelectionPages
        {
            get { return (IDictionary<ICommand, IActiveAware>)GetValue(UserSelectionPagesProperty); }
            set { SetValue(UserSelectionPagesProperty, value); }
        }

        private static void OnUserSelectionPagesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tabs = e.NewValue as IDictionary<ICommand, IActiveAware>;
            if (d is UserSelectionTabsStack)
            {
                var userTab = d as UserSelectionTabsStack;
                if (tabs != null)
                {
                    // Only the first non-null value is used. A later dictionary, even with
                    // different keys, neither rebuilds nor adds buttons, and setting null does not
                    // remove them.
                    if (userTab._vmCached == null)
                    {
                        userTab._vmCached = tabs;
                        userTab.GenerateTabs();
                    }
                }
            }
        }

        private IDictionary<ICommand, IActiveAware> _vmCached = null;

        private void GenerateTabs()
        {
            if (this._vmCached != null)
            {
                // Buttons follow the dictionary's key order. Keys that are not CommandBase are
                // skipped and get no button.
                foreach (var cm in _vmCached.Keys)
                {
                    var command = cm as ElviLor.Infrastructure.Commands.CommandBase;
                    if (command != null)
                    {
                        CustomRadioButton customRadioButton = new CustomRadioButton();
                        customRadioButton.Content = command.Description;
                        customRadioButton.DataContext = cm;
                        // Only the first button added to the empty container gets a right margin
                        // of 1.
                        if (UseSelectionTabContainer.Children.Count == 0)
                        {
                            customRadioButton.Margin = new Thickness(0, 0, 1, 0);
                        }
                        UseSelectionTabContainer.Children.Add(customRadioButton);
                    }
                }
            }
        }


        public UserSelectionTabsStack()
        {
            InitializeComponent();
        }

    }


}
