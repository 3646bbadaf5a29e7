/*
 * A crosshair cursor that can be switched on and off. Its on/off choice is kept in a static flag
 * shared by all instances, so a newly attached modifier starts in the last chosen state. Switching
 * changes ExecuteOn between MouseMove and None, draws or clears the crosshair at once, hides or
 * restores the system arrow, and mirrors the state into SimpleZoomPanModifier.IsShowCrossHair. A
 * right-button release toggles the same state, and inside a TrendView it also updates the view
 * model's IsShowCross.
 */
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Charting.Visuals.Axes;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SciChart.Core;
using System.Windows.Controls;
using ElviLor.Presentation.Controls.Primitives;
using SciChart.Core.Framework;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;
using MahApps.Metro.Controls;
using ElviLor.Presentation.Controls.Views;
using SciChart.Core.Model;
using MahApps.Metro;
using SciChart.Charting.Model.DataSeries;
using SciChart.Core.Utility.Mouse;

namespace ElviLor.Presentation.Controls.Common.SciChartCommon
{
	/// <summary>
	/// 三个图标共用一个文件
	/// </summary>
	public class SimpleCursorModifier : CursorModifier
	{
		/// <summary>
		/// Static, so every instance reads and writes the same value; OnAttached applies it to each
		/// new modifier.
		/// </summary>
		public static bool DefaultDisplay = true;

		public override void OnAttached()
		{
			base.OnAttached();

			DisplayCursor(DefaultDisplay);
		}

		public void DisplayCursor(bool display)
		{
			ExecuteOn = display ? ExecuteOn.MouseMove : ExecuteOn.None;
			DefaultDisplay = display;

			var surface = ParentSurface as FrameworkElement;
			if (display)
			{
				// A synthetic master mouse event at the current pointer position draws the
				// crosshair immediately, without waiting for the mouse to move.
				Point mousePoint = Mouse.GetPosition(surface);
				var mouseArgsData = new ModifierMouseArgs()
				{
					MousePoint = mousePoint,
					Source = this,
					IsMaster = true
				};

				HandleMouseEvent(mouseArgsData);

				// The system arrow is hidden so only the crosshair marks the pointer.
				surface.Cursor = Cursors.None;

				SimpleZoomPanModifier.IsShowCrossHair = true;
			}
			else
			{
				ClearAll();
				surface.Cursor = Cursors.Arrow;

				SimpleZoomPanModifier.IsShowCrossHair = false;
			}
		}

		/// <summary>
		/// 单击鼠标，显示十字，再次单击取消
		/// 右键取消
		/// 双击为放大缩小
		/// </summary>
		/// <param name="e"></param>
		public override void OnModifierMouseUp(ModifierMouseArgs e)
		{
			base.OnModifierMouseUp(e);

			// Only the right button is handled here; other buttons fall through after the base
			// handling.
			if (e.MouseButtons == MouseButtons.Right)
			{
				FrameworkElement surface = ParentSurface as FrameworkElement;

				TrendView trendView = this.TryFindParent<TrendView>();



				if (trendView != null)
				{
					TrendViewModel viewModel = trendView.DataContext as TrendViewModel;
					// Flips between drawing on mouse move and not drawing, then saves the result
					// as the shared default.
					ExecuteOn = ExecuteOn == ExecuteOn.MouseMove ? ExecuteOn.None : ExecuteOn.MouseMove;
					DefaultDisplay = ExecuteOn == ExecuteOn.MouseMove;

					if (ExecuteOn == ExecuteOn.MouseMove)
					{
						var mouseArgsData = new ModifierMouseArgs()
						{
							MousePoint = e.MousePoint,
							Source = this,
							IsMaster = e.IsMaster
						};
						HandleMouseEvent(mouseArgsData);

						surface.Cursor = Cursors.None;

						viewModel.IsShowCross = true;
						SimpleZoomPanModifier.IsShowCrossHair = true;
					}
					else
					{
						ClearAll();
						surface.Cursor = Cursors.Arrow;

						viewModel.IsShowCross = false;
						SimpleZoomPanModifier.IsShowCrossHair = false;
					}
				}
				else
				{
					// Outside a TrendView only this modifier's ExecuteOn and cursor change; the
					// shared default and IsShowCrossHair stay as they were.
					ExecuteOn = ExecuteOn == ExecuteOn.MouseMove ? ExecuteOn.None : ExecuteOn.MouseMove;
					if (ExecuteOn == ExecuteOn.MouseMove)
					{
						var mouseArgsData = new ModifierMouseArgs()
						{
							MousePoint = e.MousePoint,
							Source = this,
							IsMaster = e.IsMaster
						};

						HandleMouseEvent(mouseArgsData);

						surface.Cursor = Cursors.None;
					}
					else
					{
						ClearAll();
						surface.Cursor = Cursors.Arrow;
					}
				}


			}
		}

		/// <summary>
		/// Returns null when there are no renderable series; otherwise it returns the first series'
		/// hit X value as a DateTime.
		/// </summary>
		public DateTime? GetCurrentHitTestXDateTime(Point point)
		{
			Point pt = this.GetPointRelativeTo(point, this.ModifierSurface);

			HitTestInfo[] hitTestData = ParentSurface.RenderableSeries.Select(x => x.VerticalSliceHitTest(pt)).ToArray();
			if (hitTestData.Length<1)
			{
				return null;
			}
			return Convert.ToDateTime(hitTestData[0].XValue);
		}
	}
}
