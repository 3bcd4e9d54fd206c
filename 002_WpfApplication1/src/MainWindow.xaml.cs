/*
 * Streams dictation from the default microphone and adds each interim and final result, with its
 * confidence, to the top of a text box. The constructor builds and starts the engine, its two
 * event handlers write to the box, and OnClosed disposes the engine.
 */
using System;
using System.Windows;


using System.Speech.Recognition;

namespace WpfApplication1
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {

        SpeechRecognitionEngine recogEngine = null;
        public MainWindow()
        {
            InitializeComponent();

            recogEngine = new SpeechRecognitionEngine();
            recogEngine.SpeechRecognized += this.recogEngine_SpeechRecognized;
            recogEngine.SpeechHypothesized += this.recogEngine_SpeechHypothesized;

            recogEngine.LoadGrammar(new DictationGrammar());
            recogEngine.SetInputToDefaultAudioDevice();

            // Multiple mode keeps listening after each phrase rather than stopping at the first.
            recogEngine.RecognizeAsync(RecognizeMode.Multiple);
        }

        private void recogEngine_SpeechHypothesized(object sender, SpeechHypothesizedEventArgs e)
        {
            // Interim guesses are marked ○ so they can be told apart from final results marked ●.
            textBox.Text = "○" + e.Result.Text + "(" + e.Result.Confidence + ")" + "\n" + textBox.Text;
        }

        private void recogEngine_SpeechRecognized(object sender, SpeechRecognizedEventArgs e)
        {
            textBox.Text = "●" + e.Result.Text + "(" + e.Result.Confidence + ")" + "\n" + textBox.Text;
        }        

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            recogEngine.Dispose();
        }
    }
}
