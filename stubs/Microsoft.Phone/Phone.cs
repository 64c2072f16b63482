// Stand-in for the phone's input and navigation types (System.Windows.Input, .Navigation) and the
// phone SDK (Microsoft.Phone.Controls, .Shell, .Tasks, .Marketplace): a frame that creates the
// page a relative URI names and keeps a back stack of page instances, the application service's
// lifetime events, and launchers that print what they would open. The phone-number chooser is
// modal: it takes "name,number" from the next line of the device's input (empty: cancelled).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs { }
    public class ManipulationStartedEventArgs : RoutedEventArgs { }
    public class ManipulationCompletedEventArgs : RoutedEventArgs { }
    public class MouseButtonEventArgs : RoutedEventArgs { }
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public enum Key { None, Back, Tab, Enter, Escape, Space }

    public class KeyEventArgs : RoutedEventArgs
    {
        public KeyEventArgs(Key key) { Key = key; }
        public Key Key { get; private set; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public static class FocusManager
    {
        internal static object focused;
        public static object GetFocusedElement() { return focused; }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
        internal NavigationEventArgs(object content, Uri uri) { Content = content; Uri = uri; }
        public object Content { get; private set; }
        public Uri Uri { get; private set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        internal NavigationFailedEventArgs(Uri uri, Exception exception) { Uri = uri; Exception = exception; }
        public Uri Uri { get; private set; }
        public Exception Exception { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);
    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public sealed class NavigationContext
    {
        internal NavigationContext(IDictionary<string, string> query) { QueryString = query; }
        public IDictionary<string, string> QueryString { get; private set; }
    }

    public sealed class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;
        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame) { this.frame = frame; }
        public bool Navigate(Uri source) { return frame.Navigate(source); }
        public void GoBack() { frame.GoBack(); }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : UserControl
    {
        internal Uri uri;
        public NavigationContext NavigationContext { get; internal set; }
        public NavigationService NavigationService { get; internal set; }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }
    }

    /// <summary>
    /// A relative URI such as "/MainPage.xaml?x=1" names the app's XAML; the page of its x:Class
    /// is created, shown as Content, and the one it replaces goes on the back stack.
    /// </summary>
    public class PhoneApplicationFrame : ContentControl
    {
        private readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        public PhoneApplicationFrame()
        {
            Width = 480;
            Height = 800;
        }

        public bool CanGoBack { get { return backStack.Count > 0; } }

        /// <summary>
        /// Navigation here is synchronous: the new page is created and shown, and its OnNavigatedTo
        /// runs, before Navigate returns. In Silverlight, Navigate only starts a navigation that
        /// completes later.
        /// </summary>
        public bool Navigate(Uri source)
        {
            var parts = source.OriginalString.Split('?');
            try
            {
                var assembly = Application.Current.GetType().Assembly;
                var resource = "/" + assembly.GetName().Name + ";component" + parts[0];
                string xaml;
                using (var stream = assembly.GetManifestResourceStream(resource))
                {
                    if (stream == null) throw new InvalidOperationException("No XAML at " + parts[0]);
                    xaml = new System.IO.StreamReader(stream).ReadToEnd();
                }
                var type = assembly.GetType(Regex.Match(xaml, "x:Class=\"([^\"]+)\"").Groups[1].Value, true);
                var query = new Dictionary<string, string>();
                if (parts.Length > 1)
                    foreach (var pair in parts[1].Split('&').Select(p => p.Split('=')))
                        query[Uri.UnescapeDataString(pair[0])] = pair.Length > 1 ? Uri.UnescapeDataString(pair[1]) : "";
                var page = (PhoneApplicationPage)Activator.CreateInstance(type);
                page.NavigationContext = new NavigationContext(query);
                page.NavigationService = new NavigationService(this);
                page.uri = source;
                var previous = Content as PhoneApplicationPage;
                if (previous != null) backStack.Push(previous);
                Show(page);
                return true;
            }
            catch (Exception ex)
            {
                var args = new NavigationFailedEventArgs(source, ex);
                if (NavigationFailed != null) NavigationFailed(this, args);
                if (!args.Handled) throw;
                return false;
            }
        }

        public void GoBack()
        {
            var page = backStack.Pop();
            Show(page);
        }

        private void Show(PhoneApplicationPage page)
        {
            Console.WriteLine("[Navigated] " + page.uri.OriginalString);
            var args = new NavigationEventArgs(page, page.uri);
            Content = page;
            page.OnNavigatedTo(args);
            if (Navigated != null) Navigated(this, args);
            RaiseLoaded(page);
        }

        private static void RaiseLoaded(DependencyObject element)
        {
            var fe = element as FrameworkElement;
            if (fe != null) fe.RaiseLoaded();
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(element); i++)
                RaiseLoaded(System.Windows.Media.VisualTreeHelper.GetChild(element, i));
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }
        public static PhoneApplicationService Current { get; private set; }

        /// <summary>
        /// None of these four events is ever raised by this stub, unlike the phone, which raises
        /// them as the app starts, comes back, leaves and closes.
        /// </summary>
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;
    }
}

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult { None, OK, Cancel }

    public class TaskEventArgs : EventArgs
    {
        public TaskResult TaskResult { get; internal set; }
        public Exception Error { get; internal set; }
    }

    public class PhoneNumberResult : TaskEventArgs
    {
        public string PhoneNumber { get; internal set; }
        public string DisplayName { get; internal set; }
    }

    /// <summary>A launcher prints its name and the fields that are set, as "[Name] Field=value".</summary>
    public abstract class Launcher
    {
        /// <summary>
        /// Only prints; nothing is opened, unlike the phone, which hands over to the task the
        /// launcher names.
        /// </summary>
        public void Show()
        {
            var fields = GetType().GetProperties().Where(p => p.GetValue(this) != null)
                .Select(p => " " + p.Name + "=" + p.GetValue(this));
            Console.WriteLine("[" + GetType().Name + "]" + string.Concat(fields));
        }
    }

    public class PhoneCallTask : Launcher
    {
        public string PhoneNumber { get; set; }
        public string DisplayName { get; set; }
    }

    public class SmsComposeTask : Launcher { }
    public class EmailComposeTask : Launcher { }
    public class ShareStatusTask : Launcher { }
    public class MarketplaceReviewTask : Launcher { }

    public class WebBrowserTask : Launcher
    {
        public Uri Uri { get; set; }
    }

    public class MarketplaceDetailTask : Launcher
    {
        public string ContentIdentifier { get; set; }
    }

    public class PhoneNumberChooserTask
    {
        public event EventHandler<PhoneNumberResult> Completed;

        /// <summary>
        /// Completed is raised before Show returns, unlike the phone, where the chooser opens over
        /// the app and Completed comes only after the user comes back to it.
        /// </summary>
        public void Show()
        {
            Console.WriteLine("[PhoneNumberChooserTask]");
            var answer = (Console.In.ReadLine() ?? "").Split(',');
            var result = answer.Length < 2
                ? new PhoneNumberResult { TaskResult = TaskResult.Cancel }
                : new PhoneNumberResult { TaskResult = TaskResult.OK, DisplayName = answer[0].Trim(), PhoneNumber = answer[1].Trim() };
            if (Completed != null) Completed(this, result);
        }
    }
}

namespace Microsoft.Phone.Marketplace
{
    /// <summary>
    /// Has no members here, unlike the phone SDK class, which has an IsTrial method.
    /// </summary>
    public sealed class LicenseInformation { }
}
