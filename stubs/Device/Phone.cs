// The device stand-in: does what Android's MainApplication and the phone do for the app, headless.
// It builds the app through MauiProgram, opens its window, gives the window and its pages a
// handler with a MauiContext, answers alerts as a person would tap them, and prints what the app
// shows and opens. The start program and the tests both use it.
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Handlers;

namespace CalvaNor.Device;

public sealed class Phone : IDisposable
{
    public record Alert(string Title, string Message, string? Accept, string Cancel, bool Answer);

    public MainLoop Main { get; } = new();
    public MauiApp App { get; private set; } = null!;
    public Application Application { get; private set; } = null!;
    public Window Window { get; private set; } = null!;
    public List<Alert> Alerts { get; } = [];
    public List<string> OpenedUrls { get; } = [];
    public List<Exception> Crashes { get; } = [];

    /// <summary>Answers to the next alerts with two buttons, as the person taps them; true = accept.</summary>
    public Queue<bool> Answers { get; } = new();

    public Action<string> Print { get; set; } = Console.WriteLine;

    Phone() { }

    /// <summary>Starts the app as the phone would, with the settings the start program was given.</summary>
    public static async Task<Phone> Start(string apiUrl, string videoUrl, string videoToken, Action<string>? print = null)
    {
        var phone = new Phone();
        if (print != null)
            phone.Print = print;
        phone.Main.Crashed = e => { phone.Crashes.Add(e); phone.Print("crash: " + e); };
        Config.BaseUrl = apiUrl;
        Constants.VimeoBaseUrl = videoUrl;
        Constants.ULY9GF4M7IWZB6X = videoToken;
        await phone.Main.Invoke(() => { phone.Boot(); return Task.CompletedTask; });
        return phone;
    }

    void Boot()
    {
        DispatcherProvider.SetCurrent(Main);
        var opener = new Opener(this);
        Essentials.Install(typeof(Preferences), "SetDefault", new MemoryPreferences());
        Essentials.Install(typeof(Connectivity), "SetCurrent", new Online());
        Essentials.Install(typeof(AppInfo), "SetCurrent", new Info());
        Essentials.Install(typeof(Browser), "SetDefault", opener);
        Essentials.Install(typeof(PhoneDialer), "SetDefault", opener);
        Essentials.Install(typeof(Launcher), "SetDefault", opener);
        typeof(MainThread).GetMethod("SetCustomImplementation", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)!
            .Invoke(null, [new Func<bool>(() => Main.IsMainThread), new Action<Action>(Main.Enqueue)]);

        App = MauiProgram.CreateMauiApp();
        var context = new MauiContext(new DeviceServices(App.Services, this));
        Application = (Application)App.Services.GetRequiredService<IApplication>();
        IPlatformApplication.Current = new PlatformApp(App.Services, Application);

        Window = (Window)((IApplication)Application).CreateWindow(null);
        Window.Handler = new Handler<IElement>(context);
        Window.Page!.Handler = new ViewHandler(context);
        if (Window.Page is Shell shell)
        {
            // A screen's renderer builds a tab's page when it is shown; headless, the phone does.
            void Show() => ((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();
            // On a phone a popped page leaves the window before it is told it was navigated from;
            // headless MAUI would otherwise wait for the platform to unload it.
            var stack = new List<Page>();
            shell.Navigating += (_, e) => stack = shell.Navigation.NavigationStack.OfType<Page>().ToList();
            shell.Navigated += (_, e) =>
            {
                if (e.Source is ShellNavigationSource.Pop or ShellNavigationSource.PopToRoot)
                    foreach (var page in stack.Except(shell.Navigation.NavigationStack))
                        page.SetValue(WindowKey, null);
            };
            shell.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName != nameof(Shell.CurrentState))
                    return;
                Show();
                Print("page: " + shell.CurrentState.Location);
            };
            Show();
            Print("page: " + shell.CurrentState.Location);
        }
        ((IWindow)Window).Created();
        ((IWindow)Window).Activated();
    }

    internal void Opened(string what, string target)
    {
        lock (OpenedUrls)
            OpenedUrls.Add(target);
        Print($"{what}: {target}");
    }

