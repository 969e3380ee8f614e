/*
 * Writes a registry script with default per-user connection settings and imports it with reg.exe.
 * The script goes to a .txt file in the current directory and is copied to a .REG file. A hidden
 * reg.exe process imports that file while the method waits, and the .REG file is deleted
 * afterwards. Each step catches its own exceptions, so a failed step does not stop the later ones.
 */
namespace Cyvovo.Novapoint.Service.Client
{
    using System;
    using System.Diagnostics;
    using System.IO;

    public static class RegistryHelper
    {
        /// <summary>
        /// Returns true in every case, so the result does not show whether the import took effect.
        /// </summary>
        public static bool DefaultRegistrySettings()
        {
            try
            {
                // Removing any existing .REG file lets the File.Copy below, which does not
                // overwrite, create it.
                File.Delete("NDAPI-defaults.REG");
            }
            catch (Exception)
            {
            }

            try
            {
                // Create REG file. 
                using (StreamWriter outfile = new StreamWriter("NDAPI-defaults.txt"))
                {
                    outfile.WriteLine("Windows Registry Editor Version 5.00");
                    outfile.WriteLine("[HKEY_CURRENT_USER\\Software\\Brimeto\\Novapoint\\DCMConnect]");
                    outfile.WriteLine("\"DCMConnect19\"=dword:00000001");
                    outfile.WriteLine("\"DCMPort\"=dword:0000c000");
                }

                File.Copy("NDAPI-defaults.txt", "NDAPI-defaults.REG");
            }
            catch (Exception)
            {
            }

            // Execute REG file.
            Process myProcess = new Process();
            try
            {
                myProcess.StartInfo.FileName = "reg.exe";
                myProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                myProcess.StartInfo.CreateNoWindow = true;
                myProcess.StartInfo.UseShellExecute = false;
                string param = "import NDAPI-defaults.REG";
                myProcess.StartInfo.Arguments = param;
                myProcess.Start();
                myProcess.WaitForExit();
            }
            catch (Exception)
            {
                myProcess.Dispose();
            }

            try
            {
                File.Delete("NDAPI-defaults.REG");
            }
            catch (Exception)
            {
            }

            // Success!
            return true;
        }
    }
}
