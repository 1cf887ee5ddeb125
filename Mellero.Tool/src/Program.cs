/*
 * Opens the system-information dialog modally, in the mode named by the first argument (an exact
 * Mode name, which Enum.Parse requires), or in STANDALONE when there is no argument.
 */
using System;

namespace Mellero.Tool
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            var mode = args.Length > 0 ? (SystemInfo.Mode)Enum.Parse(typeof(SystemInfo.Mode), args[0]) : SystemInfo.Mode.STANDALONE;
            new SystemInfo(mode).ShowDialog();
        }
    }
}
