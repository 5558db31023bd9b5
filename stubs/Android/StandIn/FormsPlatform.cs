// Stand-in of Xamarin.Forms' Android platform renderer of pages: it keeps the modal stack, shows
// the application's main page and the modal pages (they become platform-enabled and get their
// Appearing/Disappearing), and holds the alerts and action sheets that pages display until the
// phone's user answers them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace StandIn
{
    public static class FormsPlatform
    {
        static readonly ModalNavigation modals = new ModalNavigation();
        static readonly List<object> dialogs = new List<object>();
        static Application application;

        /// <summary>Raised for each page that is shown, with each of its elements (renderers, effects).</summary>
        public static event Action<Element> Shown;

        public static IReadOnlyList<Page> ModalStack => modals.ModalStack;

        /// <summary>The open dialogs: AlertArguments and ActionSheetArguments, the newest last.</summary>
        public static IReadOnlyList<object> Dialogs { get { lock (dialogs) return dialogs.ToList(); } }

        public static void Load(Application app)
        {
            application = app;
            var proxy = (NavigationProxy)typeof(Application).GetProperty("NavigationProxy", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(app);
            // Dialogs first: the pages that the start pushes (queued until Inner is set) may have one pending.
            MessagingCenter.Subscribe<Page, AlertArguments>(modals, "Xamarin.SendAlert", (page, args) => Open(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(modals, "Xamarin.ShowActionSheet", (page, args) => Open(args));
            proxy.Inner = modals;
            app.PropertyChanged += (s, e) => { if (e.PropertyName == "MainPage") Show(app.MainPage); };
            Show(app.MainPage);
        }

        /// <summary>Calls one of the application's lifecycle methods (SendStart, SendSleep, SendResume).</summary>
        public static void Send(Application app, string method) =>
            typeof(Application).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, Type.EmptyTypes, null).Invoke(app, null);

        /// <summary>The page on top of the screen: the top modal page, else the main page.</summary>
        public static Page Top => modals.ModalStack.LastOrDefault() ?? application?.MainPage;

        /// <summary>The page whose content is seen: inside navigation, flyout and tabbed pages.</summary>
        public static Page Visible(Page page)
        {
            while (true)
            {
                if (page is NavigationPage nav && nav.CurrentPage != null) page = nav.CurrentPage;
                else if (page is FlyoutPage flyout) page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                else if (page is TabbedPage tabs && tabs.CurrentPage != null) page = tabs.CurrentPage;
                else return page;
            }
        }

        public static void Answer(object dialog, string text)
        {
            lock (dialogs) dialogs.Remove(dialog);
            if (dialog is AlertArguments alert) alert.SetResult(text == alert.Accept || (alert.Accept == null && text == alert.Cancel) ? alert.Accept != null : false);
            else if (dialog is ActionSheetArguments sheet) sheet.SetResult(text);
        }

        static void Open(object dialog)
        {
            lock (dialogs) dialogs.Add(dialog);
        }

        internal static void Show(Page page)
        {
            if (page == null) return;
            Enable(page);
            ((IPageController)page).SendAppearing();
        }

        static void Enable(Element element)
        {
            if (element is VisualElement visual)
                typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(visual, true);
            Shown?.Invoke(element);
            foreach (Element child in ((IElementController)element).LogicalChildren) Enable(child);
        }

        sealed class ModalNavigation : INavigation
        {
            readonly List<Page> stack = new List<Page>();

            public IReadOnlyList<Page> ModalStack { get { lock (stack) return stack.ToList(); } }
            public IReadOnlyList<Page> NavigationStack => new List<Page>();

            public Task PushModalAsync(Page page) => PushModalAsync(page, true);
            public Task PushModalAsync(Page page, bool animated)
            {
                Page previous = Top;
                lock (stack) stack.Add(page);
                if (previous != null) ((IPageController)previous).SendDisappearing();
                Show(page);
                return Task.CompletedTask;
            }

            public Task<Page> PopModalAsync() => PopModalAsync(true);
            public Task<Page> PopModalAsync(bool animated)
            {
                Page page;
                lock (stack)
                {
                    if (stack.Count == 0) return Task.FromResult<Page>(null);
                    page = stack[stack.Count - 1];
                    stack.RemoveAt(stack.Count - 1);
                }
                ((IPageController)page).SendDisappearing();
                if (Top != null) ((IPageController)Top).SendAppearing();
                return Task.FromResult(page);
            }

            public void InsertPageBefore(Page page, Page before) => throw new InvalidOperationException("Use a NavigationPage");
            public Task<Page> PopAsync() => throw new InvalidOperationException("Use a NavigationPage");
            public Task<Page> PopAsync(bool animated) => throw new InvalidOperationException("Use a NavigationPage");
            public Task PopToRootAsync() => throw new InvalidOperationException("Use a NavigationPage");
            public Task PopToRootAsync(bool animated) => throw new InvalidOperationException("Use a NavigationPage");
            public Task PushAsync(Page page) => throw new InvalidOperationException("Use a NavigationPage");
            public Task PushAsync(Page page, bool animated) => throw new InvalidOperationException("Use a NavigationPage");
            public void RemovePage(Page page) => throw new InvalidOperationException("Use a NavigationPage");
        }
    }
}
