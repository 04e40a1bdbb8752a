using System;

namespace Example
{
    /// <summary>The start: `dotnet run --project example -- [DATA_FOLDER]`, then commands on stdin.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Host host = new Host(args.Length > 0 ? args[0] : "data", Console.Out);
            host.Run(Console.In);
            return 0;
        }
    }
}
