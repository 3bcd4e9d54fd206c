/*
 * xUnit tests that feed EasyRecognitionManager synthetic audio. Speech pipes espeak-ng through sox
 * into raw 16 kHz 16-bit mono PCM, Noise makes 0.6 s of white noise and Silence makes one second
 * of zeros. Audio joins these parts into one stream. Listen queues Recognized and Rejected events
 * as they arrive, and WaitFor drains that queue with a timeout, so each test can check both the
 * order of events and their absence. The tests need bash, espeak-ng, sox and an en-US recognizer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using EasySpeechManager;
using Xunit;

namespace EasySpeechManager.Tests
{
    /// <summary>
    /// EasyRecognitionManager's jobs, on 16 kHz 16-bit mono PCM that espeak-ng and sox make.
    /// </summary>
    public class EasyRecognitionManagerTests
    {
        /// <summary>
        /// This is the default wait for each event, and it is also how long a test hangs for each
        /// event that never comes.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        [Fact]
        public void CulturesOfInstalledRecognizers()
        {
            Assert.Contains("en-US", SpeechHelper.GetCultureNameArray());
            // The lookup ignores case, since "EN-us" finds the en-US recognizer, while ja-JP is
            // expected to have no recognizer, so the constructor throws.
            Assert.Equal("en-US", SpeechHelper.GetRecognizerInfo("EN-us").Culture.Name);
            Assert.Throws<RecognizerInfoNotFoundException>(() => new EasyRecognitionManager("ja-JP"));
        }

        [Fact]
        public void SingleStartRecognizesOnlyTheFirstWord()
        {
            var manager = new EasyRecognitionManager("en-US");
            manager.AddGrammar(new[] { "apple", "banana" });
            var events = Listen(manager);

            manager.SingleStart(Audio(Speech("apple banana")));

            Assert.Equal(new[] { "Recognized apple" }, WaitFor(events, "Recognized", 1));
            // Banana would follow within a second if recognition went on.
            Assert.Empty(WaitFor(events, "Recognized", 1, TimeSpan.FromSeconds(3)));
        }

        [Fact]
        public void MultipleStartRecognizesWordsOfEveryGrammarInOrder()
        {
            var manager = new EasyRecognitionManager("en-US");
            manager.AddGrammar(new[] { "apple", "banana" });
            manager.AddGrammar(new[] { "orange" });
            var events = Listen(manager);
            var hypothesized = 0;
            manager.Hypothesized += (sender, e) => hypothesized++;

            manager.MultipleStart(Audio(Speech("orange apple")));

            Assert.Equal(new[] { "Recognized orange", "Recognized apple" }, WaitFor(events, "Recognized", 2));
            Assert.True(hypothesized > 0);
        }

        [Fact]
        public void MultipleStopEndsRecognition()
        {
            var manager = new EasyRecognitionManager("en-US");
            manager.AddGrammar(new[] { "orange" });
            var events = Listen(manager);

            manager.MultipleStart(Audio(Silence(), Silence(), Speech("orange")));
            // Stop is called right after start, inside the two seconds of leading silence, so it
            // comes before the word is reached.
            manager.MultipleStop();

            // Orange would come within a second if recognition went on.
            Assert.Empty(WaitFor(events, "Recognized", 1, TimeSpan.FromSeconds(3)));
        }

        [Fact]
        public void NoiseIsRejected()
        {
            var manager = new EasyRecognitionManager("en-US");
            manager.AddGrammar(new[] { "apple", "banana" });
            var events = Listen(manager);

            manager.MultipleStart(Audio(Silence(), Noise(), Silence()));

            // A rejection carries empty text, so its entry is "Rejected " with a trailing space.
            Assert.Equal(new[] { "Rejected " }, WaitFor(events, "Rejected", 1));
        }

        /// <summary>
        /// Collects the manager's Recognized and Rejected events as "KIND text".
        /// </summary>
        private static BlockingCollection<string> Listen(EasyRecognitionManager manager)
        {
            var events = new BlockingCollection<string>();
            manager.Recognized += (sender, e) => events.Add("Recognized " + e.Result.Text);
            manager.Rejected += (sender, e) => events.Add("Rejected " + e.Result.Text);
            return events;
        }

        /// <summary>
        /// Takes events until count of the kind have come, or none comes within the timeout.
        /// </summary>
        private static List<string> WaitFor(BlockingCollection<string> events, string kind, int count, TimeSpan? timeout = null)
        {
            // The loop ends once count entries of the kind are taken or one TryTake times out.
            // Entries of other kinds are kept too, so a stray Rejected ahead of a Recognized makes
            // the exact Assert.Equal checks fail.
            var taken = new List<string>();
            while (taken.Count(e => e.StartsWith(kind)) < count && events.TryTake(out var e, timeout ?? Timeout)) taken.Add(e);
            return taken;
        }

        private static Stream Audio(params byte[][] parts)
        {
            return new MemoryStream(parts.SelectMany(part => part).ToArray());
        }

        private static byte[] Silence()
        {
            // 16000 samples of 2 bytes each make one second at 16 kHz.
            return new byte[32000];
        }

        private static byte[] Speech(string text)
        {
            // The text goes inside single quotes on the bash line. The -g 60 option widens the
            // gaps between words, so separate words can end separate utterances.
            return Shell("espeak-ng -v en-us -g 60 --stdout '" + text + "' | sox -t wav - " + Raw);
        }

        private static byte[] Noise()
        {
            return Shell("sox -n " + Raw + " synth 0.6 whitenoise vol 0.3");
        }

        // sox's output as raw 16 kHz, 16-bit mono PCM on standard output
        private const string Raw = "-t raw -r 16000 -c 1 -b 16 -e signed-integer -";

        private static byte[] Shell(string command)
        {
            var start = new ProcessStartInfo("bash") { RedirectStandardOutput = true };
            start.ArgumentList.Add("-c");
            // With pipefail, a failing espeak-ng also gives a non-zero exit code, not only a
            // failing sox.
            start.ArgumentList.Add("set -o pipefail; " + command);
            using (var process = Process.Start(start))
            using (var output = new MemoryStream())
            {
                // Output is read to the end before WaitForExit, so a full pipe cannot leave both
                // processes waiting.
                process.StandardOutput.BaseStream.CopyTo(output);
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output.ToArray();
            }
        }
    }
}
