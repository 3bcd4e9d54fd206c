// Stand-in for the recognizer and result types of Microsoft.Speech.Recognition (Windows-only
// Microsoft.Speech assembly): only the members that EasySpeechManager and its users call.
using System;
using System.Globalization;

namespace Microsoft.Speech.Recognition
{
    /// <summary>
    /// An installed recognizer: one PocketSphinx model folder.
    /// </summary>
    public class RecognizerInfo
    {
        internal RecognizerInfo(string id, CultureInfo culture)
        {
            this.Id = id;
            this.Culture = culture;
        }

        public string Id { get; private set; }

        public CultureInfo Culture { get; private set; }
    }

    /// <summary>
    /// Whether recognition ends after the first result or goes on.
    /// </summary>
    public enum RecognizeMode
    {
        Single,
        Multiple
    }

    /// <summary>
    /// The words that the engine heard.
    /// </summary>
    public class RecognitionResult
    {
        internal RecognitionResult(string text)
        {
            this.Text = text;
        }

        public string Text { get; private set; }
    }

    /// <summary>
    /// Arguments of the engine's recognition events.
    /// </summary>
    public class RecognitionEventArgs : EventArgs
    {
        internal RecognitionEventArgs(RecognitionResult result)
        {
            this.Result = result;
        }

        public RecognitionResult Result { get; private set; }
    }

    public class SpeechRecognizedEventArgs : RecognitionEventArgs
    {
        internal SpeechRecognizedEventArgs(RecognitionResult result) : base(result) { }
    }

    public class SpeechHypothesizedEventArgs : RecognitionEventArgs
    {
        internal SpeechHypothesizedEventArgs(RecognitionResult result) : base(result) { }
    }

    public class SpeechRecognitionRejectedEventArgs : RecognitionEventArgs
    {
        internal SpeechRecognitionRejectedEventArgs(RecognitionResult result) : base(result) { }
    }
}
