/*
 * A SciChart annotation-creation modifier that draws the line type chosen in the drawing tool view
 * model, including a free mode that chains several connected segments. Mouse down starts a
 * segment, mouse move stretches the newest one, and Return, Escape, double-click, mouse-up or the
 * pointer leaving the surface finish the drawing. Segments of one chain share a Tag string, and
 * _linkedLines holds the chain in progress until RaiseAnnotationCreated clears it. Annotations are
 * loaded on a background task when the data context changes and saved after creation, with segment
 * relations rebuilt for each Tag group.
 */
using ElviLor.Core;
using ElviLor.Core.Interfaces;
using ElviLor.Infrastructure;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Presentation.Controls.DrawLine;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel;
using SciChart.Charting;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Utility;
using SciChart.Core.Framework;
using SciChart.Core.Utility.Mouse;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace ElviLor.Presentation.Controls.Common.SciChartCommon
{
    /// <summary>
    /// 自定义annotation创建modifier
    /// </summary>
    public class CustomAnnotationCreateModifier : AnnotationCreationModifier
    {
        /// <summary>
        /// Anchor of the free segment being drawn, relative to ModifierSurface; set when a segment
        /// is started and reused on every mouse move to stretch that segment.
        /// </summary>
        private Point _draggingStartPoint;
        /// <summary>
        /// Segments of the free chain in progress, in drawing order; the first holds a fresh Tag
        /// and later ones copy it, and the list is emptied whenever creation is raised.
        /// </summary>
        private List<AnnotationBase> _linkedLines = new List<AnnotationBase>();
        public CustomAnnotationCreateModifier()
        {
            // Creation events from this modifier select the newest annotation, reset the tool
            // selection and trigger a save.
            this.AnnotationCreated += CustomAnnotationCreateModifier_AnnotationCreated;
        }

        public override void OnParentSurfaceRendered(SciChartRenderedMessage e)
        {
            base.OnParentSurfaceRendered(e);
            try
            {
                //封装line类型绑定
                Binding binding = new Binding
                {
                    Source = DrawLineToolViewModel.Instance,
                    Path = new PropertyPath("SelectedLineInfo.AnnotationType"),
                    Mode = BindingMode.OneWay
                };
                // Reapplied on every render; the mouse handlers return early while AnnotationType
                // is null, so no drawing starts until the tool has a line selected.
                this.SetBinding(AnnotationTypeProperty, binding);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        protected override void OnParentSurfaceMouseLeave()
        {
            base.OnParentSurfaceMouseLeave();
            try
            {
                if (Annotation != null)
                {
                    Annotation.IsSelected = true; //放置注解在被创建后，指针离开时，导致创建的Annotation被取消选择
                    RaiseAnnotationCreated();
                }
                // Saves even when nothing was being created, so edits made on the surface are
                // stored once the pointer leaves.
                SaveAnnotationAsync();
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        /// <summary>
        /// 注解数据加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnDataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            base.OnDataContextChanged(sender, e);
            try
            {
                // Loads stored annotations for the new pane view model, which must be a
                // BaseChartPaneViewModel.
                InitAnnotationAsync();
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }


        /// <summary>
        /// annotation创建事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CustomAnnotationCreateModifier_AnnotationCreated(object sender, EventArgs e)
        {
            try
            {
                // Queued on the dispatcher to run after the current event; if no annotation is in
                // progress, the last one on the surface gets selected.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (Annotation == null
                    && ParentSurface != null
                    && ParentSurface.Annotations != null
                    && ParentSurface.Annotations.Count > 0)
                    {
                        var annotation = ParentSurface.Annotations.LastOrDefault();
                        if (annotation != null)
                        {
                            annotation.IsSelected = true;
                        }
                    }
                }));

                // Clearing the selection also flows through the binding to AnnotationType, so the
                // next press draws nothing until a tool is picked again.
                DrawLineToolViewModel.Instance.SelectedLineInfo = null;
                SaveAnnotationAsync();
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }


        /// <summary>
        /// 键盘按键(按键分隔创建注解)
        /// </summary>
        /// <param name="e"></param>
        public override void OnModifierKeyDown(ModifierKeyArgs e)
        {
            // Only the master modifier reacts, so linked surfaces do not act on one key press
            // twice.
            if (!e.IsMaster)
                return;

            if (e.Key == Key.Delete)//删除注解
            {
                // Copied to a list first because annotations are removed from the same collection
                // inside the loop.
                var annotations = ParentSurface.Annotations.Where(a => a.IsSelected).ToList();
                foreach (AnnotationBase annotation in annotations)
                {
                    List<AnnotationBase> list =new List<AnnotationBase>(){annotation};
                    // A segment with a Tag belongs to a chain, so Delete on one segment removes
                    // every annotation with the same Tag, closing segment included.
                    if (annotation.Tag != null && !string.IsNullOrWhiteSpace(annotation.Tag.ToString()))
                    {
                        list = ParentSurface.Annotations.Select(w => w as AnnotationBase).Where(w => w != null && w.Tag != null && w.Tag.ToString() == annotation.Tag.ToString()).ToList();
                    }

                    foreach (var item in list)
                    {
                        AnnotationBase currentAnnotation = item;
                        ParentSurface.Annotations.Remove(currentAnnotation);
                    }
                }
            }
            else if (e.Key == Key.Escape)//结束free绘制（只添加指点之前的点）
            {
                // Escape ends the drawing; with no free chain, an unfinished single annotation is
                // removed.
                var last = _linkedLines.LastOrDefault();
                if (last == null) //未绘制的直线
                {
                    if (Annotation != null)
                    {
                        ParentSurface.Annotations.Remove(Annotation);
                    }
                    RaiseAnnotationCreated();
                }
                else
                {
                    var selectLine = DrawLineToolViewModel.Instance.AllLineInfo.FirstOrDefault(w => w.AnnotationType == last.GetType());
                    // Types without free mode simply finish.
                    if (selectLine == null || selectLine.MaxFreeDraw <= 0)
                    {
                        RaiseAnnotationCreated();
                    }
                    else if (selectLine.MaxFreeDraw == int.MaxValue)
                    {
                        // With unlimited segments the newest segment is the one still following
                        // the pointer, so it is dropped and the rest kept.
                        ParentSurface.Annotations.Remove(last);
                        RaiseAnnotationCreated();
                    }
                    else
                    {
                        // A chain shorter than the limit is discarded whole; for example
                        // MaxFreeDraw 3 without closing gives limit 3, so Escape after 2 segments
                        // removes both, and the closing bonus raises the limit by one.
                        var maxNewLineCountInThisMode = selectLine.MaxFreeDraw;
                        if (selectLine.IsAttachBeginEnd)
                        {
                            maxNewLineCountInThisMode++;
                        }
                        if (_linkedLines.Count < maxNewLineCountInThisMode)
                        {
                            foreach (AnnotationBase item in _linkedLines)
                            {
                                AnnotationBase currentAnnotation = item;
                                ParentSurface.Annotations.Remove(currentAnnotation);
                            }
                        }
                        RaiseAnnotationCreated();
                    }
                }
            }
            else if (e.Key == Key.Return)//继续绘制free多直线
            {
                // Return continues the chain from the pointer instead of clicking.
                var last = _linkedLines.LastOrDefault();
                if (last == null)
                {
                    RaiseAnnotationCreated();
                }
                else
                {
                    var selectLine = DrawLineToolViewModel.Instance.AllLineInfo.FirstOrDefault(w => w.AnnotationType == last.GetType());
                    // Non-free and unlimited types have no next segment to add here, so Return
                    // finishes them.
                    if (selectLine == null || selectLine.MaxFreeDraw <= 0 || selectLine.MaxFreeDraw == int.MaxValue)
                    {
                        RaiseAnnotationCreated();
                    }
                    else
                    {
                        var maxNewLineCountInThisMode = selectLine.MaxFreeDraw;
                        if (selectLine.IsAttachBeginEnd)
                        {
                            maxNewLineCountInThisMode++;
                        }
                        if (_linkedLines.Count < maxNewLineCountInThisMode)
                        {
                            // The new segment starts at the current mouse point, taken relative to
                            // the surface as in the mouse events, so the chain continues from where the pointer is.
                            Point draggingEndPoint = Mouse.GetPosition((IInputElement)ParentSurface);

                            // Adds a segment while below the limit, otherwise finishes.
                            CreateFreeLine(selectLine, draggingEndPoint);
                        }
                        else
                            RaiseAnnotationCreated();
                    }
                }
            }
        }

        /// <summary>
        /// Mouse双击(结束绘制）
        /// </summary>
        /// <param name="e"></param>
        public override void OnModifierDoubleClick(ModifierMouseArgs e)
        {
            base.OnModifierDoubleClick(e);

            if (!e.IsMaster)
                return;

            // Double-click finishes whatever is being drawn, including an unfinished free chain.
            RaiseAnnotationCreated();
        }

        public override void OnModifierMouseDown(ModifierMouseArgs e)
        {
            base.OnModifierMouseDown(e);

            // Ignored unless a type is selected, the button matches ExecuteOn and this is the
            // master modifier.
            if (AnnotationType == null || !MatchesExecuteOn(e.MouseButtons, ExecuteOn) || !e.IsMaster)
                return;

            var selectLine = DrawLineToolViewModel.Instance.SelectedLineInfo;
            if (selectLine == null || selectLine.MaxFreeDraw <= 0)
            {
                // For ordinary types the press is handed to the base class's mouse-up handling;
                // types marked DirectEnd finish on this single click.
                base.OnModifierMouseUp(e);
                if (selectLine != null && selectLine.DirectEnd)
                {
                    RaiseAnnotationCreated();
                }
            }
            else
            {
                // In free mode each click starts the next segment of the chain.
                CreateFreeLine(selectLine, e.MousePoint);
            }
        }

        public override void OnModifierMouseUp(ModifierMouseArgs e)
        {
            if (AnnotationType == null || !MatchesExecuteOn(e.MouseButtons, ExecuteOn) || !e.IsMaster)
            {
                return;
            }
            if (base.Annotation == null)
            {
                return;
            }
            // Creation is raised only when the annotation has some extent; a click without a drag
            // leaves X1 equal to X2 and Y1 equal to Y2, so drawing continues.
            bool flag = base.Annotation.X1.CompareTo(base.Annotation.X2) != 0;
            if (flag || base.Annotation.Y1.CompareTo(base.Annotation.Y2) != 0)
            {
                RaiseAnnotationCreated();
            }
        }

        private void CreateFreeLine(LineInfo selectLine, System.Windows.Point mousePoint)
        {
            // Once the chain has MaxFreeDraw segments no further segment is drawn; a closing one
            // may be added and then creation ends.
            if (_linkedLines.Count >= selectLine.MaxFreeDraw)
            {
                //首尾是否闭合
                if (selectLine.IsAttachBeginEnd && _linkedLines.Count >= 2)
                {
                    AnnotationBase newLine = SetLineColor(base.CreateAnnotation(AnnotationType, AnnotationStyle));

                    AnnotationBase lineFirst = _linkedLines.First();
                    AnnotationBase lineLast = _linkedLines.Last();

                    // The closing segment runs from the last segment's end back to the first
                    // segment's start and shares the chain Tag, so Delete removes it with the
                    // rest; it is not added to _linkedLines.
                    newLine.Tag = lineLast.Tag;
                    newLine.X1 = lineLast.X2;
                    newLine.Y1 = lineLast.Y2;
                    newLine.X2 = lineFirst.X1;
                    newLine.Y2 = lineFirst.Y1;

                    BuildRelation(newLine, lineLast);
                    BuildRelation(lineFirst, newLine);
                }
                RaiseAnnotationCreated();
            }
            else
            {
                // The new segment starts as a zero-length line at the click point and is stretched
                // by later mouse moves.
                this._draggingStartPoint = GetPointRelativeTo(mousePoint, ModifierSurface);
                AnnotationBase annotation = SetLineColor(base.CreateAnnotation(AnnotationType, AnnotationStyle));

                AnnotationBase lastLine = _linkedLines.LastOrDefault();
                _linkedLines.Add(annotation);
                if (lastLine == null)
                {
                    // A new chain gets a 32-digit hex GUID without hyphens as its Tag; later
                    // segments copy the previous segment's Tag.
                    annotation.Tag = Guid.NewGuid().ToString("N");
                }
                else
                {
                    annotation.Tag = lastLine.Tag;
                }
                annotation.UpdatePosition(this._draggingStartPoint, this._draggingStartPoint);

                // For the first segment lastLine is null, so no relation is built.
                BuildRelation(annotation, lastLine);
            }
        }

        public void RaiseAnnotationCreated()
        {
            // The chain is cleared after the base call, so handlers running during it still see
            // the segments.
            base.OnAnnotationCreated();
            _linkedLines.Clear();
        }

        private void BuildRelation(AnnotationBase target, AnnotationBase source)
        {
            if (target == null || source == null)
                return;

            // Only annotations implementing ICreateMultiAnnotation are linked; this modifier is
            // passed along with the neighbour.
            var multiAnnotation = target as ICreateMultiAnnotation;
            if (multiAnnotation == null)
                return;

            multiAnnotation.BuildRelation(source, this);
        }

        protected override AnnotationBase CreateAnnotation(Type annotationType, Style annotationStyle)
        {
            var selectLine = DrawLineToolViewModel.Instance.SelectedLineInfo;
            if (selectLine == null || selectLine.MaxFreeDraw <= 0)
            {
                return SetLineColor(base.CreateAnnotation(annotationType, annotationStyle));
            }

            // In free mode the base creation path gets no annotation; free segments come from
            // CreateFreeLine, which calls the base factory directly.
            return null;
        }

        /// <summary>
        /// Gives a new line the colour chosen in the drawing tool.
        /// </summary>
        private static AnnotationBase SetLineColor(AnnotationBase annotation)
        {
            // Annotations that are not line annotations are returned unchanged.
            var line = annotation as LineAnnotationBase;
            if (line != null)
                line.Stroke = DrawLineToolViewModel.Instance.SelectedLineColor;
            return annotation;
        }

        /// <summary>
        /// 支持free绘制模式（即绘制多条线）
        /// 此事件在Modifier对象内
        /// </summary>
        /// <param name="e"></param>
        public override void OnModifierMouseMove(ModifierMouseArgs e)
        {
            var selectLine = DrawLineToolViewModel.Instance.SelectedLineInfo;
            if (selectLine == null || selectLine.MaxFreeDraw <= 0)
            {
                base.OnModifierMouseMove(e);
            }
            else
            {
                var last = _linkedLines.LastOrDefault();
                // Only the newest segment is stretched, and only while it is attached and not
                // selected.
                if (last != null && e.IsMaster && last.IsAttached && last.IsSelected == false)
                {
                    Point draggingEndPoint = GetPointRelativeTo(e.MousePoint, ModifierSurface);

                    last.UpdatePosition(this._draggingStartPoint, draggingEndPoint);
                }
            }
        }

        #region Annotation数据加载

        private void InitAnnotationAsync()
        {
            var context = this.DataContext as BaseChartPaneViewModel;
            //数据已绑定
            if (context == null || context.Annotations.Count > 0)
                return;

            var taskManager = ServiceManager.Instance.GetService<ITaskManager>();
            if (taskManager == null)
                return;
            // Loading runs on a task from the task manager; without that service nothing is
            // loaded.
            taskManager.StartNewTaskProxy("InitAnnotation", () =>
            {
                try
                {
                    var newAnnotations = DrawLineToolViewModel.Instance.InitAnnotation(context);
                    if (newAnnotations == null || newAnnotations.Count <= 0)
                        return;

                    // Annotations are WPF objects, so binding them is marshalled back to the UI
                    // thread.
                    this.Dispatcher.BeginInvoke(new Action(() => { BindAnnotation(newAnnotations); }));
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError(ex.ToString());
                }
            }, null);
        }

        private void SaveAnnotationAsync()
        {
            var context = this.DataContext as BaseChartPaneViewModel;
            if (context == null)
                return;

            var taskManager = ServiceManager.Instance.GetService<ITaskManager>();
            if (taskManager == null)
                return;
            // Saving also runs on a task; failures are only logged.
            taskManager.StartNewTaskProxy("SaveAnnocation", () =>
            {
                try
                {
                    DrawLineToolViewModel.Instance.SaveAnnocation(context);
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError(ex.ToString());
                }
            }, null);
        }

        private void BindAnnotation(AnnotationCollection annotations)
        {
            if (annotations == null)
                return;

            // Annotations are grouped by Tag, so each group is one stored chain; those without a
            // usable Tag are left unlinked.
            var annoationGroups = annotations.Select(s => s as AnnotationBase)
                                            .Where(w => w != null && w.Tag != null && !string.IsNullOrWhiteSpace(w.Tag.ToString()))
                                            .GroupBy(g => g.Tag).ToList();
            foreach (var item in annoationGroups)
            {
                var first = item.First();
                var selectLine = DrawLineToolViewModel.Instance.AllLineInfo.FirstOrDefault(f => f.AnnotationType == first.GetType());
                // Groups of non-free types and single annotations have nothing to link.
                if (selectLine == null || selectLine.MaxFreeDraw <= 0 || item.Count() < 2)
                {//暂不支持多类型绘图连接
                    continue;
                }

                AnnotationBase last = null;
                // Each annotation is linked to the one before it in collection order, rebuilding
                // the chain as drawn.
                foreach (var annotation in item)
                {
                    BuildRelation(annotation, last);
                    last = annotation;
                }
                if (selectLine.IsAttachBeginEnd)//首尾相连
                {
                    // Closed shapes also get the link between first and last.
                    BuildRelation(first, last);
                }
            }
        }

        #endregion
    }
}
