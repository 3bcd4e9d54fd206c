/*
 * Wraps a speech recognition engine bound to one installed culture and relays its results as this
 * class's own events. The constructor looks up the culture through SpeechHelper, throws if no
 * recognizer is installed for it, and subscribes the three forwarding handlers once. Callers load
 * word lists with AddGrammar, then start recognition on a 16 kHz mono PCM stream in single or
 * multiple mode. The engine's events then pass through the private handlers to Recognized,
 * Hypothesized and Rejected.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Speech.AudioFormat;
using Microsoft.Speech.Recognition;

namespace EasySpeechManager
{
    public class EasyRecognitionManager
    {

        // 音声認識エンジン
        private SpeechRecognitionEngine speechRecognitionEngine;

        // 認識器情報
        public RecognizerInfo RecognizerInfo { get; private set; }



        // 音声認識完了時に発生するイベント(部分語句の認識はできない)
        public delegate void RecognizedEvent(object sender, SpeechRecognizedEventArgs e);
        /// <summary>
        /// The handlers pass the engine's own sender and arguments through unchanged, so
        /// subscribers receive the engine, not this manager, as sender.
        /// </summary>
        public event RecognizedEvent Recognized;
        
        // 音声認識途中に発生するイベント(部分語句の認識のみ)
        public delegate void HypothesizedEvent(object sender, SpeechHypothesizedEventArgs e);
        public event HypothesizedEvent Hypothesized;

        // 音声認識拒否時に発生するイベント
        public delegate void RejectedEvent(object sender, SpeechRecognitionRejectedEventArgs e);
        public event RejectedEvent Rejected;


        /// <summary>
        /// EasyRecognitionManagerオブジェクトを初期化する
        /// </summary>
        /// <param name="cultureName"></param>
        public EasyRecognitionManager(string cultureName)
        {
            // SpeechHelperからRecognizerInfoを取得
            RecognizerInfo = this.GetRecognizerInfo(cultureName);

            // Reached when no installed recognizer's culture name equals cultureName ignoring
            // case, so an engine is never created for an unknown culture.
            if (RecognizerInfo == null)
                throw new RecognizerInfoNotFoundException(RecognizerInfoNotFoundException.ErrorMessage);

            // Creating the engine from the matched recognizer's Id makes it use exactly that
            // recognizer rather than a default one.
            speechRecognitionEngine = new SpeechRecognitionEngine(RecognizerInfo.Id);
            speechRecognitionEngine.SpeechRecognized += speechRecognitionEngine_SpeechRecognized;
            speechRecognitionEngine.SpeechHypothesized += speechRecognitionEngine_SpeechHypothesized;
            speechRecognitionEngine.SpeechRecognitionRejected += speechRecognitionEngine_SpeechRecognitionRejected;
        }


        /// <summary>
        /// 音声拒否のハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void speechRecognitionEngine_SpeechRecognitionRejected(object sender, SpeechRecognitionRejectedEventArgs e)
        {
            // Rejectedイベント通知する
            if (Rejected != null) Rejected(sender, e);
        }

        /// <summary>
        /// 認識途中のハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void speechRecognitionEngine_SpeechHypothesized(object sender, SpeechHypothesizedEventArgs e)
        {
            // Hypothesizedイベントを通知する
            if (Hypothesized != null) Hypothesized(sender, e);
        }

        /// <summary>
        /// 音声認識のハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void speechRecognitionEngine_SpeechRecognized(object sender, SpeechRecognizedEventArgs e)
        {
            // Recognizedイベントを通知する
            if (Recognized != null) Recognized(sender, e);
        }

        /// <summary>
        /// 引数のカルチャー名の音声認識エンジンを返す
        /// </summary>
        /// <param name="cultureName"></param>
        /// <returns></returns>
        public RecognizerInfo GetRecognizerInfo(string cultureName)
        {
            // Ignores this instance's state and runs the same lookup the constructor used, so
            // callers can check other cultures too.
            return SpeechHelper.GetRecognizerInfo(cultureName);
        }

        /// <summary>
        /// インストールされている認識エンジンのカルチャー名配列を返す
        /// </summary>
        /// <returns></returns>
        public string[] GetCultureNameArray()
        {
            
            return SpeechHelper.GetCultureNameArray();
        }





        /// <summary>
        /// 文法に単語を追加
        /// </summary>
        /// <param name="words"></param>
        public void AddGrammar(string[] words)
        {
            // Each call builds and loads a separate grammar, so words from earlier calls stay
            // active alongside the new ones.
            GrammarBuilder gb = new GrammarBuilder();
            // Gives the grammar the same culture as the engine's recognizer so the two agree.
            gb.Culture = this.RecognizerInfo.Culture;

            // Choices makes the grammar accept exactly one of the given words per phrase. For
            // example, {"yes","no"} matches "yes" or "no" but not "yes no".
            var choices = new Choices();
            foreach (string word in words) choices.Add(word);

            gb.Append(choices);

            var grammar = new Grammar(gb);
            this.speechRecognitionEngine.LoadGrammar(grammar);
        }


        /// <summary>
        /// 複数回認識を開始する
        /// </summary>
        /// <param name="audioSource"></param>
        public void MultipleStart(Stream audioSource)
        {
            // The stream must hold raw 16 kHz, 16-bit, mono PCM. 16000 samples × 2 bytes × 1
            // channel gives the 32000 bytes per second, and 2 bytes × 1 channel gives the block
            // alignment of 2.
            this.speechRecognitionEngine.SetInputToAudioStream(audioSource,
                new SpeechAudioFormatInfo(EncodingFormat.Pcm, 16000, 16, 1, 32000, 2, null));

            // 非同期で認識を開始する
            this.speechRecognitionEngine.RecognizeAsync(RecognizeMode.Multiple);


        }

        /// <summary>
        /// 複数回認識を中止する
        /// </summary>
        public void MultipleStop()
        {
            // 非同期で認識を停止する
            // Recognize直近の入力を処理し、認識処理中の非同期操作を完了
            this.speechRecognitionEngine.RecognizeAsyncStop();
        }

        /// <summary>
        /// 単発認識を開始する
        /// </summary>
        /// <param name="audioSource"></param>
        public void SingleStart(Stream audioSource)
        {
            this.speechRecognitionEngine.SetInputToAudioStream(audioSource,
                new SpeechAudioFormatInfo(EncodingFormat.Pcm, 16000, 16, 1, 32000, 2, null));

            // 非同期で認識を開始する
            this.speechRecognitionEngine.RecognizeAsync(RecognizeMode.Single);
        }
    }
}
