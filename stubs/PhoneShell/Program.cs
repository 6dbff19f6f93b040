// Stand-in for the phone starting the app: reads the options, then runs the shell on the standard
// input and output until the input ends, `quit`, or the app closes.
//   dotnet run --project stubs/PhoneShell [-- --app Scout --page /MainPage.xaml --timeout 10]
using System;
using System.Globalization;

namespace PhoneShell
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string app = "Scout";
            string page = "/MainPage.xaml";
            double timeout = 10;
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                if (args[i] == "--app" && value != null) app = args[++i];
                else if (args[i] == "--page" && value != null) page = args[++i];
                else if (args[i] == "--timeout" && value != null && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out timeout)) i++;
                else
                {
                    Console.Error.WriteLine("usage: PhoneShell [--app <AssemblyName>] [--page <uri>] [--timeout <seconds>]");
                    return 2;
                }
            }
            var shell = new Shell(app, null, page) { Timeout = TimeSpan.FromSeconds(timeout), Echo = Console.IsInputRedirected };
            return shell.Run(Console.In, Console.Out) ? 0 : 1;
        }
    }
}
