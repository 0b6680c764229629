/*
 * Loads every .xml file in one folder as a ConnectionString and looks entries up by their Name.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;

#endregion Using Directives

namespace Dravidor.Business.Csla
{
    public class ConnectionStringList : List<ConnectionString>
    {
        #region Class Public Methods

        public static ConnectionStringList GetList(String folder)
        {
            ConnectionStringList list = new ConnectionStringList();

            // Only the folder itself is searched, not its subfolders. An .xml file that does not
            // deserialize as a ConnectionString throws and stops the whole list.
            foreach (String fileName in Directory.GetFiles(folder, "*.xml"))
            {
                list.Add(ConnectionString.GetConnectionString(fileName));
            }

            return list;
        }   //  End of Method GetList

        public Boolean Contains(String name)
        {
            // Exact, case-sensitive match on Name. Duplicate names still give true, and a null
            // name matches entries whose Name is null.
            return Exists(connectionString => connectionString.Name == name);
        }   //  End of Method Contains

        #endregion Class Public Methods
    }   //  End of Class ConnectionStringList
}   //  End of Namespace Dravidor.Business.Csla
