/*
 * Maps one row of a LINQ to SQL table to an object with six columns: a database-generated ID, a
 * time, an account number, a flag, a numeric value and a remark. Every setter compares the new
 * value with the stored one. Only when they differ does it raise PropertyChanging before writing
 * the field and PropertyChanged after, so a DataContext tracking the object can record the old
 * state first and later submit only changed rows.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;

namespace Accounts.Model
{
    /// <summary>
    /// [Table] with no Name maps the class to a table named after the class, PaymentInfo.
    /// </summary>
    [Table]
	public class PaymentInfo: INotifyPropertyChanged, INotifyPropertyChanging
	{
        private int _id;
		/// <summary>
		/// LINQ to SQL needs this parameterless constructor to create entities when it materializes
		/// query results.
		/// </summary>
		public PaymentInfo()
		{
		}

        /// <summary>
        /// The database assigns the identity value on insert, and AutoSync.OnInsert reads it back
        /// into ID after the insert is submitted; until then a new object keeps whatever ID it was
        /// given, 0 by default.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "INT NOT NULL Identity", CanBeNull = false, AutoSync = AutoSync.OnInsert)]
        public int ID
        {
            get
            {
                return this._id;
            }
            set
            {
                // An unchanged value returns without raising either event, so assigning the same
                // ID again does not mark the entity as modified.
                if ((this._id != value))
                {
                    this.NotifyPropertyChanging("ID");
                    this._id = value;
                    this.NotifyPropertyChanged("ID");
                }
            }
        }

        private DateTime _opTime;

        [Column]
        public DateTime OpTime
        {
            get
            {
                return this._opTime;
            }
            set
            {
                if ((this._opTime != value))
                {
                    this.NotifyPropertyChanging("OpTime");
                    this._opTime = value;
                    this.NotifyPropertyChanged("OpTime");
                }
            }
        }

        private int _accountID;

        [Column()]
        public int AccountID
        {
            get
            {
                return this._accountID;
            }
            set
            {
                if ((this._accountID != value))
                {
                    this.NotifyPropertyChanging("AccountID");
                    this._accountID = value;
                    this.NotifyPropertyChanged("AccountID");
                }
            }
        }

        private bool _inCome;

        [Column]
        public bool InCome
        {
            get
            {
                return this._inCome;
            }
            set
            {
                if ((this._inCome != value))
                {
                    this.NotifyPropertyChanging("InCome");
                    this._inCome = value;
                    this.NotifyPropertyChanged("InCome");
                }
            }
        }

        private double _opValue;

        [Column]
        public double OpValue
        {
            get
            {
                return this._opValue;
            }
            set
            {
                if ((this._opValue != value))
                {
                    this.NotifyPropertyChanging("OpValue");
                    this._opValue = value;
                    this.NotifyPropertyChanged("OpValue");
                }
            }
        }

        private string _remark;

        [Column()]
        public string Remark
        {
            get
            {
                return this._remark;
            }
            set
            {
                // String != compares contents, so assigning an equal string, or null over null,
                // raises no events.
                if ((this._remark != value))
                {
                    this.NotifyPropertyChanging("Remark");
                    this._remark = value;
                    this.NotifyPropertyChanged("Remark");
                }
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; with no subscribers the change
        /// happens silently.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region INotifyPropertyChanging Members

        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Must run before the field changes, because LINQ to SQL uses this event to copy the
        /// entity's original state for change tracking.
        /// </summary>
        private void NotifyPropertyChanging(string propertyName)
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }

        #endregion

    }
}
