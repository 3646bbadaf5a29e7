/*
 * View model for the K-line guide overlay. It shows an image chosen by IconRepository and, once
 * deactivated, clears IsKLineGuideShow in the user config and saves that config.
 */
namespace ElviLor.Presentation.ViewModels.GuideView
{
    using ElviLor.Infrastructure.Enums;
    using ElviLor.Infrastructure.ViewModels;
    using ElviLor.Infrastructure.Models;
    using ElviLor.Infrastructure.Utilities;

    /// <summary>
    /// Desprcription of KLineViewGuideViewModel
    /// </summary>
    public class KLineViewGuideViewModel : ActivableViewModel
    {
        #region Fields

        string _imageBrushPath;

        #endregion

        #region Public Properties

        public string ImageBrushPath
        {
            get
            {
                return this._imageBrushPath;
            }

            set
            {
                this._imageBrushPath = value;
                this.RaisePropertyChanged(() => this.ImageBrushPath);
            }
        }

        #endregion Public Properties

        #region Constructors

        public KLineViewGuideViewModel()
        {
            ImageBrushPath = IconRepository.GetIconImage(IconEnum.KLineGuide);
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// When IsActive turns false, the flag is set on the existing config, or on a new AppConfig
        /// if none was loaded, and ConfigManager.SaveSetting persists it. The IsActive change is
        /// raised in both directions.
        /// </summary>
        protected override void OnIsActiveChanged()
        {
            base.OnIsActiveChanged();
            if (!this.IsActive)
            {
                if (ConfigManager.UserDefinConfig != null)
                {
                    ConfigManager.UserDefinConfig.IsKLineGuideShow = false;
                }
                else
                {
                    ConfigManager.UserDefinConfig = new AppConfig();
                    ConfigManager.UserDefinConfig.IsKLineGuideShow = false;
                }

                ConfigManager.SaveSetting();
            }

            this.RaisePropertyChanged(() => this.IsActive);
        }
        #endregion Private Methods
    }
}
