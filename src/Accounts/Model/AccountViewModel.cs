/*
 * Opens a LINQ to SQL context on the given connection string and, when asked, copies every payment
 * and remark row into observable collections. Both properties stay null until
 * LoadCollectionsFromDatabase runs, and each call replaces them with fresh copies.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Accounts.Model
{
    public class AccountViewModel
    {
        private AccountDataContext accountDB;

        public AccountViewModel(string connectionString)
        {
            accountDB = new AccountDataContext(connectionString);
        }

        public ObservableCollection<PaymentInfo> Payments { get; private set; }

        public ObservableCollection<RemarkInfo> Remarks { get; private set; }

        /// <summary>
        /// Loads every row of both tables into the collections.
        /// </summary>
        public void LoadCollectionsFromDatabase()
        {
            Payments = new ObservableCollection<PaymentInfo>(accountDB.PaymentInfos);
            Remarks = new ObservableCollection<RemarkInfo>(accountDB.RemarkInfos);
        }
    }
}
