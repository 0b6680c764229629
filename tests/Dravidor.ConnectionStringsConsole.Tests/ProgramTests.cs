/*
 * Runs the connection-string editor as a child process through the dotnet host, then checks what
 * it prints and the XML files it writes. xUnit builds a new instance for each test, so each test
 * gets its own empty temporary folder, which Dispose deletes with its contents. Save supplies the
 * folder, instance name and password, so a test passes only the switches it is about. Values reads
 * a saved file's element values in document order, for comparison against expected arrays.
 */
#region Using Directives

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Xunit;

#endregion Using Directives

namespace Dravidor.ConnectionStringsConsole.Tests
{
    public class ProgramTests : IDisposable
    {
        #region Class Field Declarations

        /// <summary>
        /// Creates a uniquely named directory under the system temp path.
        /// </summary>
        private readonly String m_folder = Directory.CreateTempSubdirectory().FullName;

        #endregion Class Field Declarations

        #region Class Public Methods

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }   //  End of Method Dispose

        #endregion Class Public Methods

        #region Class Private Methods

        private static String Run(params String[] args)
        {
            // Standard input is redirected and never written to, so the child does not read the
            // test runner's console.
            ProcessStartInfo startInfo = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
            // The editor's dll is expected to be copied next to the test assembly.
            startInfo.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Dravidor.ConnectionStringsEditor.dll"));

            foreach (String arg in args)
                startInfo.ArgumentList.Add(arg);

            using (Process process = Process.Start(startInfo))
            {
                // All output is read before WaitForExit, so a full output pipe cannot block the
                // child while the test waits.
                String output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();

                return output;
            }
        }   //  End of Method Run

        private String Save(params String[] args)
        {
            // The caller's switches follow the defaults, so Save("/DatabaseName=Sales") runs with
            // /Folder, /InstanceName=SQLEXPRESS, /Password=secret, /DatabaseName=Sales.
            return Run(new[] { "/Folder=" + m_folder, "/InstanceName=SQLEXPRESS", "/Password=secret" }.Concat(args).ToArray());
        }   //  End of Method Save

        private String[] Values(String fileName)
        {
            return XElement.Load(Path.Combine(m_folder, fileName)).Elements().Select(element => element.Value).ToArray();
        }   //  End of Method Values

        #endregion Class Private Methods

        #region Class Tests

        [Fact]
        public void HelpShowsEachSwitchWithItsDefault()
        {
            String output = Run("/?");

            // Help puts each switch padded to a fixed column with its description, and its default
            // on the next, indented line.
            Assert.Contains("/UserName=          The SQL Server user name." + Environment.NewLine + "                      Default: sa", output);
            Assert.EndsWith("Press any key to continue..." + Environment.NewLine, output);
        }   //  End of Method HelpShowsEachSwitchWithItsDefault

        [Fact]
        public void SaveWritesTheConnectionStringFile()
        {
            String name = Environment.MachineName + "\\SQLEXPRESS.Sales";
            // The backslash in the name becomes an underscore in the file name.
            String fileName = Path.Combine(m_folder, Environment.MachineName + "_SQLEXPRESS.Sales.xml");

            Assert.Equal("“" + name + "” connection string saved to " + fileName + Environment.NewLine, Save("/DatabaseName=Sales"));
            // The element order is Name, MachineName, InstanceName, DatabaseName, UserName,
            // Password. MachineName defaults to this machine and UserName to sa.
            Assert.Equal(new[] { name, Environment.MachineName, "SQLEXPRESS", "Sales", "sa", "secret" }, Values(fileName));
            Assert.Equal(UnixFileMode.UserRead | UnixFileMode.UserWrite, File.GetUnixFileMode(fileName));
        }   //  End of Method SaveWritesTheConnectionStringFile

        [Fact]
        public void SaveWritesEachNameOnce()
        {
            Save("/DatabaseName=Sales");

            // Saving an existing name again prints nothing and leaves the file count unchanged,
            // while a new database name adds a second file.
            Assert.Equal(String.Empty, Save("/DatabaseName=Sales"));
            Assert.NotEqual(String.Empty, Save("/DatabaseName=Other"));
            Assert.Equal(2, Directory.GetFiles(m_folder).Length);
        }   //  End of Method SaveWritesEachNameOnce

        [Theory]
        [InlineData("/DatabaseName=Sales", "/Password=secret")]
        [InlineData("/InstanceName=SQLEXPRESS", "/Password=secret")]
        [InlineData("/InstanceName=SQLEXPRESS", "/DatabaseName=Sales", "/Password=")]
        public void MissingOrEmptyValueSavesNothing(params String[] args)
        {
            // Run is called directly, without Save's defaults. Each case lacks the instance or
            // database name or has an empty password, and must print nothing and write no file.
            Assert.Equal(String.Empty, Run(args.Append("/Folder=" + m_folder).ToArray()));
            Assert.Empty(Directory.GetFiles(m_folder));
        }   //  End of Method MissingOrEmptyValueSavesNothing

        [Fact]
        public void SwitchesReplaceTheDefaults()
        {
            Save("/DatabaseName=Sales", "/Name=Main", "/MachineName=BOX", "/UserName=me");

            // An explicit /Name replaces the derived machine\instance.database name, so the file
            // is Main.xml.
            Assert.Equal(new[] { "Main", "BOX", "SQLEXPRESS", "Sales", "me", "secret" }, Values("Main.xml"));
        }   //  End of Method SwitchesReplaceTheDefaults

        #endregion Class Tests
    }   //  End of Class ProgramTests
}   //  End of Namespace Dravidor.ConnectionStringsConsole.Tests
