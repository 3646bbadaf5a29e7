/*
 * Response wrapper pairing error fields and a contract ID with an observable collection of
 * TransactionDetail rows. Only replacing TransactionDetails raises PropertyChanged; ErrorNo,
 * ErrorInfo and ContractID change silently.
 */
using System.Collections.ObjectModel;
using ElviLor.Infrastructure.Interfaces;

namespace ElviLor.Infrastructure.Models.WebResposeModels.Transaction
{
  public class TransactionDetailList:NotificationObject,IWebResposeBase
  {
    private int _errorNo;
    private string _errorInfo;
    private int _contractID;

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

    public int ContractID
    {
      get { return _contractID; }
      set { _contractID = value; }
    }

    /// <summary>
    /// Assigning a new collection notifies bindings. Adds and removes inside it are reported by
    /// ObservableCollection itself.
    /// </summary>
    public ObservableCollection<TransactionDetail> TransactionDetails
    {
      get { return _transactionDetails; }
      set
      {
        _transactionDetails = value;
        RaisePropertyChanged(() => TransactionDetails);
      }
    }

    #region filed

    /// <summary>
    /// Starts null, since this class never creates the collection.
    /// </summary>
    private ObservableCollection<TransactionDetail> _transactionDetails;

    #endregion
  }
}
