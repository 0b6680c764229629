/*
 * Turns command-line switches of the form /Key=value into a saved connection string record. Main
 * shows help and waits for a key when no arguments are given or the first is "/?". Otherwise
 * Go(args) runs ParseArgs, which overwrites the static fields, and then Go(), which reads those
 * fields. Go() saves nothing unless an instance, a database and a password were supplied, fills in
 * a default folder and name, and skips any name already present in the folder's list. Any
 * exception is printed rather than rethrown.
 */
#region Using Directives

using System;
using System.IO;
using System.Reflection;

using Dravidor.Business;
using Dravidor.Business.Csla;

#endregion Using Directives

namespace Dravidor.ConnectionStringsConsole
{
    class Program
    {
        #region Class Field Declarations

        /// <summary>
        /// Each prefix includes its "=", and matching is a case-sensitive StartsWith, so
        /// "/folder=X" or "/Folder X" is not recognised and is ignored.
        /// </summary>
        private const String FOLDER = "/Folder=";
        private const String NAME = "/Name=";
        private const String MACHINE_NAME = "/MachineName=";
        private const String INSTANCE_NAME = "/InstanceName=";
        private const String DATABASE_NAME = "/DatabaseName=";
        private const String USER_NAME = "/UserName=";
        private const String PASSWORD = "/Password=";

        private const String PRESS_ANY_KEY = "Press any key to continue...";

        /// <summary>
        /// Defaults that ParseArg keeps when a switch is absent or has an empty value; null in the
        /// instance, database or password field means nothing is saved.
        /// </summary>
        private static String s_folder = null;
        private static String s_name = null;
        /// <summary>
        /// Read once at startup, so the help text shows the local computer name as the default.
        /// </summary>
        private static String s_machineName = Environment.MachineName;
        private static String s_instanceName = null;
        private static String s_databaseName = null;
        private static String s_userName = "sa";
        private static String s_password = null;

        #endregion Class Field Declarations

        #region Class Constructors

        [STAThread]
        static void Main(String[] args)
        {
            // Only the first argument is checked for "/?"; a "/?" anywhere else is treated as an
            // unknown switch and ignored.
            if ((args == null) || (args.Length == 0) || (args[0] == "/?")) 
            {
                DisplayHelp();

                Console.WriteLine(PRESS_ANY_KEY);
                Console.ReadKey();
            }
            else
            {
                // The save path never waits for a key, unlike the help path.
                Go(args);
            }
        }   //  End of Method Main
        
        #endregion Class Constructors

        #region Class Private/Protected Methods

        private static void Go(String[] args)
        {
            try
            {
                ParseArgs(args);

                Go();
            }
            catch (Exception ex)
            {
                // Prints the full exception, including the stack trace, and the process still ends
                // normally.
                Console.WriteLine(ex.ToString());
            }
        }   //  End of Method Go

        private static void DisplayHelp()
        {
            Console.WriteLine("Connection Strings Editor");
            Console.WriteLine("Creates or edits connection string XML files.");
            Console.WriteLine();
            Console.WriteLine("Dravidor.ConnectionStringsEditor [" + FOLDER + "X:\\ConnectionStrings]");
            Console.WriteLine("                                [" + NAME + "name]");
            Console.WriteLine("                                [" + MACHINE_NAME + "machineName]");
            Console.WriteLine("                                [" + INSTANCE_NAME + "instanceName]");
            Console.WriteLine("                                [" + DATABASE_NAME + "databaseName]");
            Console.WriteLine("                                [" + USER_NAME + "userName]");
            Console.WriteLine("                                [" + PASSWORD + "password]");
            Console.WriteLine();

            DisplayHelp(FOLDER, "The destination folder for the connection string XML file.", "Current folder");
            DisplayHelp(NAME, "The name of the connection string.", "Machine\\Instance.Database");
            DisplayHelp(MACHINE_NAME, "The computer name or IP address.", s_machineName);
            DisplayHelp(INSTANCE_NAME, "The SQL Server instance name.", s_instanceName);
            DisplayHelp(DATABASE_NAME, "The database name.", s_databaseName);
            DisplayHelp(USER_NAME, "The SQL Server user name.", s_userName);
            DisplayHelp(PASSWORD, "The SQL Server password.", s_password);

            Console.WriteLine();
        }   //  End of Method DisplayHelp

