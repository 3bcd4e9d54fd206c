/*
 * Answers questions about the installed speech recognizers by listing them afresh on each call. It
 * can find the recognizer for one culture or list the distinct culture names available.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Speech.Recognition;

namespace EasySpeechManager
{
    /// <summary>
    /// 音声関連のユーティリティクラス
    /// </summary>
    public static class SpeechHelper
    {

        /// <summary>
        /// 引数のカルチャー名の音声認識エンジンを返す
        /// </summary>
        /// <param name="cultureName"></param>
        /// <returns></returns>
        public static RecognizerInfo GetRecognizerInfo(string cultureName)
        {

            foreach (RecognizerInfo ri in SpeechRecognitionEngine.InstalledRecognizers())
            {
                // Compares case-insensitively, so "JA-jp" finds a "ja-JP" recognizer. The first
                // match wins, and a null cultureName throws here.
                if (cultureName.Equals(ri.Culture.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return ri;
                }
            }
            
            // Null tells the caller that no recognizer matched, and EasyRecognitionManager turns
            // this into RecognizerInfoNotFoundException.
            return null;
        }

        /// <summary>
        /// インストールされている認識エンジンのカルチャー名配列を返す
        /// </summary>
        /// <returns></returns>
        public static string[] GetCultureNameArray()
        {
            // The set removes duplicates when several recognizers share one culture, and the order
            // of the returned array is not guaranteed.
            HashSet<string> cultureNameHashSet = new HashSet<string>();
            foreach (RecognizerInfo ri in SpeechRecognitionEngine.InstalledRecognizers())
                cultureNameHashSet.Add(ri.Culture.Name);

            return cultureNameHashSet.ToArray();
        }

    }
}
