/*
 * Signals that no installed speech recognizer matches a requested culture.
 * EasyRecognitionManager's constructor throws it with ErrorMessage.
 */
using System;

namespace EasySpeechManager
{
    public class RecognizerInfoNotFoundException : Exception
    {
        public RecognizerInfoNotFoundException() { }
        public RecognizerInfoNotFoundException(string message) : base(message) { }
        public RecognizerInfoNotFoundException(string message, Exception inner) : base(message, inner) { }

        // エラーメッセージ
        internal static string ErrorMessage = "RecognizerInfo not found.";
    }
}
