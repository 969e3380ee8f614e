using System;
using System.Windows.Forms;

namespace CivilDifferencingNavigator
{
    /// <summary>
    /// Start of the navigator. Normal mode runs the main window; Push, Pull and Revision run their one job
    /// inside the window's constructor, so no message loop is run for them.
    /// </summary>
    public static class Program
    {
        /// <summary>The process exit code (see ProgramExitCode).</summary>
        public static int ExitCode = (int)ProgramExitCode.Success;

        // Debug switches.
        public static bool IGNORE_PREFILTER = false;
        public static bool IGNORE_FILTERING = false;
        public static bool IGNORE_DISPLAYFILTER = false;
        public static bool TurnOffDeleted = false;
        public static bool DEBUG_MODE = false;

        [STAThread]
        public static int Main(string[] args)
        {
            ParseArgs parsedArgs;
            try
            {
                parsedArgs = new ParseArgs(args);
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine(ParseArgs.Usage);
                return (int)ProgramExitCode.Error;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            using (CivilDifferencingNavigatorForm form = new CivilDifferencingNavigatorForm(parsedArgs))
            {
                if (ProgramMode.Normal == parsedArgs.Mode)
                {
                    Application.Run(form);
                }
            }

            // The audit trail window keeps its bounds in the user's settings.
            Properties.Settings.Default.Save();
            return ExitCode;
        }
    }
}
