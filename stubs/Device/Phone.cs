// The device stand-in: does what Android's MainApplication and the phone do for the app, headless.
// It builds the app through MauiProgram, opens its window, gives the window and its pages a
// handler with a MauiContext, answers alerts as a person would tap them, and prints what the app
// shows and opens. The start program and the tests both use it.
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

    /// <summary>The texts a person sees on the element: labels, spans, buttons and entries that are visible.</summary>
    public static List<string> Texts(Element root)
    {
        var texts = new List<string>();
        void Walk(Element e)
        {
            if (e is VisualElement { IsVisible: false })
                return;
            switch (e)
            {
                case Label { FormattedText: { } formatted }:
                    texts.Add(string.Concat(formatted.Spans.Select(s => s.Text)));
                    break;
                case Label label when !string.IsNullOrEmpty(label.Text):
                    texts.Add(label.Text);
                    break;
                case Button button when !string.IsNullOrEmpty(button.Text):
                    texts.Add(button.Text);
                    break;
                case InputView input when !string.IsNullOrEmpty(input.Text):
                    texts.Add(input is Entry { IsPassword: true } ? new string('•', input.Text.Length) : input.Text);
                    break;
            }
            foreach (var child in ((IVisualTreeElement)e).GetVisualChildren().OfType<Element>())
                Walk(child);
        }
        Walk(root);
        return texts;
    }

    public Task<List<string>> Screen() => Read(() => Texts(CurrentPage));

    /// <summary>Taps the visible element showing the text: a button, or a view with a tap gesture.</summary>
    public Task Tap(string text) => Do(() =>
    {
        var target = Find(CurrentPage, e => e switch
        {
            Button b => b.Text == text,
            Label l => (l.Text ?? string.Concat(l.FormattedText?.Spans.Select(s => s.Text) ?? [])) == text,
            _ => false
        }) ?? throw new InvalidOperationException("nothing shows " + text);
        TapOn(target);
    });

    /// <summary>Taps the element as a finger would: the nearest button or tap gesture at or above it.</summary>
    public static void TapOn(Element target)
    {
        for (Element? e = target; e != null; e = e.Parent)
        {
            if (e is Button { Command: { } command } button)
            {
                command.Execute(button.CommandParameter);
                return;
            }
            if ((e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap)
            {
                // SendTapped runs the gesture's command and its Tapped handlers, as the platform does.
                typeof(TapGestureRecognizer).GetMethod("SendTapped", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!
                    .Invoke(tap, [e, null]);
                return;
            }
        }
        throw new InvalidOperationException(target + " cannot be tapped");
    }

    /// <summary>Types into the visible entry whose placeholder is the given one.</summary>
    public Task Type(string placeholder, string value) => Do(() =>
    {
        var entry = (InputView?)Find(CurrentPage, e => e is InputView i && i.Placeholder == placeholder)
            ?? throw new InvalidOperationException("no field " + placeholder);
        entry.Text = value;
    });

    public static Element? Find(Element root, Func<Element, bool> match)
    {
        if (root is VisualElement { IsVisible: false })
            return null;
        if (match(root))
            return root;
        return ((IVisualTreeElement)root).GetVisualChildren().OfType<Element>().Select(c => Find(c, match)).FirstOrDefault(f => f != null);
    }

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
