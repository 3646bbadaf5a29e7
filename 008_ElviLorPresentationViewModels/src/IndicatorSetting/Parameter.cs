/*
 * Holds one editable integer indicator parameter: a name, an allowed range, a clamped value and an
 * error text, each raising change notifications for binding. The value setter depends on Maximum
 * and Minimum already holding their final numbers, because it clamps against whatever they hold at
 * that moment. Its remove command does not remove anything itself; it raises PreParameterRemoved
 * so the owner of the parameter list can drop this item.
 */
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Models;
using ElviLor.Presentation.ViewModels.Functions;
using System;

namespace ElviLor.Presentation.ViewModels.IndicatorSetting
{
    public class Parameter:NotificationObject
    {


        //名称
        private string _parameterName;
       

        //最大值
        private int _maximum;
        

        //最小值
        private int _minimum;
      
        //设定值
        private int _parameterValue;
        

        // 异常
        private string _errorMsg;

        /// <summary>
        /// Raised with this parameter as sender and null event args when the remove command runs;
        /// nothing happens if no handler is attached.
        /// </summary>
        public event EventHandler PreParameterRemoved;
        public ButtonCommand ParameterRemoveCommand
        {
            get;
            set;
        }
        /// <summary>
        /// The flag only sets the remove button's visibility; the command is created either way.
        /// </summary>
        public Parameter( bool isVisibleRemoveButton)
        {
            this.ParameterRemoveCommand = new ButtonCommand("Remove", new Action<object>(this.OnRemoveParameterExcute));    
            this.ParameterRemoveCommand.IsVisible = isVisibleRemoveButton;
        }
        private void OnRemoveParameterExcute( object obj)
        {
            if(PreParameterRemoved!=null)
            {
                PreParameterRemoved.Invoke(this, null);
            }
        }

        public string ParameterName
        {
            get
            {
                return _parameterName;
            }
            set
            {
                _parameterName = value;
                this.RaisePropertyChanged(() => this.ParameterName);
            }
        }

        public int Maximum
        {
            get
            {
                return _maximum;
            }
            set
            {
                _maximum = value;
                this.RaisePropertyChanged(() => this.Maximum);
            }
        }

        public int Minimum
        {
            get
            {
                return _minimum;
            }
            set
            {
                _minimum = value;                
                this.RaisePropertyChanged(()=>this.Minimum);
            }
        }

        public int ParameterValue
        {
            get
            {
                return _parameterValue;
            }
            set
            {
                // Out-of-range input is clamped, not rejected. With Minimum 1 and Maximum 300,
                // setting 500 stores 300 and sets ErrorMsg to name the range 1-300. Because both
                // bounds start at 0, a value set before the bounds are assigned is clamped to 0.
                if (value > this.Maximum || value < this.Minimum)
                {
                    if (value > this.Maximum)
                    {
                        _parameterValue = this.Maximum;
                    }
                    if (value < this.Minimum )
                    {
                        _parameterValue = this.Minimum;
                    }
                    ErrorMsg = string.Format("参数超出范围({0}-{1})", this.Minimum, this.Maximum);
                }
                else
                {
                    // An in-range value clears any earlier error text.
                    ErrorMsg = string.Empty;
                    _parameterValue = value;
                }             
                // Raised even after clamping, so a bound editor shows the clamped number instead
                // of the typed one.
                this.RaisePropertyChanged(()=>this.ParameterValue);
            }
        }

        public string ErrorMsg
        {
            get
            {
                return _errorMsg;
            }
            set
            {
                _errorMsg = value;
                this.RaisePropertyChanged(()=>this.ErrorMsg);
            }
        }
    }
}
