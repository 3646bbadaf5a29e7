/*
 * Plain holder for one transaction detail row. Every value is kept as an unparsed string, and no
 * setter raises change notifications, so bound views see only the values present when they read
 * them.
 */
namespace ElviLor.Infrastructure.Models.WebResposeModels.Transaction
{
  public class TransactionDetail
  {
    private string _time;
    private string _nowPrice;
    private string _currHands;
    private string _addPosition;
    private string _positionSide;

    public string Time
    {
      get { return _time; }
      set { _time = value; }
    }

    public string NowPrice
    {
      get { return _nowPrice; }
      set { _nowPrice = value; }
    }

    public string CurrHands
    {
      get { return _currHands; }
      set { _currHands = value; }
    }

    public string AddPosition
    {
      get { return _addPosition; }
      set { _addPosition = value; }
    }

    public string PositionSide
    {
      get { return _positionSide; }
      set { _positionSide = value; }
    }
  }
}
