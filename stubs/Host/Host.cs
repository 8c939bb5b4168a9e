// Stand-in for Android and its screen: it starts the real app through MauiProgram.CreateMauiApp()
// and App's window, gives the window, its Shell and each page a handler without a platform view,
// prints every screen the app shows as text and takes typed commands (README: "Try it").
using System.Reflection;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using WaiterApp;

namespace WaiterHost;

public sealed class Host
{
    public MainLoop Loop { get; } = new();
    public SwitchedConnectivity Net { get; } = new();
    public MauiApp App { get; private set; } = null!;
    public Window Window { get; private set; } = null!;
    /// <summary>The last screen printed.</summary>
    public string Screen { get; private set; } = "";

    readonly TextWriter _out;
    HostContext _context = null!;
    TaskCompletionSource<string>? _dialog;
    volatile bool _dirty;

    Host(TextWriter output) => _out = output;

    /// <summary>The device's set-up, the app's start and its first screen.</summary>
    public static Host Start(string prefsPath, TextWriter? output = null)
    {
        var host = new Host(output ?? Console.Out);
        Essentials.Install(host.Loop, new FilePreferences(prefsPath), host.Net, new PrintedVibration());
        host.Loop.Invoke(() => { host.Launch(); return 0; });
        new Thread(host.Watch) { IsBackground = true }.Start();
        return host;
    }

    void Launch()
    {
        App = MauiProgram.CreateMauiApp();
        _context = new HostContext(App.Services, AlertAsync, ActionSheetAsync);
        var application = App.Services.GetRequiredService<IApplication>();
        ((Element)application).Handler = new HostHandler(_context);
        Window = (Window)application.CreateWindow(null);
        Window.Handler = new HostHandler(_context);
        var shell = (Shell)Window.Page!;
        shell.Handler = new HostHandler(_context);
        // A page is made when the screen is drawn, so the navigation ends only after that.
        shell.Navigating += (_, _) => _dirty = true;
        shell.Navigated += (_, _) => _dirty = true;
        ((IWindow)Window).Created();
        ((IWindow)Window).Activated();
        _dirty = true;   // the first print makes the first page
    }

    /// <summary>The page on screen, made and handled as the platform would.</summary>
    public Page CurrentPage()
    {
        var shell = (Shell)Window.Page!;
        var section = shell.CurrentItem.CurrentItem;
        var page = ((IShellContentController)section.CurrentItem).GetOrCreateContent();
        page = section.Stack.LastOrDefault() ?? page;
        page.Handler ??= new HostHandler(_context);
        return page;
    }

    // Prints the screen once a navigation has settled.
    void Watch()
    {
        while (true)
        {
            Thread.Sleep(100);
            if (_dirty && _dialog == null && Loop.IsIdle(300))
            {
                _dirty = false;
                Show();
            }
        }
    }

    /// <summary>Waits until the main thread has nothing left to do and a new screen is printed.</summary>
    public void Settle(int maxMs = 10000)
    {
        var end = Environment.TickCount64 + maxMs;
        Thread.Sleep(50);
        while ((!Loop.IsIdle(300) || _dirty) && _dialog == null && Environment.TickCount64 < end) Thread.Sleep(50);
    }

    // ── Commands ──

