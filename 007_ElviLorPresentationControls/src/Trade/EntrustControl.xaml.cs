/*
 * Builds one order button whose colour, price text, lot text and margin area depend on the kind of
 * trade button it is given. The constructor taking a TradeBtn stores it and loads the red and
 * green brushes. At Loaded, the button type picks which DataContext properties feed the TxtPrice
 * and TxtPosHand text blocks and whether the WrapOther panel follows IsShowMargin. The Background,
 * CornerRadius, OrderBtnBottomText and WrapOther properties each look up a named element inside
 * OrderBtn on every access.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using MahApps.Metro.Controls;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;

namespace ElviLor.Presentation.Controls.Trade
{
    /// <summary>
    /// EntrustControl.xaml 的交互逻辑
    /// </summary>
    public partial class EntrustControl : UserControl
    {
        /// <summary>
        /// Static, so one pair is shared by all instances; they are assigned only in the
        /// constructor that takes a TradeBtn, and each such construction reassigns them.
        /// </summary>
        private static SolidColorBrush redColor;
        private static SolidColorBrush greenColor;
        /// <summary>
        /// Supplies the type, side and caption read in the Loaded handler, and is passed to
        /// OrderBtn as its command parameter.
        /// </summary>
        public TradeBtn TradeBtn { get; set; }

        /// <summary>
        /// Sets neither TradeBtn nor the shared brushes, so the Loaded handler has nothing to read
        /// from this path.
        /// </summary>
        public EntrustControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The brushes come from resources found from this control, and the Loaded handler reads
        /// them later to colour the button.
        /// </summary>
        public EntrustControl(TradeBtn tradeBtn)
        {
            this.InitializeComponent();


            this.TradeBtn = tradeBtn;

            redColor = (SolidColorBrush)this.FindResource("RedSolidColor");
            greenColor = (SolidColorBrush)this.FindResource("GreenSolidColor");
        }

        /// <summary>
        /// Each binding gets Source set to the DataContext present at load, so it stays tied to
        /// that object if the DataContext changes later. Bindings are made with PropertyChanged as
        /// the trigger. The Loaded handler sets CornerRadius last. A type that matches no branch
        /// creates no bindings and leaves the background unchanged.
        /// </summary>
        private void UserControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.OrderBtn.CommandParameter = this.TradeBtn;
            OrderBtnBottomText.Text = this.TradeBtn.BtnText;
            Binding binding_Price = null;
            Binding binding_Hand = null;
            Binding binding_IsShowMargin = null;
            // Short opens paint green and show SellPrice and ShortHand. For example, SellEmpty
            // gives a green button with SellPrice in TxtPrice, ShortHand in TxtPosHand, and
            // WrapOther visible only while IsShowMargin converts to visible.
            if (this.TradeBtn.BtnType == TradeBtnType.AddEmpty ||
                this.TradeBtn.BtnType == TradeBtnType.SellEmpty)
            {
                this.Background = greenColor;
                binding_Price = new Binding("SellPrice");
                binding_Hand = new Binding("ShortHand");
                binding_IsShowMargin = new Binding("IsShowMargin");
            }
            else if (this.TradeBtn.BtnType == TradeBtnType.CloseMorePos)
            {
                WrapOther.Visibility = Visibility.Visible;
                binding_Price = new Binding("SellPrice");
                binding_Hand = new Binding("MorePosHand");
            }
            else if (this.TradeBtn.BtnType == TradeBtnType.CloseTodayMorePos)
            {
                WrapOther.Visibility = Visibility.Visible;
                binding_Price = new Binding("SellPrice");
                binding_Hand = new Binding("TodayMorePosHand");
            }
            else if (this.TradeBtn.BtnType == TradeBtnType.CloseEmptyPos)
            {
                WrapOther.Visibility = Visibility.Visible;
                binding_Price = new Binding("BuyPrice");
                binding_Hand = new Binding("EmptyPosHand");
            }
            else if (this.TradeBtn.BtnType == TradeBtnType.CloseToayEmptyPos)
            {
                WrapOther.Visibility = Visibility.Visible;
                binding_Price = new Binding("BuyPrice");
                binding_Hand = new Binding("TodayEmptyPosHand");
            }
            else if (this.TradeBtn.BtnType == TradeBtnType.AddMore ||
                     this.TradeBtn.BtnType == TradeBtnType.BuyMore)
            {
                this.Background = redColor;
                binding_Price = new Binding("BuyPrice");
                binding_Hand = new Binding("LongHand");
                binding_IsShowMargin = new Binding("IsShowMargin");
            }
            else if (this.TradeBtn.BtnType == TradeBtnType.LockPos)
            {
                if (this.TradeBtn.OrderSide == OrderSide.Buy)
                {
                    this.Background = redColor;
                    binding_Price = new Binding("BuyPrice");
                    binding_Hand = new Binding("LongHand");
                }
                else
                {
                    this.Background = greenColor;
                    binding_Price = new Binding("SellPrice");
                    binding_Hand = new Binding("ShortHand");
                }
                binding_IsShowMargin = new Binding("IsShowMargin");
            }

            // Each text block is found by name under OrderBtn only when its binding exists.
            if (binding_Price != null)
            {
                var txtPrice = TreeHelper.FindChild<TextBlock>(this.OrderBtn, "TxtPrice");
                binding_Price.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                binding_Price.Source = DataContext;
                txtPrice.SetBinding(TextBlock.TextProperty, binding_Price);
            }
            if (binding_Hand != null)
            {
                var txtPosHand = TreeHelper.FindChild<TextBlock>(this.OrderBtn, "TxtPosHand");
                binding_Hand.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                binding_Hand.Source = DataContext;
                txtPosHand.SetBinding(TextBlock.TextProperty, binding_Hand);
            }
            // For the open and lock types, this binding replaces any direct Visibility value on
            // WrapOther.
            if (binding_IsShowMargin != null)
            {
                binding_IsShowMargin.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                binding_IsShowMargin.Source = this.DataContext;
                binding_IsShowMargin.Converter = new BoolToVisibilityConverterExtension();
                this.WrapOther.SetBinding(UIElement.VisibilityProperty, binding_IsShowMargin);
            }
            this.CornerRadius = new CornerRadius(3);
        }


        /// <summary>
        /// Redirects Background to the border named OrderBtnBorder inside OrderBtn. The setter
        /// ignores a missing border, but the getter reads from the lookup result directly.
        /// </summary>
        public System.Windows.Media.Brush Background
        {
            get
            {
                var orderBtnBorderer = TreeHelper.FindChild<Border>(this.OrderBtn, "OrderBtnBorder");
                return orderBtnBorderer.Background;
            }
            set
            {
                var orderBtnBorderer = TreeHelper.FindChild<Border>(this.OrderBtn, "OrderBtnBorder");
                if (orderBtnBorderer != null)
                {
                    orderBtnBorderer.Background = value;
                }
            }
        }

        /// <summary>
        /// Goes to the same OrderBtnBorder as Background, with the same difference between a
        /// missing-border setter and getter.
        /// </summary>
        public CornerRadius CornerRadius
        {
            get
            {
                var orderBtnBorderer = TreeHelper.FindChild<Border>(this.OrderBtn, "OrderBtnBorder");
                return orderBtnBorderer.CornerRadius;
            }
            set
            {
                var orderBtnBorderer = TreeHelper.FindChild<Border>(this.OrderBtn, "OrderBtnBorder");
                if (orderBtnBorderer != null)
                {
                    orderBtnBorderer.CornerRadius = value;
                }
            }
        }


        /// <summary>
        /// Looked up again on every access and not cached, so a result is found only once OrderBtn
        /// contains the named element.
        /// </summary>
        public TextBlock OrderBtnBottomText
        {
            get
            {
                var orderBtnBottomText = TreeHelper.FindChild<TextBlock>(this.OrderBtn, "OrderBtnBottomText");
                return orderBtnBottomText;
            }
        }

        public WrapPanel WrapOther
        {
            get
            {
                var wrapOther = TreeHelper.FindChild<WrapPanel>(this.OrderBtn, "WrapOther");
                return wrapOther;
            }
        }

    }
}
