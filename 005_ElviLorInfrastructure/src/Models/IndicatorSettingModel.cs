/*
 * Describes one chart indicator: its identity, type, numeric parameters, colour strings and place
 * strings, plus a checked flag that a view can observe. The constructor gives all three lists
 * empty instances, so callers can add to them at once. DeepCopy builds an independent copy with
 * new lists and new parameter objects, so editing the copy leaves the original alone. Only
 * IsChecked raises PropertyChanged, and the other properties change silently.
 */
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Models.Parameter;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ElviLor.Infrastructure.Models
{
    public class IndicatorSettingModel : IIndicatorSetting, INotifyPropertyChanged
    {
        /// <summary>
        /// DeepCopy does not copy this flag, so every copy starts unchecked even when the source is
        /// checked.
        /// </summary>
        private bool _isChecked = false;
        public int IndicatorID { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Title { get; set; }
        public IndicatorType IndicatorType { get; set; }

        public bool IsUserDefine { get; set; }

        public bool IsForMain { get; set; }

        public List<IndicatorParameter> Parameters { get; set; }

        public List<string> ColorHex { get; set; }

        public List<string> Place { get; set; }

        public bool IsChecked
        {
            get
            {
                return this._isChecked;
            }
            set
            {
                this._isChecked = value;
                this.OnPropertyChanged("IsChecked");
            }
        }
        public IndicatorSettingModel()
        {
            Parameters = new List<IndicatorParameter>();
            ColorHex = new List<string>();
            Place = new List<string>();
        }

        public IndicatorSettingModel DeepCopy()
        {
            IndicatorSettingModel varialble = new IndicatorSettingModel();
            try
            {

                varialble.Name = this.Name;
                varialble.Title = this.Title;
                varialble.IndicatorID = this.IndicatorID;
                varialble.IndicatorType = this.IndicatorType;
                varialble.Description = this.Description;
                varialble.IsForMain = this.IsForMain;
                varialble.IsUserDefine = this.IsUserDefine;
                // The public setters can replace a list with null, so each list is checked, and a
                // null source list yields an empty list in the copy rather than null.
                if (this.Parameters != null)
                {
                    foreach (var param in this.Parameters)
                    {
                        // Each parameter becomes a new object carrying only Name, Value, Maxmum
                        // and Minimum, so later edits to the copy's parameters do not reach the
                        // source; a null entry in the list makes param.Name throw.
                        IndicatorParameter p = new IndicatorParameter();
                        p.Name = param.Name;
                        p.Value = param.Value;
                        p.Maxmum = param.Maxmum;
                        p.Minimum = param.Minimum;
                        varialble.Parameters.Add(p);
                    }
                }
                if (this.ColorHex != null)
                {
                    foreach (var item in this.ColorHex)
                    {
                        varialble.ColorHex.Add(item);
                    }
                }
                if (this.Place != null)
                {
                    foreach (var place in Place)
                    {
                        varialble.Place.Add(place);
                    }
                }
                varialble.IndicatorType = this.IndicatorType;

            }
            catch (Exception ex)
            {
                // The exception is written to the console and then rethrown unchanged, so callers
                // still see the failure and receive no partial copy.
                Console.WriteLine(ex);
                throw;
            }
            return varialble;
        }
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the event into a local first means a handler removed between the null check
            // and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
