/*
 * Each setter stores its value and raises NotifyPropertyChanged from ViewModelBase, so a grid
 * bound to a row updates when a field is set after the row is shown. All values are strings.
 */
using NordaRa.ViewModels;

namespace NordaRa.Models
{
    /// <summary>
    /// The profile of a table, as the table profile grid shows it.
    /// </summary>
    public class TableProfileProperties : ViewModelBase
    {
        /// <summary>
        /// The backing fields are written only through the property setters; setting a field
        /// directly would raise no change notice.
        /// </summary>
        private string _noOfColumns;
        private string _noOfProfiledColumns;
        private string _noOfRows;
        private string _lastDataUpdate;
        private string _lastSchemaUpdate;
        private string _size;

        public string NoOfColumns
        {
            get
            {
                return this._noOfColumns;
            }
            set
            {
                this._noOfColumns = value;
                // The name passed must match the property name exactly. Renaming the property
                // without changing this string leaves bindings stale. The notice is raised even
                // when the value is unchanged.
                base.NotifyPropertyChanged("NoOfColumns");
            }
        }

        public string NoOfProfiledColumns
        {
            get
            {
                return this._noOfProfiledColumns;
            }
            set
            {
                this._noOfProfiledColumns = value;
                base.NotifyPropertyChanged("NoOfProfiledColumns");
            }
        }

        public string NoOfRows
        {
            get
            {
                return this._noOfRows;
            }
            set
            {
                this._noOfRows = value;
                base.NotifyPropertyChanged("NoOfRows");
            }
        }

        public string LastDataUpdate
        {
            get
            {
                return this._lastDataUpdate;
            }
            set
            {
                this._lastDataUpdate = value;
                base.NotifyPropertyChanged("LastDataUpdate");
            }
        }

        public string LastSchemaUpdate
        {
            get
            {
                return this._lastSchemaUpdate;
            }
            set
            {
                this._lastSchemaUpdate = value;
                base.NotifyPropertyChanged("LastSchemaUpdate");
            }
        }

        public string Size
        {
            get
            {
                return this._size;
            }
            set
            {
                this._size = value;
                // Size is text as given, so any unit in it comes from whatever code sets it.
                base.NotifyPropertyChanged("Size");
            }
        }
    }
}