    /// <summary>Runs one typed line: a command, or the answer to the dialog on screen.</summary>
    public void Run(string line)
    {
        line = line.Trim();
        if (line == "") return;
        if (_dialog is { } dialog) { _dialog = null; dialog.SetResult(line); Settle(); Show(); return; }
        var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        var rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait": Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest, System.Globalization.CultureInfo.InvariantCulture))); return;
            case "net": Loop.Invoke(() => { Net.Set(rest == "on"); return 0; }); Say($"[network {rest}]"); break;
            case "show": Loop.Invoke(() => { Print(); return 0; }); return;
            case "type": Loop.Invoke(() => { Type(rest); return 0; }); Settle(); return;
            case "back": Loop.Invoke(() => Shell.Current.GoToAsync("..")); break;
            case "pick": Loop.Invoke(() => { Pick(int.Parse(rest)); return 0; }); break;
            case "tap": Loop.Invoke(() => { Tap(rest); return 0; }); break;
            default: Say($"? unknown command: {line}"); return;
        }
        Settle();
        Show();
    }

    // Prints the screen when it has changed.
    void Show()
    {
        if (_dialog == null) Loop.Invoke(() => { Print(onlyIfChanged: true); return 0; });
    }

    void Pick(int row)
    {
        var list = Find<CollectionView>(CurrentPage(), _ => true) ?? throw new InvalidOperationException("no list on this page");
        list.SelectedItem = Items(list)[row - 1];
    }

    // "tap NAME" or "tap N NAME": a Button, a tap gesture or an Entry's Completed, on the page or in row N.
    void Tap(string args)
    {
        var (scope, name) = Target(args);
        var view = Named(scope, name) ?? throw new InvalidOperationException($"nothing named {name}");
        if (view is Button button)
        {
            if (!button.IsEnabled) { Say($"({name} is disabled)"); return; }
            ((IButton)button).Clicked();
        }
        else if (view is Entry entry) ((IEntry)entry).Completed();
        else foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
            typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!
                .Invoke(tap, [view, null]);
    }

    // "type NAME TEXT" or "type N NAME TEXT"
    void Type(string args)
    {
        var parts = args.Split(' ', 3);
        var rowFirst = int.TryParse(parts[0], out _);
        var target = rowFirst ? $"{parts[0]} {parts[1]}" : parts[0];
        var text = rowFirst ? (parts.Length > 2 ? parts[2] : "") : args[Math.Min(args.Length, parts[0].Length + 1)..];
        var (scope, name) = Target(target);
        if (Named(scope, name) is not Entry entry) throw new InvalidOperationException($"no entry named {name}");
        entry.Text = text;
    }

    (Element scope, string name) Target(string args)
    {
        var parts = args.Split(' ', 2);
        if (parts.Length == 2 && int.TryParse(parts[0], out var row))
        {
            var list = Find<CollectionView>(CurrentPage(), _ => true) ?? throw new InvalidOperationException("no list on this page");
            return (Row(list, Items(list)[row - 1]), parts[1]);
        }
        return (CurrentPage(), args);
    }

    // An element by its x:Name, else a Button whose text starts with the name (a chip).
    static View? Named(Element scope, string name) =>
        Find<View>(scope, v => v.StyleId == name) ?? Find<Button>(scope, b => b.Text?.StartsWith(name) == true);

    static T? Find<T>(Element root, Func<T, bool> match) where T : Element
    {
        if (root is T t && match(t)) return t;
        if (root is VisualElement { IsVisible: false } || root is ItemsView) return null;
        foreach (var child in ((IVisualTreeElement)root).GetVisualChildren().OfType<Element>())
            if (Find(child, match) is T found) return found;
        return null;
    }

    static List<object> Items(ItemsView list) => list.ItemsSource?.Cast<object>().ToList() ?? new();

    // A row of a list, made from its ItemTemplate as the platform would.
    static View Row(ItemsView list, object item)
    {
        var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
        var view = (View)template.CreateContent();
        view.BindingContext = item;
        return view;
    }

    // ── The screen ──

    void Print(bool onlyIfChanged = false)
    {
        var page = CurrentPage();
        var text = new StringBuilder($"┌─ {page.GetType().Name}{(string.IsNullOrEmpty(page.Title) ? "" : " · " + page.Title)}\n");
        Draw(page, text, "│ ");
        text.Append("└─");
        if (onlyIfChanged && Screen == text.ToString()) return;
        Screen = text.ToString();
        Say(Screen);
    }

    static void Draw(Element element, StringBuilder text, string indent)
    {
        if (element is VisualElement { IsVisible: false }) return;
        switch (element)
        {
            case Label label when !string.IsNullOrEmpty(label.Text): text.Append(indent).Append(label.Text).Append('\n'); return;
            case Entry entry: text.Append(indent).Append($"{entry.StyleId} = {entry.Text}\n"); return;
            case Button button: text.Append(indent).Append($"{button.StyleId} [{button.Text}]\n".TrimStart()); return;
            case ItemsView list:
                var items = Items(list);
                for (var i = 0; i < items.Count; i++)
                {
                    var row = new StringBuilder();
                    Draw(Row(list, items[i]), row, "");
                    text.Append(indent).Append($"{i + 1}. ").Append(row.ToString().TrimEnd('\n').Replace("\n", " | ")).Append('\n');
                }
                if (items.Count == 0) text.Append(indent).Append("(empty list)\n");
                return;
        }
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
            Draw(child, text, indent);
    }

    void Say(string text) { lock (_out) _out.WriteLine(text); }

    // ── Dialogs: printed, answered by the next typed line ──

    Task<bool> AlertAsync(Page page, AlertArguments args)
    {
        Say($"[alert] {args.Title}: {args.Message}  ({string.Join(" / ", new[] { args.Accept, args.Cancel }.Where(b => b != null))})");
        return Ask().ContinueWith(t => args.Accept != null &&
            (t.Result.Equals(args.Accept, StringComparison.OrdinalIgnoreCase) || t.Result is "y" or "yes"));
    }

    Task<string> ActionSheetAsync(Page page, ActionSheetArguments args)
    {
        var buttons = args.Buttons.ToList();
        Say($"[choose] {args.Title}: {string.Join("  ", buttons.Select((b, i) => $"{i + 1}) {b}"))}  ({args.Cancel})");
        return Ask().ContinueWith(t => int.TryParse(t.Result, out var n) && n >= 1 && n <= buttons.Count ? buttons[n - 1]
            : buttons.FirstOrDefault(b => b.Equals(t.Result, StringComparison.OrdinalIgnoreCase)) ?? args.Cancel);
    }

    Task<string> Ask()
    {
        var answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        _dialog = answer;
        return answer.Task;
    }
}

