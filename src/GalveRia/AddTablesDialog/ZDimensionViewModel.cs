/*
 * Wraps one Z dimension for the selection dialog: its members become a bindable list, and the
 * first real member is preselected. Choosing the special add-dimension-member entry leaves the
 * selection unchanged and raises AddTableDimension instead. That event carries the dimension's
 * technical name and taxonomy id.
 */
using System.Collections.ObjectModel;
using Unity;

using Kent.Boogaart.HelperTrinity.Extensions;

namespace GalveRia.AddTablesDialog
{
    public class ZDimensionViewModel : Common.ViewModelInfrastructure.ViewModel
    {
        public event System.EventHandler<Data.TypedDomainEventArgs> AddTableDimension;

        public Data.TableZDimension Dimension { get; set; }

        public ObservableCollection<Data.TableZDimensionMember> DimensionMembers { get; private set; }

        private Data.TableZDimensionMember _selectedDimensionMember;
        public Data.TableZDimensionMember SelectedDimensionMember
        {
            get { return _selectedDimensionMember; }
            set
            {
                // Compares with a newly built add-dimension-member entry through Equals; the value
                // must not be null, because Equals is called on it.
                if (!value.Equals(Data.TableZDimensionMember.AddDimensionMember()))
                {
                    _selectedDimensionMember = value;
                    OnPropertyChanged("SelectedDimensionMember");
                }
                else
                {
                    // The stored selection keeps its previous member; only the event is raised.
                    AddTableDimension.Raise(this, new Data.TypedDomainEventArgs { TypedDimensionId = Dimension.TechnicalName, TaxonomyId = Dimension.TaxonomyId });
                }
            }
        }

        /// <summary>
        /// Shows the dimension name followed by a colon, for example "Country:", or an empty string
        /// when no dimension is set.
        /// </summary>
        public string DimensionName
        {
            get
            {
                if (Dimension != null)
                    return string.Format("{0}:", Dimension.Name);
                else
                    return string.Empty;
            }
        }

        public ZDimensionViewModel(IUnityContainer container)
        {
            DimensionMembers = new ObservableCollection<Data.TableZDimensionMember>();
        }

        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine(">>> OnPropertyChanged('{0}')", (object)e.PropertyName);

            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Replaces DimensionMembers with the dimension's members. When the first member is the add
        /// entry, nothing is preselected, which keeps the add commands disabled for typed sheets.
        /// </summary>
        public void Initialise()
        {
            if (Dimension != null)
            {
                DimensionMembers = new ObservableCollection<Data.TableZDimensionMember>(Dimension.Members);
                if (DimensionMembers.Count > 0 && !DimensionMembers[0].Equals(Data.TableZDimensionMember.AddDimensionMember()))
                {
                    SelectedDimensionMember = DimensionMembers[0];
                }
            }
        }
    }
}
