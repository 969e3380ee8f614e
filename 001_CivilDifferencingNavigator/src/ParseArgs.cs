using System;

namespace CivilDifferencingNavigator
{
    /// <summary>
    /// The command line: [/mode:normal|push|pull|revision] [/app:FILE] [/icm:FILE] ('-' may stand for '/';
    /// a mode may also be given by its number 0-3).
    /// </summary>
    public class ParseArgs
    {
        public const string Usage = "Usage: CivilDifferencingNavigator.exe [/mode:normal|push|pull|revision] [/app:APPLICATION.dgn] [/icm:CONSENSUS.icm.dgn]";

        public ProgramMode Mode { get; set; }
        public string AppRepoFile { get; set; }
        public string IcmRepoFile { get; set; }

        /// <summary>Normal mode, no files.</summary>
        public ParseArgs()
        {
            Mode = ProgramMode.Normal;
            AppRepoFile = String.Empty;
            IcmRepoFile = String.Empty;
        }

        /// <summary>Parses the command line; throws ArgumentException on an argument it does not know.</summary>
        public ParseArgs(string[] args) : this()
        {
            foreach (string arg in args ?? new string[0])
            {
                int colon = arg.IndexOf(':');
                if (arg.Length < 2 || (arg[0] != '/' && arg[0] != '-') || colon < 0)
                    throw new ArgumentException("Unknown argument: " + arg);

                string name = arg.Substring(1, colon - 1).ToLowerInvariant();
                string value = arg.Substring(colon + 1);
                switch (name)
                {
                    case "mode":
                        ProgramMode mode;
                        if (!Enum.TryParse(value, true, out mode) || !Enum.IsDefined(typeof(ProgramMode), mode))
                            throw new ArgumentException("Unknown mode: " + value);
                        Mode = mode;
                        break;
                    case "app":
                        AppRepoFile = value;
                        break;
                    case "icm":
                        IcmRepoFile = value;
                        break;
                    default:
                        throw new ArgumentException("Unknown argument: " + arg);
                }
            }
        }
    }
}
