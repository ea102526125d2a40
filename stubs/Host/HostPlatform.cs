// Stands in for Forms.Init and the page renderers of the WPF / Android platforms: UI thread, page lifecycle, dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace LannoTix.Host
{
    /// <summary>A dialog the app shows (alert, action sheet or prompt), waiting for the user's answer.</summary>
    public sealed class HostDialog
    {
        internal HostDialog(string title, string message, Action<string> reply, IEnumerable<string> buttons)
        {
            Title = title;
            Message = message;
            Reply = reply;
            Buttons = buttons.Where(b => b != null).ToList();
        }

        public string Title { get; }

        public string Message { get; }

        public IReadOnlyList<string> Buttons { get; }

        public bool IsAnswered { get; internal set; }

        internal Action<string> Reply { get; }
    }

    public static class HostPlatform
    {
        private static readonly object _gate = new object();
        private static readonly List<HostDialog> _dialogs = new List<HostDialog>();
        private static readonly HashSet<NavigationPage> _navigationPages = new HashSet<NavigationPage>();
        private static HostServices _services;

        public static UiLoop Loop { get; private set; }

        public static TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>Set when the app asks to quit (Application.Quit).</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>
        /// What Forms.Init does, before any Application exists. Can be called again: it only changes the platform and idiom.
        /// </summary>
        public static void Init(string runtimePlatform = Device.WPF, TargetIdiom idiom = TargetIdiom.Desktop)
        {
            lock (_gate)
            {
                if (Loop == null)
                {
                    Loop = new UiLoop();
                    Device.PlatformServices = _services = new HostServices(Loop);
                    Device.Info = new HostDeviceInfo();
                    DependencyService.Register<ISystemResourcesProvider, HostResources>();
                    MessagingCenter.Subscribe<Page, AlertArguments>(_gate, Page.AlertSignalName, (p, a) =>
                        Show(a.Title, a.Message, s => a.SetResult(Is(s, a.Accept)), a.Accept, a.Cancel));
                    MessagingCenter.Subscribe<Page, ActionSheetArguments>(_gate, Page.ActionSheetSignalName, (p, a) =>
                    {
                        var buttons = a.Buttons.Append(a.Destruction).Append(a.Cancel).ToArray();
                        Show(a.Title, null, s => a.SetResult(buttons.FirstOrDefault(b => Is(s, b)) ?? s), buttons);
                    });
                    MessagingCenter.Subscribe<Page, PromptArguments>(_gate, Page.PromptSignalName, (p, a) =>
                        Show(a.Title, a.Message, s => a.SetResult(Is(s, a.Cancel) ? null : s), a.Accept, a.Cancel));
                }
                _services.RuntimePlatform = runtimePlatform;
                Device.SetIdiom(idiom);
            }
        }

        /// <summary>Starts <paramref name="action"/> on the UI thread; the task ends when the action's task ends.</summary>
        public static Task<T> Invoke<T>(Func<Task<T>> action)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Loop.Post(async _ =>
            {
                try
                {
                    done.SetResult(await action());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }, null);
            return done.Task;
        }

        /// <summary>Runs <paramref name="action"/> on the UI thread and waits for it, rethrowing its exception.</summary>
        public static T Run<T>(Func<Task<T>> action)
        {
            var task = Invoke(action);
            if (Task.WaitAny(new Task[] { task }, Timeout) < 0)
            {
                throw new TimeoutException("UI action still running after " + Timeout);
            }
            return task.GetAwaiter().GetResult();
        }

        public static void Run(Func<Task> action) => Run(async () =>
        {
            await action();
            return 0;
        });

        public static void Run(Action action) => Run(() =>
        {
            action();
            return Task.FromResult(0);
        });

        /// <summary>
        /// Waits until the UI thread has had nothing to do for a moment and no handler is still running (unless it waits
        /// for a dialog, the phone's permission dialog too); false after <paramref name="max"/> milliseconds.
        /// </summary>
        public static bool Idle(int max = 5000)
        {
            var end = Environment.TickCount64 + max;
            while (Environment.TickCount64 < end)
            {
                if (Loop.Pending == 0 && Environment.TickCount64 - Loop.LastWork >= 100 && (Loop.AsyncVoid == 0 || Dialog != null || AndroidStandIn.AndroidDevice.PermissionRequests.Count > 0))
                {
                    return true;
                }
                System.Threading.Thread.Sleep(10);
            }
            return false;
        }

        /// <summary>
        /// Creates the app on the UI thread and plays the platform's part for it: IsPlatformEnabled on every element,
        /// OnStart, then Appearing/Disappearing on start, navigation, modals and MainPage replacement.
        /// </summary>
        public static Application Start(Func<Application> create)
        {
            Application app = null;
            void Show()
            {
                app = create();
                Adopt(app.MainPage);
                app.DescendantAdded += (s, e) => Attach(e.Element);
                app.ModalPushed += (s, e) =>
                {
                    var stack = app.NavigationProxy.ModalStack;
                    Adopt(e.Modal);
                    e.Modal.DescendantAdded += (s2, d) => Attach(d.Element);
                    (stack.Count > 1 ? stack[stack.Count - 2] : app.MainPage).SendDisappearing();
                    e.Modal.SendAppearing();
                };
                app.ModalPopped += (s, e) =>
                {
                    e.Modal.SendDisappearing();
                    TopPage.SendAppearing();
                };
                app.PropertyChanging += (s, e) =>
                {
                    if (e.PropertyName == nameof(Application.MainPage))
                    {
                        app.MainPage?.SendDisappearing();
                    }
                };
                app.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(Application.MainPage))
                    {
                        Adopt(app.MainPage);
                        app.MainPage?.SendAppearing();
                    }
                };
                app.SendStart();
                app.MainPage?.SendAppearing();
            }
            if (Loop.IsCurrent)
            {
                Show();
            }
            else
            {
                Run(Show);
            }
            return app;
        }

        /// <summary>The top modal page, else MainPage.</summary>
        public static Page TopPage => Application.Current?.NavigationProxy.ModalStack.LastOrDefault() ?? Application.Current?.MainPage;

        /// <summary>The page the user looks at: the top page, through navigation pages and other containers.</summary>
        public static Page CurrentPage
        {
            get
            {
                var page = TopPage;
                while (page is IPageContainer<Page> container && container.CurrentPage != null)
                {
                    page = container.CurrentPage;
                }
                return page;
            }
        }

        /// <summary>The hardware/window back button (must run on the UI thread). False when no page handled it.</summary>
        public static bool Back() => TopPage?.SendBackButtonPressed() ?? false;

        /// <summary>Every dialog shown so far, oldest first.</summary>
        public static IReadOnlyList<HostDialog> Dialogs
        {
            get
            {
                lock (_dialogs)
                {
                    return _dialogs.ToList();
                }
            }
        }

        /// <summary>The dialog on top, still waiting for an answer, or null.</summary>
        public static HostDialog Dialog => Dialogs.LastOrDefault(d => !d.IsAnswered);

        /// <summary>
        /// Answers <see cref="Dialog"/> with a button's text (an alert is accepted by its Accept text and refused by anything
        /// else) or, for a prompt, with the typed text.
        /// </summary>
        public static void Answer(string text)
        {
            var dialog = Dialog ?? throw new InvalidOperationException("No dialog is open.");
            dialog.IsAnswered = true;
            Loop.Post(_ => dialog.Reply(text), null);
        }

        private static void Show(string title, string message, Action<string> reply, params string[] buttons)
        {
            lock (_dialogs)
            {
                _dialogs.Add(new HostDialog(title, message, reply, buttons));
            }
        }

        private static bool Is(string text, string button) => button != null && string.Equals(text?.Trim(), button, StringComparison.OrdinalIgnoreCase);

        private static void Adopt(Element root)
        {
            if (root != null)
            {
                foreach (var element in Walk(root))
                {
                    Attach(element);
                }
            }
        }

        private static IEnumerable<Element> Walk(Element root) =>
            new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(Walk));

        /// <summary>What a renderer does for its element when it is created.</summary>
        private static void Attach(Element element)
        {
            if (element is VisualElement visual && !visual.IsPlatformEnabled)
            {
                visual.IsPlatformEnabled = true;
                visual.FocusChangeRequested += (s, e) =>
                {
                    ((IElementController)visual).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, e.Focus);
                    e.Result = true;
                };
            }
            if (element is NavigationPage navigation && _navigationPages.Add(navigation))
            {
                navigation.Pushed += (s, e) =>
                {
                    var stack = navigation.Navigation.NavigationStack;
                    if (IsShowing(navigation))
                    {
                        if (stack.Count > 1)
                        {
                            stack[stack.Count - 2].SendDisappearing();
                        }
                        e.Page.SendAppearing();
                    }
                };
                navigation.Popped += (s, e) =>
                {
                    if (IsShowing(navigation))
                    {
                        e.Page.SendDisappearing();
                        navigation.CurrentPage.SendAppearing();
                    }
                };
            }
        }

        private static bool IsShowing(Element page)
        {
            for (; page != null; page = page.Parent)
            {
                if (page == TopPage)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