/// <summary>The host's IMauiContext: the app's services and the two dialog services MAUI looks up by key.</summary>
sealed class HostContext(IServiceProvider app, Func<Page, AlertArguments, Task<bool>> alert,
    Func<Page, ActionSheetArguments, Task<string>> actionSheet) : IMauiContext, IKeyedServiceProvider
{
    public IServiceProvider Services => this;
    public IMauiHandlersFactory Handlers => app.GetRequiredService<IMauiHandlersFactory>();
    public object? GetService(Type serviceType) => app.GetService(serviceType);

    public object? GetKeyedService(Type serviceType, object? serviceKey) => serviceKey switch
    {
        "Microsoft.Maui.Controls.DisplayAlert" => alert,
        "Microsoft.Maui.Controls.DisplayActionSheet" => actionSheet,
        _ => (app as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey)
    };

    public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
        GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"no service {serviceType} keyed {serviceKey}");
}

/// <summary>A handler without a platform view.</summary>
sealed class HostHandler(IMauiContext context) : IViewHandler
{
    public IMauiContext? MauiContext { get; private set; } = context;
    public object? PlatformView => null;
    public IElement? VirtualView { get; private set; }
    IView? IViewHandler.VirtualView => VirtualView as IView;
    public bool HasContainer { get; set; }
    public object? ContainerView => null;
    public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;
    public void SetVirtualView(IElement view) => VirtualView = view;
    public void UpdateValue(string property) { }
    public void Invoke(string command, object? args = null) { }
    public void DisconnectHandler() => VirtualView = null;
    public Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;
    public void PlatformArrange(Rect frame) { }
}
