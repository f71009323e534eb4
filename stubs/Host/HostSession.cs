// Stand-in for the Android host (MainActivity and MAUI's Android platform layer): one phone running the app
// on its own main thread, taking the user's input a command at a time and showing the screen as text.
using System.Collections.Concurrent;
using System.Reflection;
using HarmonyLib;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Hosting;
using Mopups.Services;

namespace CybeTra.Host;

public sealed class HostSession
{
    private static MainLoop loop;
    private static Thread mainThread;

    private readonly BlockingCollection<(string Command, TaskCompletionSource<string> Screen)> input = new();
    private readonly Screen screen = new() { Overlays = Dialogs.Lines };
    private Window window;
    private Page first;
    private List<Page> visible = new();

    /// <summary>Starts the app as Android does (one phone a process: MAUI's platform state is static); <paramref name="folder"/> holds its preferences, secure storage and files.</summary>
    public HostSession(string folder)
    {
        var started = new TaskCompletionSource<string>();
        new Thread(() => Run(Path.GetFullPath(folder), started)) { IsBackground = true, Name = "main" }.Start();
        Screen = started.Task.GetAwaiter().GetResult();
    }

    public MauiApp App { get; private set; }

    /// <summary>The screen as it stood after the last step (at the start: the first page the window showed).</summary>
    public string Screen { get; private set; }

    /// <summary>One line of the user's input (tap TEXT, type NAME TEXT, drag ITEM to ITEM, pull [NAME], back, sleep, resume, quit; empty: only wait); returns the screen once the app settled.</summary>
    public string Do(string command)
    {
        var reply = new TaskCompletionSource<string>();
        input.Add((command, reply));
        return Screen = reply.Task.GetAwaiter().GetResult();
    }

    private void Run(string folder, TaskCompletionSource<string> started)
    {
        try
        {
            Directory.CreateDirectory(folder);
            loop = new MainLoop();
            SynchronizationContext.SetSynchronizationContext(loop);
            DispatcherProvider.SetCurrent(new HostDispatcher(loop));
            DependencyService.Register<Microsoft.Maui.Controls.Internals.IFontNamedSizeService, HostFontNamedSizes>();
            var version = typeof(App).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion.Split('+')[0] ?? "1.0.0";
            Essentials.Install(folder, version);
            PatchMainThread();

            App = MauiProgram.CreateMauiApp();
            var application = (IApplication)App.Services.GetRequiredService<IApplication>();
            ((Application)application).DescendantAdded += (_, e) => first ??= e.Element is Page page && page.GetType().Assembly == typeof(App).Assembly ? page : null;
            window = (Window)application.CreateWindow(new ActivationState(new MauiContext(App.Services)));
            ((IWindow)window).Created();
            ((IWindow)window).Activated();
        }
        catch (Exception e)
        {
            started.SetException(e);
            return;
        }

        // The first page the window showed (the splash), however briefly.
        started.SetResult(screen.Render(first ?? window.Page));
        while (true)
        {
            // Between the user's steps the main thread goes on running what was posted to it (awaited delays, timers); the user acts on the screen as it is then.
            (string Command, TaskCompletionSource<string> Screen) next;
            while (!input.TryTake(out next))
            {
                loop.RunUntilIdle(TimeSpan.FromMilliseconds(50), TimeSpan.FromMilliseconds(50));
            }

            var (command, reply) = next;
            Render();
            var verb = command.Split(' ', 2)[0];
            var rest = command.Length > verb.Length ? command[(verb.Length + 1)..] : "";
            var done = verb switch
            {
                "tap" => Dialogs.Answer(rest) || screen.Tap(rest),
                "type" => rest.Split(' ', 2) is var parts && screen.Type(parts[0], parts.Length == 2 ? parts[1] : ""),
                "drag" => rest.Split(" to ", 2) is { Length: 2 } ends && screen.Drag(ends[0], ends[1]),
                "back" => Back(),
                "pull" => screen.Pull(rest),
                "sleep" => Lifecycle(w => { w.Deactivated(); w.Stopped(); }),
                "resume" => Lifecycle(w => { w.Resumed(); w.Activated(); }),
                "quit" => Lifecycle(w => { w.Deactivated(); w.Stopped(); w.Destroying(); }),
                "" => true,
                _ => false
            };
            if (!done)
            {
                Console.WriteLine($"(nothing to {verb} {rest})".Replace("  ", " "));
            }

            reply.SetResult(Settle());
        }
    }

    /// <summary>Lets the app settle, telling pages that came into view or left it as the platform does, then reads the screen.</summary>
    private string Settle()
    {
        for (var i = 0; i < 10; i++)
        {
            loop.RunUntilIdle(TimeSpan.FromMilliseconds(700), TimeSpan.FromSeconds(60));
            var shown = Shown(window.Page).ToList();
            if (shown.SequenceEqual(visible))
            {
                break;
            }

            foreach (var page in visible.Except(shown).Reverse())
            {
                page.SendDisappearing();
            }

            foreach (var page in shown.Except(visible))
            {
                page.SendAppearing();
            }

            visible = shown;
        }

        return Render();
    }

    private string Render() => screen.Render(window, MopupService.Instance.PopupStack.Cast<Page>().ToList());

    /// <summary>The pages in view: the window's page, through tabs, navigation stacks and modal pages.</summary>
    private static IEnumerable<Page> Shown(Page root)
    {
        var page = CybeTra.Host.Screen.Top(root);
        while (page != null)
        {
            yield return page;
            page = page is NavigationPage navigation ? navigation.CurrentPage
                : page is TabbedPage tabs ? tabs.CurrentPage
                : null;
        }
    }

    /// <summary>The hardware back button: the browser or the top popup first, else the window's page.</summary>
    private bool Back()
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

        if (!((IWindow)window).BackButtonClicked())
        {
            Console.WriteLine("(back leaves the app)");
        }

        return true;
    }

    private bool Lifecycle(Action<IWindow> action)
    {
        action(window);
        return true;
    }

    /// <summary>MAUI's MainThread has no platform implementation on plain .NET and no setter: the host supplies Android's.</summary>
    private static void PatchMainThread()
    {
        mainThread = Thread.CurrentThread;
        var harmony = new Harmony("cybetra.host");
        harmony.Patch(AccessTools.PropertyGetter(typeof(MainThread), nameof(MainThread.IsMainThread)), prefix: new HarmonyMethod(typeof(HostSession), nameof(IsMainThread)));
        harmony.Patch(AccessTools.Method(typeof(MainThread), nameof(MainThread.BeginInvokeOnMainThread)), prefix: new HarmonyMethod(typeof(HostSession), nameof(BeginInvokeOnMainThread)));
    }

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

/// <summary>Android's named font sizes (FontSize="Subtitle" and the like), as the platform layer registers them.</summary>
internal sealed class HostFontNamedSizes : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10, NamedSize.Medium => 17, NamedSize.Large => 22, NamedSize.Body or NamedSize.Subtitle => 16,
        NamedSize.Caption => 12, NamedSize.Header => 96, NamedSize.Title => 24, _ => 14
    };
}