    Task<bool> ShowAlert(Page page, AlertArguments alert)
    {
        bool answer = alert.Accept == null || Answers.Count == 0 || Answers.Dequeue();
        Alerts.Add(new Alert(alert.Title, alert.Message, alert.Accept, alert.Cancel, answer));
        Print($"alert: {alert.Title} | {alert.Message} [{string.Join(", ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null))}] -> {(answer ? alert.Accept ?? alert.Cancel : alert.Cancel)}");
        alert.SetResult(answer);
        return Task.FromResult(answer);
    }

    static readonly BindablePropertyKey WindowKey = (BindablePropertyKey)typeof(VisualElement)
        .GetField("WindowPropertyKey", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)!.GetValue(null)!;

    public Shell Shell => (Shell)Window.Page!;

    public Page CurrentPage => Shell.CurrentPage;

    public string Route => Shell.CurrentState.Location.ToString();

    /// <summary>Runs work on the main thread, as a tap would, and waits for it.</summary>
    public Task Do(Func<Task> work) => Main.Invoke(work);

    public Task Do(Action work) => Main.Invoke(() => { work(); return Task.CompletedTask; });

    public Task<T> Read<T>(Func<T> read) => Main.Invoke(read);

    /// <summary>Waits until the condition, read on the main thread, holds; fails after the timeout.</summary>
    public async Task Until(Func<bool> condition, int seconds = 15)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (!await Read(condition))
        {
            if (DateTime.UtcNow > end)
                throw new TimeoutException("waited in vain on " + Route + ": " + string.Join(" | ", await Read(() => Texts(CurrentPage))));
            await Task.Delay(25);
        }
    }

    /// <summary>
    /// The visible elements under the root, in the order a person reads them. List rows, which only a
    /// screen's renderer builds, are built here from the list's template and items.
    /// </summary>
    public static IEnumerable<Element> Visible(Element root)
    {
        if (root is VisualElement { IsVisible: false })
            yield break;
        yield return root;
        var children = root switch
        {
            ListView list => ((ITemplatedItemsView<Cell>)list).TemplatedItems.OfType<ViewCell>().Select(c => c.View).OfType<Element>(),
            ItemsView list => Rows(list),
            _ => ((IVisualTreeElement)root).GetVisualChildren().OfType<Element>(),
        };
        foreach (var child in children.ToList())
            foreach (var e in Visible(child))
                yield return e;
    }

    static readonly ConditionalWeakTable<ItemsView, List<(object Item, View View)>> rows = new();

    /// <summary>A CollectionView's rows: one view for each item, kept while the item is in the list.</summary>
    static IEnumerable<Element> Rows(ItemsView list)
    {
        var built = rows.GetOrCreateValue(list);
        var items = list.ItemsSource?.Cast<object>().ToList() ?? [];
        foreach (var gone in built.Where(r => !items.Contains(r.Item)))
            list.RemoveLogicalChild(gone.View);
        var now = items.Select(item => (Item: item, View: built.FirstOrDefault(r => Equals(r.Item, item)).View ?? Row(list, item))).ToList();
        built.Clear();
        built.AddRange(now);
        return now.Select(r => r.View);
    }

    static View Row(ItemsView list, object item)
    {
        var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
        var view = (View)template.CreateContent();
        view.BindingContext = item;
        list.AddLogicalChild(view);
        return view;
    }

    /// <summary>What a person sees of the element: its text, a tappable image's file name in brackets, a picker's choice and items, a web view's address.</summary>
    static string? Text(Element e) => e switch
    {
        Label { FormattedText: { } formatted } => string.Concat(formatted.Spans.Select(s => s.Text)),
        Label label => label.Text,
        Button button => button.Text,
        InputView { Text: { Length: > 0 } text } input => input is Entry { IsPassword: true } ? new string('•', text.Length) : text,
        Picker picker => picker.Title + (picker.SelectedIndex < 0 ? "" : ": " + picker.Items[picker.SelectedIndex]) + (picker.Items.Count > 0 ? " (" + string.Join(", ", picker.Items) + ")" : ""),
        DatePicker date => date.Date?.ToString(date.Format),
        WebView { Source: UrlWebViewSource source } => "web: " + source.Url,
        Image or ImageButton when ImageName(((IImageSourcePart)e).Source) is { Length: > 0 } name && TapAction(e) != null => "[" + name + "]",
        _ => null,
    };

    static string ImageName(IImageSource? source) => Path.GetFileNameWithoutExtension(source switch
    {
        FileImageSource file => file.File,
        UriImageSource uri => uri.Uri?.AbsolutePath,
        _ => null,
    }) ?? "";

    /// <summary>The texts a person sees on the element: labels, spans, buttons, entries, pickers, tappable images and web views that are visible.</summary>
    public static List<string> Texts(Element root) => Visible(root).Select(Text).Where(t => !string.IsNullOrEmpty(t)).ToList()!;

    /// <summary>The tab bar's sections, where the page shows one.</summary>
    IEnumerable<ShellSection> Tabs => Shell.CurrentItem is TabBar bar && Shell.GetTabBarIsVisible(CurrentPage) ? bar.Items : [];

    /// <summary>What the screen shows: the page's texts, then the tab bar's tabs as "tab: TITLE".</summary>
    public Task<List<string>> Screen() => Read(() => Texts(CurrentPage).Concat(Tabs.Select(t => "tab: " + t.Title)).ToList());

    /// <summary>
    /// Taps the visible element that can be tapped and shows the text (`[name]` for an image), or the
    /// tab; with " #N" after the text, the Nth of them.
    /// </summary>
    public Task Tap(string text) => Do(() =>
    {
        var (shown, n) = Nth(text);
        var target = Visible(CurrentPage).Where(e => Text(e) == shown && TapAction(e) != null).Skip(n - 1).FirstOrDefault();
        if (target != null)
            TapOn(target);
        else
            Shell.CurrentItem.CurrentItem = Tabs.FirstOrDefault(t => "tab: " + t.Title == shown)
                ?? throw new InvalidOperationException("nothing that can be tapped shows " + text);
    });

    static (string Text, int N) Nth(string text) =>
        text.LastIndexOf(" #") is var at and > 0 && int.TryParse(text[(at + 2)..], out var n) ? (text[..at], n) : (text, 1);

    /// <summary>Taps the element as a finger would: the nearest button or tap gesture at or above it.</summary>
    public static void TapOn(Element target) => (TapAction(target) ?? throw new InvalidOperationException(target + " cannot be tapped"))();

    static Action? TapAction(Element target)
    {
        for (Element? e = target; e != null; e = e.Parent)
        {
            // SendClicked and SendTapped run the command and the handlers, as the platform does.
            if (e is IButtonController button and (Button { Command: not null } or ImageButton))
                return button.SendClicked;
            if ((e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap)
                return () => typeof(TapGestureRecognizer).GetMethod("SendTapped", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!
                    .Invoke(tap, [e, null]);
        }
        return null;
    }

    /// <summary>
    /// The visible element of the type named by its placeholder or title, or, where that is empty, by
    /// the text shown just before it. Elements whose name is null are passed over.
    /// </summary>
    T Named<T>(string name, Func<T, string?> own) where T : Element
    {
        string? before = null;
        foreach (var e in Visible(CurrentPage))
        {
            if (e is T field && own(field) is { } mine && (mine == "" ? before : mine) == name)
                return field;
            before = Text(e) ?? before;
        }
        throw new InvalidOperationException("no field " + name);
    }

    /// <summary>Types into the visible field named by its placeholder (or the text before it), which takes the focus.</summary>
    public Task Type(string name, string value) => Do(() =>
    {
        var entry = Named<InputView>(name, i => i.Placeholder ?? "");
        ((IView)entry).IsFocused = true;
        entry.Text = value;
    });

    /// <summary>Moves on from the field, which loses the focus.</summary>
    public Task Leave(string name) => Do(() =>
    {
        IView entry = Named<InputView>(name, i => i.Placeholder ?? "");
        entry.IsFocused = true;
        entry.IsFocused = false;
    });

    /// <summary>Chooses an item of the picker with the title, or a date (as yyyy-MM-dd) of the date picker after the text.</summary>
    public Task Pick(string name, string item) => Do(() =>
    {
        var picker = Named<View>(name, v => v is Picker p ? p.Title : v is DatePicker ? "" : null);
        if (picker is DatePicker date)
            date.Date = DateTime.ParseExact(item, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
        else if (picker is Picker list)
            list.SelectedIndex = list.Items.IndexOf(item) is var i and >= 0 ? i : throw new InvalidOperationException(name + " has no " + item);
    });

    /// <summary>Scrolls the visible lists to their end, where they ask for more items.</summary>
    public Task Scroll() => Do(() =>
    {
        foreach (var list in Visible(CurrentPage).OfType<ItemsView>().Where(l => l.RemainingItemsThreshold >= 0).ToList())
            list.SendRemainingItemsThresholdReached();
    });

    public static Element? Find(Element root, Func<Element, bool> match) => Visible(root).FirstOrDefault(match);

    public void Dispose()
    {
        Main.Stop();
        App.Dispose();
    }

    sealed class PlatformApp(IServiceProvider services, IApplication application) : IPlatformApplication
    {
        public IServiceProvider Services => services;
        public IApplication Application => application;
    }

    /// <summary>The app's services, plus MAUI's hook that shows alerts, answered by this phone.</summary>
    sealed class DeviceServices(IServiceProvider app, Phone phone) : IServiceProvider, IKeyedServiceProvider
    {
        public object? GetService(Type serviceType) => app.GetService(serviceType);

        public object? GetKeyedService(Type serviceType, object? serviceKey) =>
            serviceKey as string == "Microsoft.Maui.Controls.DisplayAlert"
                ? new Func<Page, AlertArguments, Task<bool>>(phone.ShowAlert)
                : (app as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

        public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
            GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException("no service " + serviceType);
    }

    sealed class Handler<T>(IMauiContext context) : ElementHandler<T, object>(new PropertyMapper<T, Handler<T>>()) where T : class, IElement
    {
        protected override object CreatePlatformElement() => new();

        public override void SetVirtualView(IElement view)
        {
            SetMauiContext(context);
            base.SetVirtualView(view);
        }
    }

    sealed class ViewHandler(IMauiContext context) : ViewHandler<IView, object>(new PropertyMapper<IView, ViewHandler>())
    {
        protected override object CreatePlatformView() => new();

        public override void SetVirtualView(IView view)
        {
            SetMauiContext(context);
            base.SetVirtualView(view);
        }
    }
}
