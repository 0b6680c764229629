/*
 * Stores one named SQL Server connection as an XML file in a folder and reads it back. New
 * instances come only from NewConnectionString, which sets the target folder, or
 * GetConnectionString, which deserializes a file and takes the folder from that file's path. The
 * folder is a private field, so XmlSerializer does not write it, and one of those two methods must
 * set it before FileName or Save is used. Save overwrites any file with the same derived name.
 */
#region Using Directives

using System;
using System.IO;
using System.Xml.Serialization;

#endregion Using Directives

namespace Dravidor.Business.Csla
{
    public class ConnectionString
    {
        #region Class Field Declarations

        /// <summary>
        /// One serializer shared by Save and GetConnectionString, so the type is analysed once
        /// rather than on every call.
        /// </summary>
        private static XmlSerializer s_serializer = new XmlSerializer(typeof(ConnectionString));

        private String m_folder = null;

        #endregion Class Field Declarations

        #region Class Constructors

        /// <summary>
        /// Private so that callers must go through the factory methods, which set the folder.
        /// </summary>
        private ConnectionString()
        {
        }   //  End of Method ConnectionString

        #endregion Class Constructors

        #region Class Public Properties

        public String Name { get; set; }
        public String MachineName { get; set; }
        public String InstanceName { get; set; }
        public String DatabaseName { get; set; }
        public String UserName { get; set; }
        public String Password { get; set; }

        public String FileName
        {
            // Backslashes in Name become underscores so the name is one file name. For example,
            // "BOX\SQLEXPRESS.Sales" gives "BOX_SQLEXPRESS.Sales.xml" in the folder. A null Name
            // throws here.
            get { return Path.Combine(m_folder, Name.Replace('\\', '_') + ".xml"); }
        }   //  End of Property FileName

        #endregion Class Public Properties

        #region Class Public Methods

        public static ConnectionString NewConnectionString(String folder)
        {
            ConnectionString connectionString = new ConnectionString();
            connectionString.m_folder = folder;

            return connectionString;
        }   //  End of Method NewConnectionString

        public ConnectionString Save()
        {
            // FileMode.Create truncates an existing file of the same name instead of failing.
            FileStreamOptions options = new FileStreamOptions { Mode = FileMode.Create, Access = FileAccess.Write };

            // UnixCreateMode is not supported on Windows. Elsewhere it takes effect only when the
            // file is newly created, limiting it to owner read and write.
            if (!OperatingSystem.IsWindows())
                options.UnixCreateMode = UnixFileMode.UserRead | UnixFileMode.UserWrite;

            using (StreamWriter writer = new StreamWriter(FileName, options))
            {
                s_serializer.Serialize(writer, this);
            }

            // Returns the same instance so a call can follow NewConnectionString in one
            // expression.
            return this;
        }   //  End of Method Save

        #endregion Class Public Methods

        #region Class Internal Methods

        internal static ConnectionString GetConnectionString(String fileName)
        {
            ConnectionString connectionString;

            using (StreamReader reader = new StreamReader(fileName))
            {
                connectionString = (ConnectionString)s_serializer.Deserialize(reader);
            }

            // Restores the unserialized folder, so a loaded item's FileName points back into the
            // directory it came from.
            connectionString.m_folder = Path.GetDirectoryName(fileName);

            return connectionString;
        }   //  End of Method GetConnectionString

        #endregion Class Internal Methods
    }   //  End of Class ConnectionString
}   //  End of Namespace Dravidor.Business.Csla
