/*
 * Builds the editable parameter list for one indicator type from IndicatorSettingManager. Generate
 * reads the merged settings and GenerateDefault reads the default settings. EMA and SMA take a
 * separate path with fixed ranges and generated names; every other type copies the range and name
 * from its settings entry. If no entry matches the type, both paths return an empty list.
 */
using ElviLor.Infrastructure.Enums;
using ElviLor.Presentation.ViewModels.Functions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Presentation.ViewModels.IndicatorSetting
{
    public class ParameterGenerator
    {
        /// <summary>
        /// Returns a new list on each call, built from the merged settings.
        /// </summary>
        public static  List<Parameter> Generate(IndicatorType type)
        {
            switch (type)
            {
                case  IndicatorType.EMA:
                case IndicatorType.SMA:
                    return CreatMAParameters(type);

                default:
                    return CreatParameters(type);
            }          
        }

        /// <summary>
        /// Same split as Generate, but passes isDefault so the values come from the default
        /// settings.
        /// </summary>
        public  static  List<Parameter> GenerateDefault(IndicatorType type)
        {
            switch (type)
            {
                case IndicatorType.EMA:
                case IndicatorType.SMA:
                    return CreatMAParameters(type, true);

                default:
                    return CreatParameters(type, true);
            }      
        }


        /// <summary>
        /// Shows the remove button only where the position is greater than 3. For five parameters
        /// at positions 0 to 4, only the one at position 4 is removable.
        /// </summary>
        private static List<Parameter> CreatParameters(IndicatorType type, bool isDefault = false)
        {         

            List<Parameter>  arr =  new List<Parameter>();
            var indicatorSettings=IndicatorSettingManager.IndicatorMergedSettings;
            if (isDefault)
            {
               indicatorSettings=IndicatorSettingManager.IndicatorDefaultSettings;
            }   
           // FirstOrDefault takes the first entry for this type, so any later entries for the same
           // type are ignored.
           var tempIndicatorList= indicatorSettings.FirstOrDefault(x => x.IndicatorType == type);
           if (tempIndicatorList!=null)
           {
               foreach (var item in tempIndicatorList.Parameters)
               {
                   // IndexOf returns the position of the first element equal to this item.
                   var index=   tempIndicatorList.Parameters.IndexOf(item);
                   Parameter paramter = new Parameter(index>3)
                   {
                       Maximum = item.Maxmum,
                       Minimum = item.Minimum,                       
                       ParameterName = item.Name,
                       ParameterValue = Convert.ToInt32(item.Value)
                   };
                   arr.Add(paramter);
               }
           }

            return arr;
            
        }


        /// <summary>
        /// Moving-average parameters get the fixed range 1 to 300 and names P1, P2 and so on. The
        /// remove button shows from position 3 onward, so with five periods, P4 and P5 are
        /// removable.
        /// </summary>
        private static List<Parameter> CreatMAParameters(IndicatorType type, bool isDefault = false)
        {

            List<Parameter> arr = new List<Parameter>();
            var indicatorSettings = IndicatorSettingManager.IndicatorMergedSettings;
            if (isDefault)
            {
                indicatorSettings = IndicatorSettingManager.IndicatorDefaultSettings;
            }
            var tempIndicatorList = indicatorSettings.FirstOrDefault(x => x.IndicatorType == type);
            if (tempIndicatorList != null)
            {
                foreach (var item in tempIndicatorList.Parameters)
                {
                    var index = tempIndicatorList.Parameters.IndexOf(item);
                    Parameter paramter = new Parameter(index>=3)
                    {
                        Maximum = 300,
                        Minimum = 1,
                        ParameterName = string.Format("P{0}", index + 1),
                        ParameterValue = Convert.ToInt32(item.Value)
                    };
                    arr.Add(paramter);
                }
            }

            return arr;
        }

    }
}
