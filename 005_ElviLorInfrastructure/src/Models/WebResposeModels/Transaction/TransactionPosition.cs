/*
 * Bindable quote snapshot for one contract. Prices, sizes, ratios and limits are held as display
 * strings, and every property except ErrorNo and ErrorInfo stores its value and then raises
 * PropertyChanged through NotificationObject. BidSize and AskSize also set a flicker flag that
 * records whether the new value differs from the old one, so a view can highlight a change. That
 * flag stays true until the next assignment with an equal value or a direct set.
 */
using ElviLor.Infrastructure.Interfaces;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Transaction
{
  public class TransactionPosition : NotificationObject, IWebResposeBase
  {
    #region filed
    /// <summary>
    /// Every quote value is a string, so the size change checks compare text: "1.0" and "1" count
    /// as different.
    /// </summary>
    private int _contractID;
    private string _contractName;
    private string _symbol;
    private string _openPrice;
    private string _settlementPrice;
    private string _highPirce;
    private string _lowPrice;
    private string _masukura;
    private string _avgPrice;
    private string _outSize;
    private string _outSizeRatio;
    private string _inSize;
    private string _inSizeRatio;
    private string _preSettlementPrice;
    private string _preClose;
    private string _upLimitPrice;
    private string _downLimitPrice;
    private string _position;
    private string _bidPrice;
    private string _bidSize;
    private string _askPrice;
    private string _askSize;
    private string _upDownRate;
    private string _nowPrice;
    private string _wholeHands;
    private string _upDown;
    private string _currentHands;
    /// <summary>
    /// These record whether the most recent BidSize or AskSize assignment changed the value.
    /// </summary>
    private bool _bidSizeIsFlicker;
    private bool _askSizeIsFlicker;
    #endregion

    /// <summary>
    /// Like every notifying setter here, this raises PropertyChanged even when the new value equals
    /// the old one.
    /// </summary>
    public string UpDown
    {
      get { return _upDown; }
      set
      {
        _upDown = value;
        RaisePropertyChanged(() => UpDown);
      }
    }
    public string WholeHands
    {
      get { return _wholeHands; }
      set
      {
        _wholeHands = value;
        RaisePropertyChanged(() => WholeHands);
      }
    }
    public string NowPrice
    {
      get { return _nowPrice; }
      set
      {
        _nowPrice = value;
        RaisePropertyChanged(() => NowPrice);
      }
    }
    public string UpDownRate
    {
      get { return _upDownRate; }
      set
      {
        _upDownRate = value;
        RaisePropertyChanged(() => UpDownRate);
      }
    }

    public int ContractID
    {
      get { return _contractID; }
      set
      {
        _contractID = value;
        RaisePropertyChanged(() => ContractID);
      }
    }

    public string ContractName
    {
      get { return _contractName; }
      set
      {
        _contractName = value;
        RaisePropertyChanged(() => ContractName);
      }
    }

    public string Symbol
    {
      get { return _symbol; }
      set
      {
        _symbol = value;
        RaisePropertyChanged(() => Symbol);
      }
    }

    public string OpenPrice
    {
      get { return _openPrice; }
      set
      {
        _openPrice = value;
        RaisePropertyChanged(() => OpenPrice);
      }
    }

    public string SettlementPrice
    {
      get { return _settlementPrice; }
      set
      {
        _settlementPrice = value;
        RaisePropertyChanged(() => SettlementPrice);
      }
    }

    public string HighPirce
    {
      get { return _highPirce; }
      set
      {
        _highPirce = value;
        RaisePropertyChanged(() => HighPirce);
      }
    }

    public string LowPrice
    {
      get { return _lowPrice; }
      set
      {
        _lowPrice = value;
        RaisePropertyChanged(() => LowPrice);
      }
    }

    public string Masukura
    {
      get { return _masukura; }
      set
      {
        _masukura = value;
        RaisePropertyChanged(() => Masukura);
      }
    }

    public string AvgPrice
    {
      get { return _avgPrice; }
      set
      {
        _avgPrice = value;
        RaisePropertyChanged(() => AvgPrice);
      }
    }

    public string OutSize
    {
      get { return _outSize; }
      set
      {
        _outSize = value;
        RaisePropertyChanged(() => OutSize);
      }
    }

    public string OutSizeRatio
    {
      get { return _outSizeRatio; }
      set
      {
        _outSizeRatio = value;
        RaisePropertyChanged(() => OutSizeRatio);
      }
    }

    public string InSize
    {
      get { return _inSize; }
      set
      {
        _inSize = value;
        RaisePropertyChanged(() => InSize);
      }
    }

    public string InSizeRatio
    {
      get { return _inSizeRatio; }
      set
      {
        _inSizeRatio = value;
        RaisePropertyChanged(() => InSizeRatio);
      }
    }

    public string PreSettlementPrice
    {
      get { return _preSettlementPrice; }
      set
      {
        _preSettlementPrice = value;
        RaisePropertyChanged(() => PreSettlementPrice);
      }
    }

    public string PreClose
    {
      get { return _preClose; }
      set
      {
        _preClose = value;
        RaisePropertyChanged(() => PreClose);
      }
    }

    public string UpLimitPrice
    {
      get { return _upLimitPrice; }
      set
      {
        _upLimitPrice = value;
        RaisePropertyChanged(() => UpLimitPrice);
      }
    }

    public string DownLimitPrice
    {
      get { return _downLimitPrice; }
      set
      {
        _downLimitPrice = value;
        RaisePropertyChanged(() => DownLimitPrice);
      }
    }

    public string Position
    {
      get { return _position; }
      set
      {
        _position = value;
        RaisePropertyChanged(() => Position);
      }
    }


    public string BidPrice
    {
      get { return _bidPrice; }
      set
      {
        _bidPrice = value;
        RaisePropertyChanged(() => BidPrice);
      }
    }

    /// <summary>
    /// The comparison must run before _bidSize is overwritten, or the flag would always be false.
    /// Example: setting "10" then "12" makes the flag true, and setting "12" again makes it false.
    /// The first non-null assignment after construction also gives true, because null differs from
    /// it. BidSizeIsFlicker notifies before BidSize does.
    /// </summary>
    public string BidSize
    {
      get { return _bidSize; }
      set
      {
        BidSizeIsFlicker = _bidSize != value;
        _bidSize = value;
        RaisePropertyChanged(() => BidSize);
      }
    }

    /// <summary>
    /// The setter is public, so callers may clear the flag themselves; otherwise it changes only
    /// when BidSize is assigned.
    /// </summary>
    public bool BidSizeIsFlicker
    {
      get { return _bidSizeIsFlicker; }
      set
      {
        _bidSizeIsFlicker = value;
        RaisePropertyChanged(() => BidSizeIsFlicker);
      }
    }

    public string AskPrice
    {
      get { return _askPrice; }
      set
      {
        _askPrice = value;
        RaisePropertyChanged(() => AskPrice);
      }
    }

    /// <summary>
    /// Same order as BidSize: compare with the old value, then store, then notify.
    /// </summary>
    public string AskSize
    {
      get { return _askSize; }
      set
      {
        AskSizeIsFlicker = _askSize != value;
        _askSize = value;
        RaisePropertyChanged(() => AskSize);
      }
    }

    /// <summary>
    /// During an AskSize assignment, this notification fires before AskSize's own.
    /// </summary>
    public bool AskSizeIsFlicker
    {
      get { return _askSizeIsFlicker; }
      set
      {
        _askSizeIsFlicker = value;
        RaisePropertyChanged(() => AskSizeIsFlicker);
      }
    }

    /// <summary>
    /// The error fields satisfy IWebResposeBase and, unlike the quote properties, raise no
    /// notification when set.
    /// </summary>
    private int _errorNo;

    private string _errorInfo;

    public int ErrorNo
    {
      get { return _errorNo; }
      set { _errorNo = value; }
    }

    public string ErrorInfo
    {
      get { return _errorInfo; }
      set { _errorInfo = value; }
    }

    /// <summary>
    /// Notifies like the quote properties but is not tied to either flicker flag.
    /// </summary>
    public string CurrentHands
    {
      get { return _currentHands; }
      set
      {
        _currentHands = value;
        RaisePropertyChanged(() => CurrentHands);
      }
    }
  }
}
