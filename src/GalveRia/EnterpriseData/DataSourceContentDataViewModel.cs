/*
 * Wraps one data source as a tree node: DataSourceInfo supplies the Name and the id text, and
 * DataSourceType picks the icon path. The constructor sets the type to Excel, so a new node shows
 * the Excel image until the type is changed.
 */
using Common.ViewModelInfrastructure;

namespace GalveRia.EnterpriseData
{
    public class DataSourceContentDataViewModel : ViewModel
    {
        Enterprise.ServiceData.DataSourceInfo _dataSourceInfo;
        public Enterprise.ServiceData.DataSourceInfo DataSourceInfo
        {
            get
            {
                return _dataSourceInfo;
            }
            set
            {
                _dataSourceInfo = value;
                OnPropertyChanged("DataSourceInfo");
            }
        }

        DataSourceTypeEnum _dataSourceType;
        public DataSourceTypeEnum DataSourceType
        {
            get
            {
                return _dataSourceType;
            }
            set
            {
                _dataSourceType = value;
                OnPropertyChanged("DataSourceType");
            }
        }

        /// <summary>
        /// Resolved from DataSourceType on every read. Excel and OracleHFM each map to their own
        /// image path, and any other enum value gives null.
        /// </summary>
        public string Icon
        {
            get
            {
                switch(DataSourceType)
                {
                    case DataSourceTypeEnum.Excel:
                        return "/GalveRia.Professional;component/Images/TaxonomyView/Excel.png";

                    case DataSourceTypeEnum.OracleHFM:
                        return "/GalveRia.Professional;component/Images/TaxonomyView/OracleHFM.png";
                }

                return null;
            }
        }

        public string Name
        {
            get
            {
                if (DataSourceInfo == null)
                {
                    return string.Empty;
                }

                return DataSourceInfo.Name;
            }
        }

        /// <summary>
        /// Empty while DataSourceInfo is null; otherwise it is the Id converted to text with
        /// ToString.
        /// </summary>
        public string DocumentId
        {
            get
            {
                if (DataSourceInfo == null)
                {
                    return string.Empty;
                }

                return DataSourceInfo.Id.ToString();
            }
        }

        public DataSourceContentDataViewModel()
            : base()
        {
            DataSourceType = DataSourceTypeEnum.Excel;
        }

        /// <summary>
        /// Excel is declared first, so it is also the enum's zero value, which matches the
        /// constructor's default.
        /// </summary>
        public enum DataSourceTypeEnum
        {
            Excel,

            OracleHFM
        }
    }
}
