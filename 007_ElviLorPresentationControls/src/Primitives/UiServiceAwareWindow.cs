/*
 * Attaches a Closed handler when the window is constructed. The protected Recover flag detaches
 * that handler when set to true and attaches it again when set to false. Each step fetches
 * IUiService from ServiceManager and keeps it in a local variable.
 */
using System;
using System.Windows;
using ElviLor.Core;
using ElviLor.Infrastructure.Interfaces.Services;

namespace ElviLor.Presentation.Controls.Primitives
{
    public class UiServiceAwareWindow : Window
    {
        private bool _recover;
        /// <summary>
        /// Only a real change of value does anything, so repeated sets never add the handler twice.
        /// </summary>
        protected bool Recover
        {
            get { return _recover; }
            set
            {
                if (_recover != value)
                {
                    _recover = value;

                    IUiService service;

                    if (_recover)
                    {
                        service = ServiceManager.Instance.GetService<IUiService>();

                        Closed -= OnClosed;
                    }
                    else
                    {
                        service = ServiceManager.Instance.GetService<IUiService>();

                        Closed += OnClosed;
                    }
                }
            }
        }

        public UiServiceAwareWindow()
        {
            Closed += OnClosed;
            _recover = false;
            IUiService service = ServiceManager.Instance.GetService<IUiService>();
        }

        /// <summary>
        /// The handler removes itself, so it runs at most once for each time it is attached.
        /// </summary>
        private void OnClosed(object sender, EventArgs eventArgs)
        {
            Closed -= OnClosed;
            IUiService service = ServiceManager.Instance.GetService<IUiService>();
        }
    }
}
