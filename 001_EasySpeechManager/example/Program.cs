/*
 * Command-line example that prints the cultures of the installed recognizers, builds a manager for
 * the culture in the first argument and loads every argument after the file as one grammar. It
 * then prints each hypothesis, recognition and rejection while the file is decoded, until Enter is
 * pressed.
 */
using System;
using System.IO;
using System.Linq;
using EasySpeechManager;

namespace EasySpeechManagerExample
{
    /// <summary>
    /// EasyRecognitionManagerの使用例: CULTURE FILE WORD...
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// FILE (raw 16 kHz, 16-bit mono PCM) からWORDを繰り返し認識し、Enterで止める
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static int Main(string[] args)
        {
            // インストールされている認識エンジンのカルチャー名
            Console.WriteLine("Cultures: " + string.Join(", ", SpeechHelper.GetCultureNameArray()));
            if (args.Length < 3)
            {
                Console.WriteLine("Usage: CULTURE FILE WORD...");
                // The exit code is 2 for too few arguments, 1 when no recognizer matches the
                // culture and 0 after a normal stop.
                return 2;
            }

            EasyRecognitionManager manager;
            try
            {
                manager = new EasyRecognitionManager(args[0]);
            }
            catch (RecognizerInfoNotFoundException e)
            {
                Console.WriteLine(e.Message);
                return 1;
            }

            manager.AddGrammar(args.Skip(2).ToArray());
            manager.Hypothesized += (sender, e) => Console.WriteLine("Hypothesized: " + e.Result.Text);
            manager.Recognized += (sender, e) => Console.WriteLine("Recognized: " + e.Result.Text);
            manager.Rejected += (sender, e) => Console.WriteLine("Rejected: " + e.Result.Text);

            // The opened file stream is passed to the manager and is not disposed here.
            manager.MultipleStart(File.OpenRead(args[1]));
            Console.WriteLine("Press Enter to stop.");
            Console.ReadLine();
            manager.MultipleStop();
            return 0;
        }
    }
}
