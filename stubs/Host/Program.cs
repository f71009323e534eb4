// Stand-in for the Android host (MainActivity and MAUI's Android platform layer): starts the app headless,
// prints its screen as text after each step and takes the user's input from standard input.
namespace CybeTra.Host;

public static class Program
{
    public static int Main(string[] args)
    {
        var session = new HostSession(args.Length > 0 ? args[0] : ".cybetra-host");
        var last = Show(session.Screen, null);
        string input;
        while ((input = Console.ReadLine()) != null)
        {
            input = input.Trim();
            if (input.Length == 0)
            {
                continue;
            }

            Console.WriteLine("> " + input);
            last = Show(session.Do(input), last);
            if (input == "quit")
            {
                break;
            }
        }

        return 0;
    }

    private static string Show(string screen, string last)
    {
        Console.WriteLine(screen == last ? "(screen unchanged)" : "---" + Environment.NewLine + screen + Environment.NewLine + "---");
        return screen;
    }
}
