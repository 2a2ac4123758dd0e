using System;
using System.Data.Linq;

namespace Accounts.Model
{
    /// <summary>
    /// The tables named here are the ones that CreateDatabase makes from the mapped classes.
    /// </summary>
    public class AccountDataContext : DataContext
    {
        public AccountDataContext(string connectionString)
            : base(connectionString)
        {
        }

        public Table<PaymentInfo> PaymentInfos;

        public Table<RemarkInfo> RemarkInfos;
    }
}
