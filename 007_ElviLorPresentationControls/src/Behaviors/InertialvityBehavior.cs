using System.Windows;
using System.Windows.Controls;
using ElviLor.Infrastructure.Utilities;
using SciChart.Charting.Visuals.Annotations;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;
using ElviLor.Presentation.ViewModels.CenterContentViews;
using ElviLor.Presentation.Controls.Views;

namespace ElviLor.Presentation.Controls.Behaviors
{
}
