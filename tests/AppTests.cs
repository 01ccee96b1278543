/*
 * Drives the app end to end through the console device and checks only the screen text it prints
 * and the app's static view model. xUnit builds a new test class instance for each test, so each
 * test gets a freshly launched device. Items pulls a list's item lines out of a printed screen,
 * and AssertPicks checks how a list looks after a randomizing run. Most typed lines wait for the
 * screen to settle before the next step reads it.
 */
using System.Linq;
using System.Reflection;
using System.Threading;
using WindowsPhone;
using Xunit;

namespace Randum.Tests
{
    // Each test launches the real App on the console device and types what a user would.
    public class AppTests
    {
        readonly Device phone = new Device(typeof(App));

        /// <summary>
        /// Finds the list's header line, then takes the indented lines after it, trimmed at both
        /// ends. A header "list cBox: scrolled 0 of 0" followed by "  pizza" gives { "pizza" }, and
        /// a missing or empty list gives an empty array.
        /// </summary>
        static string[] Items(string screen, string list) =>
            screen.Split('\n').SkipWhile(line => !line.StartsWith("list " + list + ":")).Skip(1)
                .TakeWhile(line => line.StartsWith("  ")).Select(line => line.Trim()).ToArray();

        /// <summary>
        /// Each option takes two typed lines: the tap opens the input prompt, and the option typed
        /// next is its confirmed text.
        /// </summary>
        void AddOptions(params string[] options)
        {
            foreach (var option in options)
            {
                phone.Type("tap addItem");
                phone.Type(option);
            }
        }

        /// <summary>
        /// The count must fall in the range first, so Last is never called on an empty array when
        /// min is at least 1.
        /// </summary>
        static void AssertPicks(string screen, string list, int min, int max, params string[] choices)
        {
            var items = Items(screen, list);
            Assert.InRange(items.Length, min, max);
            Assert.All(items.SkipLast(1), item => Assert.Contains(item, choices));
            Assert.Contains(items.Last(), choices.Select(choice => choice + "  <- selected"));
            // The backreference requires an offset of 1 or more that equals the scrollable height,
            // so "scrolled 7 of 7" passes while "0 of 0" or "3 of 7" fail, meaning the list has
            // been scrolled to its end.
            Assert.Matches($@"list {list}: scrolled ([1-9]\d*) of \1\n", screen);
        }

        [Fact]
        public void Start_ShowsMainPageAndLoadsTheViewModel()
        {
            Assert.True(App.ViewModel.IsDataLoaded);
            Assert.Equal(4, App.ViewModel.Items.Count);
            Assert.Equal("button randomizer: enabled, \"yes or no?\"\nlist lb: scrolled 0 of 0\nbutton addItem: enabled, \"add option\"\n" +
                "button random: disabled, \"pick one\"\nbutton removeSingle: disabled, \"clear\"\nlist cBox: scrolled 0 of 0\n", phone.Screen());
        }

        [Fact]
        public void YesNo_SlidesInAnswersAndIgnoresTapsWhileRunning()
        {
            // No wait, so the screen can be read while the run is still going; the sleep gives it
            // time to begin.
            phone.Type("tap randomizer", wait: false);
            Thread.Sleep(500);
            Assert.Contains("button randomizer: disabled", phone.Screen());
            // The device ignores a tap on a disabled button, so this tap only waits for the run to
            // settle.
            phone.Type("tap randomizer");

            var screen = phone.Screen();
            AssertPicks(screen, "lb", 10, 24, "yes", "no");
            Assert.Contains("button randomizer: enabled", screen);
        }

        [Fact]
        public void AddOption_EnablesClearThenRandomizeFromTwoOptions()
        {
            phone.Type("tap addItem");
            // Back cancels the prompt, which must leave the options list empty.
            phone.Type("back");
            Assert.Empty(Items(phone.Screen(), "cBox"));

            AddOptions("pizza");
            var screen = phone.Screen();
            Assert.Equal(new[] { "pizza" }, Items(screen, "cBox"));
            Assert.Contains("button removeSingle: enabled", screen);
            Assert.Contains("button random: disabled", screen);

            AddOptions("sushi");
            Assert.Contains("button random: enabled", phone.Screen());
        }

        [Fact]
        public void Randomize_SlidesInPicksFromTheOptions()
        {
            AddOptions("pizza", "sushi");
            phone.Type("tap random");

            var screen = phone.Screen();
            AssertPicks(screen, "cBox", 10, 19, "pizza", "sushi");
            Assert.Contains("button addItem: enabled", screen);
            Assert.Contains("button random: enabled", screen);
            Assert.Contains("button removeSingle: enabled", screen);
        }

        [Fact]
        public void AddAfterRandomize_PutsTheOptionsBackFirst()
        {
            AddOptions("pizza", "sushi");
            phone.Type("tap random");
            AddOptions("taco");

            Assert.Equal(new[] { "pizza", "sushi", "taco" }, Items(phone.Screen(), "cBox"));
        }

        [Fact]
        public void Clear_EmptiesTheOptionsAndDisablesRandomize()
        {
            AddOptions("pizza", "sushi");
            phone.Type("tap removeSingle");
            var screen = phone.Screen();
            Assert.Empty(Items(screen, "cBox"));
            Assert.Contains("button random: disabled", screen);
            Assert.Contains("button removeSingle: disabled", screen);

            phone.Type("tap random");
            // With random disabled the device drops the tap, so the screen must be exactly as
            // before.
            Assert.Equal(screen, phone.Screen());
        }

        [Fact]
        public void Reactivate_LoadsDataThatIsNotLoaded()
        {
            // As after the phone dropped the app's process: no view model yet.
            typeof(App).GetField("viewModel", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // The device raises Deactivated and then Activated on the lifetime service.
            phone.Type("reactivate");

            Assert.True(App.ViewModel.IsDataLoaded);
            Assert.Equal(4, App.ViewModel.Items.Count);
        }
    }
}
