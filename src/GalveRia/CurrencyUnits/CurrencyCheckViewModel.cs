/*
 * Represents one row in the currency list: it wraps a single XbrlUnit and reads the owning
 * CurrencyViewModel for used, default, tag and report-variable currencies. Toggling Use flips the
 * InActiveList flag on the unit's numerator and turns on the parent's SaveCancelEnabled. NotInUse
 * tells whether the document references the currency or uses it as the default, and EnabledMessage
 * builds the text that explains why. Because Use reads through Unit, setting Unit also raises a
 * change notice for Use.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

using CommonServiceLocator;
using Unity;

using Data;

using Common.ViewModelInfrastructure;

using System;

namespace GalveRia.CurrencyUnits
{
    public class CurrencyCheckViewModel : ViewModel
    {
        #region Fields
        private IUnityContainer _container;
        private ApplicationMenuViewModel _avm;
        private XbrlUnit _unit;
        #endregion

        #region Properties

        public CurrencyViewModel Parent { get; private set; }

        public bool Use
        {
            // Use has no backing field and reads the numerator of Unit, so Unit must be set before
            // Use is read.
            get { return Unit.Numerator.InActiveList; }
            set
            {
                // Runs on every set, even when the flag does not change; the parent's own setter
                // skips the notice when SaveCancelEnabled is already true.
                Parent.SaveCancelEnabled = true;
                Unit.Numerator.InActiveList = value;
                
                OnPropertyChanged("Use");
            }
        }

        public bool NotInUse
        {
            get
            {
                // True only when the unit is absent from the parent's UsedCurrencies, which were
                // gathered once when the parent was built, and is also not the default currency.
                return !Parent.UsedCurrencies.Contains(Unit) &&!Unit.Equals(Parent.DefaultCurrency);
            }

        }
        public string EnabledMessage
        {            
            get
            {
                // Stays empty when NotInUse is true, so only a currency that is in use gets a
                // message.
                var enabledMessage = string.Empty;
                if (NotInUse == false)
                {
                    // Matches are counted with Equals over lists that keep duplicates. For
                    // example, three tags and one report variable that use this unit put 4 into
                    // the first message.
                    var tagsCurrenciesCount = Parent.TagsCurrencies.Where(tagsUnit => tagsUnit.Equals(Unit)).Count();
                    var reportVariableCurrenciesCount = Parent.ReportVariableCurrencies.Where(tagsunit => tagsunit.Equals(Unit)).Count();

                    var sbEnabledMessage = new System.Text.StringBuilder();
                    sbEnabledMessage.AppendLine(string.Format(Properties.Resources.CurrencyCheckViewModelEnabledMessageUsedInDocument1, Unit.Numerator.Description,(tagsCurrenciesCount + reportVariableCurrenciesCount).ToString()));
                    sbEnabledMessage.AppendLine();
                    sbEnabledMessage.Append(Properties.Resources.CurrencyCheckViewModelEnabledMessageUsedInDocument2);
                         
                    // Picks the message: any tag reference wins. Otherwise a report-variable
                    // reference gives the data-adaptor text. Otherwise the remaining reason
                    // NotInUse was false is taken to be the default currency.
                    if (tagsCurrenciesCount > 0)
                    {
                        enabledMessage = sbEnabledMessage.ToString();
                    }
                    else
                    {
                        if (reportVariableCurrenciesCount != 0)
                        {
                            sbEnabledMessage.Clear();
                            sbEnabledMessage.AppendLine(string.Format(Properties.Resources.CurrencyCheckViewModelEnabledMessageUsedInDataAdaptors1, Unit.Numerator.Description));
                            sbEnabledMessage.AppendLine();
                            sbEnabledMessage.Append(Properties.Resources.CurrencyCheckViewModelEnabledMessageUsedInDataAdaptors2);
                            enabledMessage = sbEnabledMessage.ToString();
                        }
                        else
                        {
                            sbEnabledMessage.Clear();
                            sbEnabledMessage.AppendLine(string.Format(Properties.Resources.CurrencyCheckViewModelEnabledMessageDefaultCurrency1, Unit.Numerator.Description));
                            sbEnabledMessage.AppendLine();
                            sbEnabledMessage.Append(Properties.Resources.CurrencyCheckViewModelEnabledMessageDefaultCurrency2);
                            enabledMessage = sbEnabledMessage.ToString();
                        }
                        enabledMessage = sbEnabledMessage.ToString();
                    }
                }

                return enabledMessage;
            }
        }

        public XbrlUnit Unit
        {
            get
            {
                return _unit;
            }
            set
            {
                _unit = value;
                OnPropertyChanged("Unit");
            }
        }
        public ICommand SetUseCommand { get; set; }
        #endregion

        #region Constructor

        public CurrencyCheckViewModel(CurrencyViewModel parent)
        {
            // Because the container comes from the global ServiceLocator, the locator must be
            // configured before any row is created.
            _container = ServiceLocator.Current.GetInstance<IUnityContainer>();
            _avm = _container.Resolve<ApplicationMenuViewModel>();
            Parent = parent;
            SetUseCommand = new DelegateCommand(ExecuteSetUseCommand);
           
        }

     
        #endregion
        #region Methods

        /// <summary>
        /// Raises the Use notice before the base notice for Unit, since a new Unit can change the
        /// value that Use reports.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Unit")
            {
                OnPropertyChanged("Use");
 
            }

            base.OnPropertyChanged(e);
        }

        public void ExecuteSetUseCommand(object parameter)
        {
            // Goes through the Use setter, so the flag change, the parent's save and cancel state
            // and the Use notice all happen together.
            Use = !Use;
        }
        #endregion
    }
}
