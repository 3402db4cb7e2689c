using System;
using System.Collections.Generic;

namespace Welneza
{
    /// <summary>
    /// The switches of a command line: each name without its prefix ("-", "--" or "/") maps to the
    /// argument that follows it, or to "" when the next argument is another switch or there is none.
    /// Example: "-b -h 1234" gives b → "" and h → "1234".
    /// </summary>
    public class CommandArgs
    {
        public Dictionary<string, string> ArgPairs = new Dictionary<string, string>();
    }

    public static class CommandLine
    {
        public static CommandArgs Parse(string[] args)
        {
            CommandArgs commandArgs = new CommandArgs();
            string name = null;
            foreach (string arg in args)
            {
                if (arg.StartsWith("-") || arg.StartsWith("/"))
                {
                    name = arg.TrimStart('-', '/');
                    commandArgs.ArgPairs[name] = "";
                }
                else if (name != null)
                {
                    commandArgs.ArgPairs[name] = arg;
                    name = null;
                }
            }
            return commandArgs;
        }
    }
}
