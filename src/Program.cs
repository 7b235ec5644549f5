/*
 * Installs the driver and application packages that sit beside the executable, after stopping a
 * running "Dragon Center" process. Main checks for the driver and application folders and reads
 * the processor name through WMI. Only for certain processor models does it run the XTU setup,
 * remove the desktop shortcuts and Start Menu folders that setup creates, and then install an MSI
 * through a bundled msiexec. Each installer runs hidden through ExecuteShellCommand, which blocks
 * until the installer exits, so the steps run strictly in sequence.
 */
namespace setup
{
    using System;
    using System.Windows.Forms;
    using System.Diagnostics;
    using System.IO;
    using System.Management;

    internal class Program
    {
        static private string str_sourcePath = Application.StartupPath;

        static private string str_intelSetupPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + @"\Intel\Intel(R) Extreme Tuning Utility\SDK";

        static private string str_DeskTopPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);

        static private string str_StartMenuProgramPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms);

        private static void Main(string[] args)
        {
            Process[] ps = Process.GetProcessesByName("Dragon Center");
            if (ps.Length != 0)
            {
                // Only the first process with that name is stopped, and Kill returns without
                // waiting for that process to end.
                ps[0].Kill();
            }

            if (Directory.Exists(str_sourcePath + @"\driver") && Directory.Exists(str_sourcePath + @"\application"))
            {
                string cpuname = GetCPUName();
                cpuname = cpuname.ToLower();

                // The name is lowercased first, so "Intel(R) Core(TM) i7-6820HK" becomes
                // "...i7-6820hk" and passes the first test. An empty name from a failed query
                // fails every test, so only the application install runs.
                if ((cpuname.Contains("i7") && cpuname.Contains("hk")) || cpuname.Contains("i7-6700k") || cpuname.Contains("i5-6600k"))
                {
                    //installate intel extreme tool
                    Console.WriteLine("Install IntelOverclockingSdk...");
                    if (File.Exists(str_sourcePath + @"\driver\XTU-Setup-exe.exe"))
                    {
                        ExecuteShellCommand(str_sourcePath + @"\driver\XTU-Setup-exe.exe", "/install /quiet /norestart");
                        // Errors while deleting shortcuts are swallowed, so the library and
                        // application installs still run.
                        try
                        {
                            string[] files_path = Directory.GetFiles(str_DeskTopPath);
                            foreach (string filepath in files_path)
                            {
                                string filename = Path.GetFileName(filepath);
                                // The match is case-sensitive and needs both words, so "Intel(R)
                                // Extreme Tuning Utility.lnk" is deleted.
                                if (filename.Contains("Intel") && filename.Contains("Utility"))
                                {
                                    File.Delete(filepath);
                                }
                            }

                            string[] folder_path = Directory.GetDirectories(str_StartMenuProgramPath);
                            foreach (string folderpath in folder_path)
                            {
                                string filename = Path.GetFileName(folderpath);
                                if (filename.Contains("Intel") && filename.Contains("Utility"))
                                {
                                    Directory.Delete(folderpath, true);
                                }
                            }
                        }
                        catch { }
                    }

                    //Intel XTU Libarary
                    Console.WriteLine("Install Intel XTU Library...");
                    if (File.Exists(str_sourcePath + @"\driver\msiexec.exe") && File.Exists(str_sourcePath + @"\driver\setup.msi"))
                    {
                        // The MSI path is wrapped in quotes so that a startup folder with spaces
                        // stays one argument.
                        ExecuteShellCommand(str_sourcePath + @"\driver\msiexec.exe", @"/i """ + str_sourcePath + @"\driver\setup.msi"" /norestart /qn");
                    }
                }

                //install application
                Console.WriteLine("Install application...");
                if (File.Exists(str_sourcePath + @"\application\setup.exe"))
                {
                    ExecuteShellCommand(str_sourcePath + @"\application\setup.exe", "");
                }
            }
            else
                MessageBox.Show("File not found...");

            // Passing any command-line argument suppresses only this completion box, while the
            // "File not found" box above still appears.
            if (args.Length <= 0)
                MessageBox.Show("The installation is complete.");

            Environment.Exit(0);
        }

        private static string ExecuteShellCommand(string fileToExecute, string commandLine)
        {
            ProcessStartInfo processInfo = new ProcessStartInfo(fileToExecute, commandLine);
            processInfo.WindowStyle = ProcessWindowStyle.Hidden;
            Process process = Process.Start(processInfo);

            process.WaitForExit();

            // The exit code is returned as text, and Main discards it.
            return Convert.ToString(process.ExitCode);
        }

        private static string GetCPUName()
        {
            string cpuName = "";
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                // Only the first processor object is read. If the query throws, the empty string
                // comes back unchanged.
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    cpuName = Convert.ToString(queryObj["Name"]);
                    break;
                }
            }
            catch { }

            return cpuName;
        }
    }
}