        private static void DisplayHelp(String parameter, String description, String defaultValue)
        {
            Console.WriteLine("  {0, -20}{1}", parameter, description);

            // Null defaults print no Default line, so instance, database and password appear
            // without one unless a switch has changed the field before the help is shown.
            if (!String.IsNullOrEmpty(defaultValue))
                Console.WriteLine("  {0, -20}Default: {1}", String.Empty, defaultValue);

            Console.WriteLine();
        }   //  End of Method DisplayHelp
        
        private static void ParseArgs(String[] args)
        {
            // Later switches overwrite earlier ones, so "/Name=a /Name=b" leaves "b".
            foreach (String arg in args)
            {
                ParseArg(arg);
            }
        }   //  End of Method ParseArgs

        private static void ParseArg(String arg)
        {
            if (ParseArg(arg, FOLDER, ref s_folder))
                return;

            if (ParseArg(arg, NAME, ref s_name))
                return;

            if (ParseArg(arg, MACHINE_NAME, ref s_machineName))
                return;

            if (ParseArg(arg, INSTANCE_NAME, ref s_instanceName)) 
                return;

            if (ParseArg(arg, DATABASE_NAME, ref s_databaseName))
                return;

            if (ParseArg(arg, USER_NAME, ref s_userName))
                return;

            // The result is ignored, so an argument matching no prefix is dropped silently.
            ParseArg(arg, PASSWORD, ref s_password);
        }   //  End of Method ParseArg

        /// <summary>
        /// Returns true whenever the prefix matches, even if the value is empty; for example
        /// "/UserName=" returns true and leaves "sa" in place.
        /// </summary>
        private static Boolean ParseArg(String arg, String parameter, ref String member)
        {
            if (arg.StartsWith(parameter))
            {
                String value = arg.Substring(parameter.Length);

                if (value != String.Empty)
                    member = value;

                return true;
            }
            else
                return false;
        }   //  End of Method ParseArg

        private static void Go()
        {
            // These three silent returns end the run with no output, so a missing required switch
            // produces no message.
            if (s_instanceName == null)
                return;

            if (s_databaseName == null)
                return;

            if (s_password == null)
                return;

            // Defaults to the folder holding the running assembly, which is not necessarily the
            // working directory.
            if (s_folder == null)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                s_folder = Path.GetDirectoryName(assembly.Location);
            }

            // Built from the machine, instance and database fields only after they are parsed, so
            // an explicit /Name= always wins.
            if (s_name == null)
                s_name = DatabaseHelper.FormatMachineInstanceDatabase(s_machineName, s_instanceName, s_databaseName);

            ConnectionStringList list = ConnectionStringList.GetList(s_folder);

            // An existing name is neither overwritten nor reported; the run ends quietly.
            if (list.Contains(s_name))
                return;

            ConnectionString connectionString = ConnectionString.NewConnectionString(s_folder);

            connectionString.Name = s_name;
            connectionString.MachineName = s_machineName;
            connectionString.InstanceName = s_instanceName;
            connectionString.DatabaseName = s_databaseName;
            connectionString.UserName = s_userName;
            connectionString.Password = s_password;
            
            // The saved object returned by Save replaces the local reference before Name and
            // FileName are read for the message.
            connectionString = connectionString.Save();

            String text = String.Format("“{0}” connection string saved to {1}", connectionString.Name, connectionString.FileName);
            
            Console.WriteLine(text);
        }   //  End of Method Go

        #endregion Class Private/Protected Methods
    }   //  End of Class Program
}   //  End of Namespace Dravidor.ConnectionStringsConsole
