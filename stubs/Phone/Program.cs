// The phone as a program: `dotnet run --project stubs/Phone [-- --storage DIR]`; then type
// commands (tap NAME, type NAME TEXT, pick NAME INDEX, back, menu, answer TEXT, set NAME VALUE, wait TEXT, quit).
using System;
using System.IO;

namespace StandIn
{
    static class Program
    {
        static void Main(string[] args)
        {
            int at = Array.IndexOf(args, "--storage");
            string storage = at >= 0 ? args[at + 1] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mypower-phone");
            var environment = new System.Collections.Generic.Dictionary<string, string>();
            foreach (System.Collections.DictionaryEntry e in Environment.GetEnvironmentVariables())
                if (((string)e.Key).StartsWith("MYPOWER_")) environment[(string)e.Key] = (string)e.Value;
            using (var phone = Phone.Boot(storage, environment))
            {
                Console.Write(phone.Screen);
                string line;
                while (phone.Ended == null && (line = Console.ReadLine()) != null)
                {
                    Console.Write(phone.Do(line));
                    Console.WriteLine();
                }
            }
        }
    }
}
