/*
 * Wraps a web response's strategy list in an observable collection that starts empty. The list is
 * therefore non-null after construction until something assigns null through the setter.
 */
using System.Collections.ObjectModel;
using ElviLor.Infrastructure.Models.WebResposeModels;

namespace ElviLor.Infrastructure.Models.Quant
{
   public class QuantStrategyListModel:WebResposeBaseModel
    {
       public QuantStrategyListModel()
       {
           _quantStrategyInfos = new ObservableCollection<QuantStrategyInfo>();
       }


       private ObservableCollection<QuantStrategyInfo> _quantStrategyInfos; 
        /// <summary>
        /// 策略Model
        /// </summary>
       public ObservableCollection<QuantStrategyInfo> QuantStrategyInfos
       {
           get { return _quantStrategyInfos; }
           set
           {
               _quantStrategyInfos = value;

               // Only replacing the whole collection reaches this call; the lambda keeps the
               // notified name in step with the property if it is renamed.
               RaisePropertyChanged(()=>QuantStrategyInfos);
           }
       }


    }
}
