// Stand-in for the phone itself: a plain console device. It launches the app as Windows Phone does, runs its UI
// thread's Dispatcher and prints the screen as text. Typed lines: "tap NAME" taps that control (a disabled one ignores
// it), "reactivate" leaves the app and comes back to it, and while an InputPrompt is open "back" cancels it with the
// Back key and any other line is its text, confirmed.
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Coding4Fun.Phone.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace WindowsPhone
{
    public class Device
    {
        readonly Dispatcher ui = Dispatcher.StartUIThread();
        Application app;
        PhoneApplicationFrame frame;
        PhoneApplicationService service;

        // Constructs the app, raises Launching, navigates its frame to the first page (MainPage.xaml, as the app
        // manifest of every Windows Phone 8 project names it) and raises the page's Loaded.
        public Device(Type application)
        {
            ui.Invoke(() =>
            {
                app = (Application)Activator.CreateInstance(application);
                (frame, service) = (PhoneApplicationFrame.Root, PhoneApplicationService.Current);
                service.Launch();
                frame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                ((FrameworkElement)frame.Content).OnLoaded();
            });
            Settle();
        }

        public static void Run(Type application)
        {
            var phone = new Device(application);
            Console.WriteLine(phone.Screen());
            for (string line; (line = Console.ReadLine()) != null; )
            {
                if (Console.IsInputRedirected)
                    Console.WriteLine("> " + line);
                phone.Type(line);
                Console.WriteLine(phone.Screen());
            }
            phone.ui.Invoke(phone.service.Close);
        }

        // Takes a typed line, then waits until the screen has stopped changing, as a person watching would.
        public void Type(string line, bool wait = true)
        {
            ui.Invoke(() =>
            {
                if (InputPrompt.Open != null)
                    InputPrompt.Open.Close(line == "back" ? null : line, line == "back" ? PopUpResult.Cancelled : PopUpResult.Ok);
                else if (line == "reactivate")
                    service.Reactivate();
                else if (line.StartsWith("tap ") && ((FrameworkElement)frame.Content).FindName(line.Substring(4)) is Button { IsEnabled: true } button)
                    button.OnClick();
            });
            if (wait)
                Settle();
        }

        void Settle()
        {
            var screen = Screen();
            for (var still = Stopwatch.StartNew(); still.ElapsedMilliseconds < 1000; )
            {
                Thread.Sleep(50);
                var now = Screen();
                if (now != screen)
                    (screen, still) = (now, Stopwatch.StartNew());
            }
        }

        public string Screen()
        {
            var screen = new StringBuilder();
            ui.Invoke(() =>
            {
                Render(app.RootVisual, screen);
                if (InputPrompt.Open != null)
                    screen.AppendLine("input prompt open: type its text, or back");
            });
            return screen.ToString();
        }

        static void Render(object element, StringBuilder screen)
        {
            switch (element)
            {
                case Button button:
                    screen.AppendLine($"button {button.Name}: {(button.IsEnabled ? "enabled" : "disabled")}, \"{button.Content}\"");
                    break;
                case ListBox list:
                    screen.AppendLine($"list {list.Name}: scrolled {list.ScrollViewer.VerticalOffset:0} of {list.ScrollViewer.ScrollableHeight:0}");
                    foreach (var item in list.Items)
                    {
                        screen.Append("  " + ((item as ContentControl)?.Content ?? item));
                        if (item is UIElement { RenderTransform: CompositeTransform { TranslateX: var x } } && x != 0)
                            screen.Append($"  sliding in, x {x:0}");
                        screen.AppendLine(item == list.SelectedItem ? "  <- selected" : "");
                    }
                    break;
                case Panel panel:
                    foreach (var child in panel.Children)
                        Render(child, screen);
                    break;
                case ContentControl control:
                    Render(control.Content, screen);
                    break;
            }
        }
    }
}
