// Stand-in for the Android host (MainActivity and MAUI's Android platform layer): starts the app headless,
// prints its screen as text after each step and takes the user's input from standard input.
using System.Reflection;
using HarmonyLib;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Mopups.Services;

namespace CybeTra.Host;

public static class Program
{
    private static MainLoop loop;

    public static int Main(string[] args)
    {
        var folder = Path.GetFullPath(args.Length > 0 ? args[0] : ".cybetra-host");
        Directory.CreateDirectory(folder);

        loop = new MainLoop();
        SynchronizationContext.SetSynchronizationContext(loop);
        var dispatcher = new HostDispatcher(loop);
        DispatcherProvider.SetCurrent(dispatcher);
        var version = typeof(App).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion.Split('+')[0] ?? "1.0.0";
        Essentials.Install(folder, version);
        PatchMainThread();

        Window window = null;
        var screen = new Screen { Overlays = Dialogs.Lines };
        loop.Post(_ =>
        {
            var mauiApp = MauiProgram.CreateMauiApp();
            var application = (IApplication)mauiApp.Services.GetRequiredService<IApplication>();
            window = (Window)application.CreateWindow(new ActivationState(new MauiContext(mauiApp.Services)));
            ((IWindow)window).Created();
            ((IWindow)window).Activated();
        }, null);

        var last = Settle(screen, () => window);
        string input;
        while ((input = Console.ReadLine()) != null)
        {
            input = input.Trim();
            if (input.Length == 0)
            {
                continue;
            }

            Console.WriteLine("> " + input);
            if (input == "quit")
            {
                break;
            }

            var verb = input.Split(' ', 2)[0];
            var rest = input.Length > verb.Length ? input[(verb.Length + 1)..] : "";
            loop.Post(_ =>
            {
                var done = verb switch
                {
                    "tap" => Dialogs.Answer(rest) || screen.Tap(rest),
                    "type" => rest.Split(' ', 2) is var parts && screen.Type(parts[0], parts.Length == 2 ? parts[1] : ""),
                    "back" => Back(window),
                    "sleep" => Lifecycle(window, w => { w.Deactivated(); w.Stopped(); }),
                    "resume" => Lifecycle(window, w => { w.Resumed(); w.Activated(); }),
                    _ => false
                };
                if (!done)
                {
                    Console.WriteLine($"(nothing to {verb} {rest})".Replace("  ", " "));
                }
            }, null);
            last = Settle(screen, () => window, last);
        }

        loop.Post(_ => Lifecycle(window, w => { w.Deactivated(); w.Stopped(); w.Destroying(); }), null);
        loop.RunUntilIdle(TimeSpan.FromMilliseconds(200), TimeSpan.FromSeconds(5));
        return 0;
    }

    /// <summary>Lets the app settle, then prints the screen when it changed.</summary>
    private static string Settle(Screen screen, Func<Window> window, string last = null)
    {
        loop.RunUntilIdle(TimeSpan.FromMilliseconds(700), TimeSpan.FromSeconds(60));
        var text = "";
        loop.Send(_ => text = screen.Render(window(), MopupService.Instance.PopupStack.Cast<Page>().ToList()), null);
        Console.WriteLine(text == last ? "(screen unchanged)" : "---" + Environment.NewLine + text + Environment.NewLine + "---");
        return text;
    }

    /// <summary>The hardware back button: the top popup first, else the window's page.</summary>
    private static bool Back(Window window)
    {
        if (HostWebAuthenticator.Open is { } browser)
        {
            browser.Cancel();
            return true;
        }

        if (MopupService.Instance.PopupStack.Count > 0)
        {
            var popup = MopupService.Instance.PopupStack[^1];
            if (!popup.SendBackButtonPressed())
            {
                MopupService.Instance.PopAsync();
            }

            return true;
        }

        if (((IWindow)window).BackButtonClicked())
        {
            return true;
        }

        Console.WriteLine("(back leaves the app)");
        return true;
    }

    private static bool Lifecycle(Window window, Action<IWindow> action)
    {
        action(window);
        return true;
    }

    private static Thread mainThread;

    /// <summary>MAUI's MainThread has no platform implementation on plain .NET and no setter: the host supplies Android's.</summary>
    private static void PatchMainThread()
    {
        mainThread = Thread.CurrentThread;
        var harmony = new Harmony("cybetra.host");
        harmony.Patch(AccessTools.PropertyGetter(typeof(MainThread), nameof(MainThread.IsMainThread)), prefix: new HarmonyMethod(typeof(Program), nameof(IsMainThread)));
        harmony.Patch(AccessTools.Method(typeof(MainThread), nameof(MainThread.BeginInvokeOnMainThread)), prefix: new HarmonyMethod(typeof(Program), nameof(BeginInvokeOnMainThread)));
        if (Environment.GetEnvironmentVariable("HOST_DEBUG") == "1") harmony.Patch(AccessTools.Method(typeof(CybeTra.Core.Services.DiagnosticsService), "TrackError"), prefix: new HarmonyMethod(typeof(Program), nameof(DebugError)));
    }

    private static void DebugError(Exception exception) => Console.WriteLine("#ERR " + exception);

    private static bool IsMainThread(ref bool __result)
    {
        __result = Thread.CurrentThread == mainThread;
        return false;
    }

    private static bool BeginInvokeOnMainThread(Action action)
    {
        if (Thread.CurrentThread == mainThread)
        {
            action();
        }
        else
        {
            loop.Post(_ => action(), null);
        }

        return false;
    }
}
