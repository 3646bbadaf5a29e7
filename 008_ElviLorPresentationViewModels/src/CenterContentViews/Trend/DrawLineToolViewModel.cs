/*
 * Manages user-drawn line annotations on trend chart panes and saves them as one XML file per
 * pane. A single shared instance is created lazily. Its InitAnnotation method registers each
 * pane's parent chart model, clears drawn lines from the pane, and reloads them from the pane's
 * file. The two delete commands, also reached by the Delete key in the main window, act only on
 * active registered chart models and rewrite each of their panes' files afterwards. An annotation
 * counts as a drawn line only when its runtime type matches an AnnotationType in AllLineInfo. Save
 * and Read share one XmlSerializer and do the serializing through Dispatcher.Invoke.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using System.Xml.Serialization;
using ElviLor.Core;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel;
using ElviLor.Presentation.ViewModels.Interfaces;
using SciChart.Charting.Visuals.Annotations;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend
{
    public class DrawLineToolViewModel : ViewModel
    {
        /// <summary>
        /// Name of the per-pane file; it is joined to each pane's FilePath, so every pane directory
        /// holds its own copy.
        /// </summary>
        private const string LINE_FILE_NAME = "Line.xml";
        private List<LineInfo> allLineInfo;
        private LineInfo selectedLineInfo;
        /// <summary>
        /// Parent chart models registered by InitAnnotation, without duplicates; the delete
        /// commands iterate only these, so a pane whose model was never registered is never touched
        /// by them.
        /// </summary>
        private readonly List<IMultiPaneChartViewModel> allModel = new List<IMultiPaneChartViewModel>();

        /// <summary>
        /// Private so that Instance is the only way to construct, which means the constructor runs
        /// once and subscribes to the hotkey event once; it fills the palette with eight brushes
        /// and picks the first as the default line color.
        /// </summary>
        private DrawLineToolViewModel()
        {
            DelAllLineCommand =
                new Command("删除所有画线", OnDelAllLineCommand);
            DelSelectLineCommand = new Command("删除选中画线", OnDelSelectLineCommand);
            LineColors.Add(new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#E5E6EC")) { Opacity = 70 });
            LineColors.Add(new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#3C3F49")) { Opacity = 70 });
            LineColors.Add(new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFF700")) { Opacity = 70 });
            LineColors.Add(new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF6F00")) { Opacity = 70 });
            LineColors.Add(new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF172E")) { Opacity = 70 });
            LineColors.Add(new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#3EB539")) { Opacity = 70 });
            LineColors.Add(new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#03C4FF")) { Opacity = 70 });
            LineColors.Add(new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#4D12E6")) { Opacity = 70 });
            selectedLineColor = lineColors.First();

            var hotkeyService = ServiceManager.Instance.GetService<IHotKeyService>();
            hotkeyService.PreviewKeyUP += OnHotKeyPressed;
        }

        /// <summary>
        /// FromTypes returns one serializer per requested type, so index 0 is the one for
        /// AnnotationCollection; Save and Read both use it.
        /// </summary>
        readonly XmlSerializer serializer = XmlSerializer.FromTypes(new[] { typeof(AnnotationCollection) })[0];

        //按键事件
        private void OnHotKeyPressed(object sender, KeyEventArgs e)
        {
            // Key events from any window other than the main window are ignored; Delete, whether
            // reported as Key or SystemKey, runs the same handler as the delete-selected command.
            Window win = sender as Window;
            if (win != Application.Current.MainWindow)
            {
                return;
            }
            if (e.Key == Key.Delete || e.SystemKey == Key.Delete)
            {
                OnDelSelectLineCommand(null);
            }
        }


        private static DrawLineToolViewModel instance;
        private static object instanceLock = new object();

        public static DrawLineToolViewModel Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops a thread that waited on the lock from building a second
                // instance.
                if (instance == null)
                {
                    lock (instanceLock)
                    {
                        if (instance == null)
                        {
                            instance = new DrawLineToolViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        Command delSelectLineCommand;

        public Command DelSelectLineCommand
        {
            get { return delSelectLineCommand; }
            private set { delSelectLineCommand = value; }
        }
        Command delAllLineCommand;

        public Command DelAllLineCommand
        {
            get { return delAllLineCommand; }
            private set { delAllLineCommand = value; }
        }

        public List<LineInfo> AllLineInfo
        {
            // Loaded lazily from IDrawLineService and cached; returns null when the service is not
            // registered, and a null result from GetAll is not cached, so the service is asked
            // again on the next read.
            get
            {
                if (allLineInfo != null)
                {
                    return allLineInfo;
                }
                var lineService = ServiceManager.Instance.GetService<IDrawLineService>();
                if (lineService == null)
                {
                    return null;
                }
                allLineInfo = lineService.GetAll();
                return allLineInfo;
            }
            set
            {
                // Assigning replaces the cached list, which changes which annotation types the
                // delete, save and init methods treat as drawn lines.
                allLineInfo = value;
                this.RaisePropertyChanged(() => this.AllLineInfo);
            }
        }

        private List<System.Windows.Media.SolidColorBrush> lineColors = new List<System.Windows.Media.SolidColorBrush>();

        public List<System.Windows.Media.SolidColorBrush> LineColors
        {
            get { return lineColors; }
            set
            {
                lineColors = value;
                this.RaisePropertyChanged(() => this.LineColors);
            }
        }

        private System.Windows.Media.SolidColorBrush selectedLineColor;

        public System.Windows.Media.SolidColorBrush SelectedLineColor
        {
            get { return selectedLineColor; }
            set
            {
                this.selectedLineColor = value;
                this.RaisePropertyChanged(() => this.SelectedLineColor);
            }
        }

        /// <summary>
        /// 选中的LineInfo
        /// </summary>
        public LineInfo SelectedLineInfo
        {
            get { return selectedLineInfo; }
            set
            {
                selectedLineInfo = value;
                this.RaisePropertyChanged(() => this.SelectedLineInfo);
            }
        }

        private void OnDelSelectLineCommand(object obj)
        {
            foreach (IMultiPaneChartViewModel model in this.allModel)
            {
                if (!model.IsActive) continue;//不是当前正在操作图，不删除
                foreach (BaseChartPaneViewModel baseVm in model.ChartPaneViewModels)
                {
                    // Candidates must be both selected and of a drawn-line type.
                    List<IAnnotation> delLines = baseVm.Annotations.Where(w => w.IsSelected && AllLineInfo.Exists(e => e.AnnotationType == w.GetType())).ToList();
                    foreach (var item in delLines)
                    {
                        AnnotationBase annotation = item as AnnotationBase;
                        List<AnnotationBase> delAnnotations = new List<AnnotationBase>() { annotation };
                        // A non-blank Tag groups annotations: every annotation on the pane whose
                        // Tag text equals this one is removed, whatever its type and whether
                        // selected or not. For example, a selected line tagged "g1" plus two other
                        // annotations tagged "g1" removes all three, while an untagged line
                        // removes only itself.
                        if (annotation.Tag != null && !string.IsNullOrWhiteSpace(annotation.Tag.ToString()))
                        {
                            delAnnotations =
                                baseVm.Annotations
                                          .Select(w => w as AnnotationBase)
                                          .Where(w => w != null && w.Tag != null && w.Tag.ToString() == annotation.Tag.ToString())
                                          .ToList();
                        }
                        foreach (var del in delAnnotations)
                        {
                            baseVm.Annotations.Remove(del);
                        }
                    }
                    // The pane is saved even when nothing was deleted, and the file receives
                    // only the drawn lines still on the pane.
                    var annotations = new AnnotationCollection(baseVm.Annotations.Where(w => AllLineInfo.Exists(e => e.AnnotationType == w.GetType())).ToList());
                    //删除了，要保存一下
                    string fileName = Path.Combine(baseVm.FilePath, LINE_FILE_NAME);
                    Save(fileName, annotations);
                }
            }
        }

        /// <summary>
        /// Same walk over active models and panes as OnDelSelectLineCommand, but removes every
        /// drawn-line annotation regardless of selection.
        /// </summary>
        private void OnDelAllLineCommand(object obj)
        {
            foreach (IMultiPaneChartViewModel model in this.allModel)
            {
                if (!model.IsActive) continue;//不是当前正在操作图，不删除
                foreach (BaseChartPaneViewModel baseVm in model.ChartPaneViewModels)
                {
                    List<IAnnotation> delLines = baseVm.Annotations.Where(w => AllLineInfo.Exists(e => e.AnnotationType == w.GetType())).ToList();
                    foreach (var item in delLines)
                    {
                        baseVm.Annotations.Remove(item);
                    }
                    // After the removal this collection is always empty, so Save rewrites an
                    // existing file with an empty collection, or does nothing when no file exists.
                    var annotations = new AnnotationCollection(baseVm.Annotations.Where(w => AllLineInfo.Exists(e => e.AnnotationType == w.GetType())).ToList());
                    //删除了，要保存一下
                    string fileName = Path.Combine(baseVm.FilePath, LINE_FILE_NAME);
                    Save(fileName, annotations);
                }
            }
        }
        /// <summary>
        /// 初始化Annotation
        /// </summary>
        /// <param name="baseVm"></param>
        /// <returns></returns>
        public AnnotationCollection InitAnnotation(BaseChartPaneViewModel baseVm)
        {
            if (baseVm == null)
            {
                return null;
            }
            // Registering the parent model here is what later lets the delete commands reach this
            // pane.
            var model = baseVm.ParentViewModel as IMultiPaneChartViewModel;
            if (model != null && !allModel.Contains(model))
            {
                allModel.Add(model);
            }

            // Drawn lines already on the pane are removed first, even when FilePath turns out to
            // be empty, so reloading from the file does not add duplicates.
            List<IAnnotation> delLines = baseVm.Annotations.Where(w => AllLineInfo.Exists(e => e.AnnotationType == w.GetType())).ToList();
            if (delLines.Count > 0)
            {
                Dispatcher.Invoke((Action)(() =>
                {
                    foreach (var item in delLines)
                    {
                        baseVm.Annotations.Remove(item);
                    }
                }));

            }

            if (string.IsNullOrEmpty(baseVm.FilePath))
            {
                return null;
            }
            string fileName = Path.Combine(baseVm.FilePath, LINE_FILE_NAME);
            AnnotationCollection news = Read(fileName);
            // A missing file, empty content or a null deserialization result yields an empty
            // collection; null is returned only for a null pane or an empty FilePath.
            if (news == null || news.Count <= 0)
            {
                return new AnnotationCollection();
            }

            Dispatcher.Invoke((Action)(() =>
            {
                // Loaded annotations are made editable and added to the pane on the dispatcher;
                // the same objects are then returned to the caller.
                foreach (IAnnotation item in news)
                {
                    item.IsEditable = true;
                    baseVm.Annotations.Add(item);
                }
            }));

            return news;
        }

        /// <summary>
        /// 保存Annocation
        /// </summary>
        /// <param name="baseVm"></param>
        public void SaveAnnocation(BaseChartPaneViewModel baseVm)
        {
            // With no annotations at all the file is left untouched; with only non-line
            // annotations, datas is empty and Save either empties an existing file or writes
            // nothing.
            if (baseVm == null || baseVm.Annotations.Count <= 0)
            {
                return;
            }
            var datas = baseVm.Annotations.Where(w => AllLineInfo.Exists(e => e.AnnotationType == w.GetType())).ToList();
            if (datas.Any())
            {
                // BeginInvoke queues the IsEditable change without waiting, so it may run after
                // the file has already been written.
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    foreach (IAnnotation item in datas)
                    {
                        item.IsEditable = true;
                    }
                }));
            }

            var annotations = new AnnotationCollection(datas);
            string fileName = Path.Combine(baseVm.FilePath, LINE_FILE_NAME);
            Save(fileName, annotations);
        }

        private void Save(string fileName, AnnotationCollection annotations)
        {
            // Skips creating a new file when there is nothing to store; an existing file is still
            // rewritten even with an empty collection, which is how deletions reach disk.
            if (!File.Exists(fileName) && (annotations == null || annotations.Count <= 0))
                return;
            string pathStr = Path.GetDirectoryName(fileName);
            if (!Directory.Exists(pathStr))
            {
                Directory.CreateDirectory(pathStr);
            }
            // FileMode.Create truncates an existing file; the XML is first built in memory on the
            // dispatcher, then copied into the file.
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    Action callback = () =>
                    {
                        serializer.Serialize(ms, annotations);
                    };
                    Dispatcher.Invoke(callback);
                    ms.Position = 0;
                    ms.WriteTo(fs);
                }
            }
        }

        /// <summary>
        /// Returns null for a blank name, a missing file or empty content; otherwise the
        /// deserialized object, or null if it is not an AnnotationCollection.
        /// </summary>
        private AnnotationCollection Read(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return null;
            }


            if (!File.Exists(fileName))
            {
                return null;
            }
            using (StreamReader sr = new StreamReader(fileName))
            {
                string xml = sr.ReadToEnd();
                if (string.IsNullOrEmpty(xml))
                {
                    return null;
                }
                AnnotationCollection result = null;
                Dispatcher.Invoke((Action)(() =>
                {
                    using (StringReader sw = new StringReader(xml))
                    using (XmlReader reader = XmlReader.Create(sw, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        result = serializer.Deserialize(reader) as AnnotationCollection;
                    }

                }));
                return result;
            }

        }
    }
}
