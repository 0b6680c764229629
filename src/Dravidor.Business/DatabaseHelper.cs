#region Using Directives

using System;

#endregion Using Directives

namespace Dravidor.Business
{
    public static class DatabaseHelper
    {
        #region Class Public Methods

        public static String FormatMachineInstanceDatabase(String machineName, String instanceName, String databaseName)
        {
            // ("BOX", "SQLEXPRESS", "Sales") gives "BOX\SQLEXPRESS.Sales".
            return String.Format("{0}\\{1}.{2}", machineName, instanceName, databaseName);
        }   //  End of Method FormatMachineInstanceDatabase

        #endregion Class Public Methods
    }   //  End of Class DatabaseHelper
}   //  End of Namespace Dravidor.Business
