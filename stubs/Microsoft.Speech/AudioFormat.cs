// Stand-in for Microsoft.Speech.AudioFormat of the Windows-only Microsoft.Speech assembly: only the
// members that EasySpeechManager calls.
namespace Microsoft.Speech.AudioFormat
{
    /// <summary>
    /// Encoding of the input audio; only PCM is decoded.
    /// </summary>
    public enum EncodingFormat
    {
        Pcm
    }

    /// <summary>
    /// Format of the input audio stream.
    /// </summary>
    public class SpeechAudioFormatInfo
    {
        public SpeechAudioFormatInfo(EncodingFormat encodingFormat, int samplesPerSecond, int bitsPerSample,
            int channelCount, int averageBytesPerSecond, int blockAlign, byte[] formatSpecificData)
        {
            this.SamplesPerSecond = samplesPerSecond;
        }

        // Passed on to PocketSphinx as -samprate
        public int SamplesPerSecond { get; private set; }
    }
}
