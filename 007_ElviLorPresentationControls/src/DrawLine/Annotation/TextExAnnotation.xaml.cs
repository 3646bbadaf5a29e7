/*
 * Text annotation that shows a one-pixel border while selected and turns the hotkey service off
 * while selected and back on when deselected. A DependencyPropertyDescriptor value-changed handler
 * on IsSelected is attached in the constructor, attached again on Loaded and detached on Unloaded.
 */
using System;
using System.ComponentModel;
using System.Windows;
using ElviLor.Core;
using ElviLor.Infrastructure.Interfaces.Services;
using SciChart.Charting.Visuals.Annotations;

namespace ElviLor.Presentation.Controls.DrawLine.Annotation
{
    [DrawLine(18, "文本", "\uE69E")]
    public partial class TextExAnnotation : TextAnnotation
    {
        public TextExAnnotation()
        {
            InitializeComponent();

            var dpd = DependencyPropertyDescriptor.FromProperty(IsSelectedProperty, typeof(TextAnnotation));
            EventHandler handler = delegate(object sender, EventArgs e)
            {
                if (IsSelected)
                {
                    BorderThickness = new Thickness(1);
                }
                else
                {
                    BorderThickness = new Thickness();
                }

                // If no hotkey service is registered, only the border changes.
                var hotkeyService = ServiceManager.Instance.GetService<IHotKeyService>();
                if (hotkeyService == null)
                {
                    return;
                }

                hotkeyService.Enable = !IsSelected;
            };
            dpd?.AddValueChanged(this, handler);
            if (dpd != null)
            {
                Loaded += (s, args) =>
                {
                    // Removing before adding keeps repeated Loaded events from subscribing the
                    // handler twice.
                    dpd.RemoveValueChanged(this, handler);
                    dpd.AddValueChanged(this, handler);
                };
                // Detaching matters because AddValueChanged keeps a strong reference to the
                // control, which would otherwise stay alive after unloading.
                Unloaded += (s, args) => dpd.RemoveValueChanged(this, handler);
            }
        }
    }
}
