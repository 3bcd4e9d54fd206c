// Stand-in for SpeechRecognitionEngine of the Windows-only Microsoft.Speech assembly: it hands
// recognition on to PocketSphinx (Debian's libpocketsphinx3 and pocketsphinx-en-us).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Speech.AudioFormat;

namespace Microsoft.Speech.Recognition
{
    /// <summary>
    /// Recognizes the loaded grammars' phrases from a 16-bit PCM stream with PocketSphinx.
    /// </summary>
    public class SpeechRecognitionEngine
    {
        // One recognizer for each model folder
        private const string ModelFolder = "/usr/share/pocketsphinx/model";

        private readonly string recognizerId;
        private readonly List<string> grammarExpressions = new List<string>();
        private IntPtr decoder = IntPtr.Zero;
        private Stream input;
        private SpeechAudioFormatInfo format;
        private volatile bool stopRequested;

        public event EventHandler<SpeechRecognizedEventArgs> SpeechRecognized;
        public event EventHandler<SpeechHypothesizedEventArgs> SpeechHypothesized;
        public event EventHandler<SpeechRecognitionRejectedEventArgs> SpeechRecognitionRejected;

        public SpeechRecognitionEngine(string recognizerId)
        {
            this.recognizerId = recognizerId;
        }

        /// <summary>
        /// One recognizer for each model folder; the folder's name ("en-us") gives the culture.
        /// </summary>
        public static IEnumerable<RecognizerInfo> InstalledRecognizers()
        {
            // This stub lists PocketSphinx model folders as an IEnumerable, unlike the library,
            // which returns a ReadOnlyCollection of the engines it has installed.
            if (!Directory.Exists(ModelFolder)) return Enumerable.Empty<RecognizerInfo>();
            return Directory.GetDirectories(ModelFolder)
                .Select(folder => new RecognizerInfo(folder, new CultureInfo(Path.GetFileName(folder))));
        }

        /// <summary>
        /// Adds the grammar's alternatives; grammars loaded before stay.
        /// </summary>
        public void LoadGrammar(Grammar grammar)
        {
            this.grammarExpressions.Add(grammar.Expression);
        }

        public void SetInputToAudioStream(Stream audioSource, SpeechAudioFormatInfo audioFormat)
        {
            // Only the sample rate of the format is used, unlike the library, which decodes by the
            // whole format. Decode reads the stream as 16-bit samples whatever bit depth or
            // channel count the format gives.
            this.input = audioSource;
            this.format = audioFormat;
        }

        /// <summary>
        /// Sets the loaded grammars and decodes the input on a background task.
        /// </summary>
        public void RecognizeAsync(RecognizeMode mode)
        {
            if (this.decoder == IntPtr.Zero)
            {
                string name = Path.GetFileName(this.recognizerId);
                string[] argv =
                {
                    "-hmm", Path.Combine(this.recognizerId, name),
                    "-dict", Path.Combine(this.recognizerId, "cmudict-" + name + ".dict"),
                    "-samprate", this.format.SamplesPerSecond.ToString(CultureInfo.InvariantCulture),
                    "-logfn", "/dev/null",
                };
                this.decoder = ps_init(cmd_ln_parse_r(IntPtr.Zero, ps_args(), argv.Length, argv, 1));
                if (this.decoder == IntPtr.Zero)
                    throw new InvalidOperationException("PocketSphinx could not load the model in " + this.recognizerId);
            }

            string jsgf = "#JSGF V1.0;\ngrammar loaded;\npublic <utterance> = "
                + string.Join(" | ", this.grammarExpressions) + ";\n";
            if (ps_set_jsgf_string(this.decoder, "loaded", jsgf) < 0 || ps_set_search(this.decoder, "loaded") < 0)
                throw new InvalidOperationException("PocketSphinx refused the grammar (a word not in the dictionary?): " + jsgf);

            this.stopRequested = false;
            Task.Run(() => this.Decode(mode));
        }

        /// <summary>
        /// Stops reading the input; an utterance still open is ended and reported.
        /// </summary>
        public void RecognizeAsyncStop()
        {
            this.stopRequested = true;
        }

        private void Decode(RecognizeMode mode)
        {
            short[] samples = new short[2048];
            Span<byte> bytes = MemoryMarshal.AsBytes(samples.AsSpan());
            bool inUtterance = false;
            string partial = "";
            int count;

            ps_start_utt(this.decoder);
            while (!this.stopRequested && (count = this.input.ReadAtLeast(bytes, bytes.Length, false)) > 0)
            {
                ps_process_raw(this.decoder, samples, (nuint)(count / 2), 0, 0);
                if (ps_get_in_speech(this.decoder) != 0)
                {
                    inUtterance = true;
                    string hypothesis = this.GetHypothesis();
                    if (hypothesis != "" && hypothesis != partial)
                    {
                        partial = hypothesis;
                        this.SpeechHypothesized?.Invoke(this, new SpeechHypothesizedEventArgs(new RecognitionResult(hypothesis)));
                    }
                }
                else if (inUtterance)
                {
                    this.EndUtterance();
                    if (mode == RecognizeMode.Single) return;
                    ps_start_utt(this.decoder);
                    inUtterance = false;
                    partial = "";
                }
            }

            if (inUtterance) this.EndUtterance();
            else ps_end_utt(this.decoder);
        }

        /// <summary>
        /// Ends the utterance: its text is recognized, an empty one (no grammar path matched) rejected.
        /// </summary>
        private void EndUtterance()
        {
            ps_end_utt(this.decoder);
            var result = new RecognitionResult(this.GetHypothesis());
            if (result.Text != "")
                this.SpeechRecognized?.Invoke(this, new SpeechRecognizedEventArgs(result));
            else
                this.SpeechRecognitionRejected?.Invoke(this, new SpeechRecognitionRejectedEventArgs(result));
        }

        private string GetHypothesis()
        {
            // The decoder owns the returned memory
            return Marshal.PtrToStringUTF8(ps_get_hyp(this.decoder, out _)) ?? "";
        }

        [DllImport("libsphinxbase.so.3")]
        private static extern IntPtr cmd_ln_parse_r(IntPtr inoutCmdln, IntPtr definitions, int argc, string[] argv, int strict);

        [DllImport("libpocketsphinx.so.3")]
        private static extern IntPtr ps_args();

        [DllImport("libpocketsphinx.so.3")]
        private static extern IntPtr ps_init(IntPtr config);

        [DllImport("libpocketsphinx.so.3")]
        private static extern int ps_set_jsgf_string(IntPtr ps, string name, string jsgfString);

        [DllImport("libpocketsphinx.so.3")]
        private static extern int ps_set_search(IntPtr ps, string name);

        [DllImport("libpocketsphinx.so.3")]
        private static extern int ps_start_utt(IntPtr ps);

        [DllImport("libpocketsphinx.so.3")]
        private static extern int ps_process_raw(IntPtr ps, short[] data, nuint sampleCount, int noSearch, int fullUtterance);

        [DllImport("libpocketsphinx.so.3")]
        private static extern byte ps_get_in_speech(IntPtr ps);

        [DllImport("libpocketsphinx.so.3")]
        private static extern int ps_end_utt(IntPtr ps);

        [DllImport("libpocketsphinx.so.3")]
        private static extern IntPtr ps_get_hyp(IntPtr ps, out int bestScore);
    }
}
