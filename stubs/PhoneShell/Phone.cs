// Stand-in for the phone's shell: it starts the app as the phone does, runs its game timers in real time and
// takes typed commands for touch, the Back key and the accelerometer.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using CarRacing;
using Microsoft.Devices.Sensors;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PhoneShell
{
    public class Phone
    {
        public const string Commands = "commands: tap <text>, type <text>, tilt <y>, wait <seconds>, back";

        private readonly App app;

        /// <summary>Creates the app, raises Launching and navigates to the manifest's start page.</summary>
        public Phone()
        {
            app = new App();
            PhoneApplicationService.Current.OnLaunching();
            XElement manifest = XElement.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml"));
            string startPage = (string)manifest.Descendants("DefaultTask").First().Attribute("NavigationPage");
            app.RootFrame.Navigate(new Uri("/" + startPage, UriKind.Relative));
        }

        public bool Running { get; private set; } = true;

        public static void Main()
        {
            Phone phone = new Phone();
            Console.WriteLine(phone.Screen());
            for (string line; phone.Running && (line = Console.ReadLine()) != null;)
                Console.WriteLine(phone.Run(line));
            if (phone.Running)
                phone.Close();
        }

        /// <summary>Carries out one typed command and answers with the screen.</summary>
        public string Run(string line)
        {
            string[] words = line.Trim().Split(' ', 2);
            string argument = words.Length > 1 ? words[1] : "";
            PhoneApplicationFrame frame = (PhoneApplicationFrame)app.RootVisual;
            TextBox textBox = Elements(frame.Content).OfType<TextBox>().FirstOrDefault();
            double number;
            bool isNumber = double.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            try
            {
                if (words[0] == "tap")
                    Elements(frame.Content).OfType<Button>().FirstOrDefault(button => button.Content == argument)?.OnClick();
                else if (words[0] == "type" && textBox != null)
                    textBox.Text = argument;
                else if (words[0] == "tilt" && isNumber)
                    Accelerometer.Hold(new Vector3(0, (float)number, 0));
                else if (words[0] == "wait" && isNumber)
                    Wait(TimeSpan.FromSeconds(number));
                else if (words[0] == "back" && frame.CanGoBack)
                    frame.GoBack();
                else if (words[0] == "back")
                    Close();
                else
                    return Commands;
            }
            catch (Exception e) when (app.OnUnhandledException(e))
            {
            }
            return Screen();
        }

        /// <summary>The page's texts, or the last frame's draws while a page shares the graphics device.</summary>
        public string Screen()
        {
            if (!Running)
                return "(closed)";
            GraphicsDevice device = SharedGraphicsDeviceManager.Current.GraphicsDevice;
            if (device.SharingMode)
                return string.Join(Environment.NewLine, device.Screen);
            return string.Join(Environment.NewLine, Elements(((PhoneApplicationFrame)app.RootVisual).Content)
                .Select(e => e is TextBlock ? ((TextBlock)e).Text : e is TextBox ? "[" + ((TextBox)e).Text + "]" : e is Button ? "<" + ((Button)e).Content + ">" : null)
                .Where(text => !string.IsNullOrEmpty(text)));
        }

        public void Close()
        {
            PhoneApplicationService.Current.OnClosing();
            Running = false;
        }

        private static IEnumerable<FrameworkElement> Elements(FrameworkElement element)
        {
            return new[] { element }.Concat(element.Children.SelectMany(Elements));
        }

        private static void Wait(TimeSpan time)
        {
            // Game timers run only inside a wait command, so between commands the game stands
            // still, unlike a phone, where frames keep coming. Frame n is due at n × 166667 ticks,
            // one sixtieth of a second each, and the loop sleeps until then.
            Stopwatch clock = Stopwatch.StartNew();
            for (long frame = 1; clock.Elapsed < time; frame++)
            {
                GameTimer.RunFrame();
                TimeSpan rest = TimeSpan.FromTicks(166667 * frame) - clock.Elapsed;
                if (rest > TimeSpan.Zero)
                    Thread.Sleep(rest);
            }
        }
    }
}
