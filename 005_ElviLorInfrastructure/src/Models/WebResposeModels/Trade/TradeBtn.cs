/*
 * Describes one trade button by its type, label, position and order side, all held as plain
 * properties.
 */
using ElviLor.Infrastructure.Enums;
namespace ElviLor.Infrastructure.Models.WebResposeModels.Trade
{
    /// <summary>
    /// Does not derive from the response base model, so none of its setters raise change
    /// notifications.
    /// </summary>
    public class TradeBtn
    {
        private TradeBtnType _btnType;
        public TradeBtnType BtnType
        {
            get => _btnType;
            set => _btnType = value;
        }

        private string _btnText;
        public string BtnText
        {
            get => _btnText;
            set => _btnText = value;
        }

        private int _btnPosition;
        public int BtnPosition
        {
            get => _btnPosition;
            set => _btnPosition = value;
        }

        private OrderSide _orderSide;
        public OrderSide OrderSide
        {
            get => _orderSide;
            set => _orderSide = value;
        }
    }
}
