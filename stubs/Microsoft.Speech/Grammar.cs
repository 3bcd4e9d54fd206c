// Stand-in for the grammar classes of Microsoft.Speech.Recognition (Windows-only Microsoft.Speech
// assembly): a grammar becomes one JSGF expression for PocketSphinx.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Microsoft.Speech.Recognition
{
    /// <summary>
    /// A set of alternative phrases.
    /// </summary>
    public class Choices
    {
        internal List<string> Phrases = new List<string>();

        public void Add(params string[] phrases)
        {
            this.Phrases.AddRange(phrases);
        }
    }

    /// <summary>
    /// A sequence of choices that one utterance must follow.
    /// </summary>
    public class GrammarBuilder
    {
        internal List<Choices> Elements = new List<Choices>();

        public CultureInfo Culture { get; set; }

        public void Append(Choices alternateChoices)
        {
            this.Elements.Add(alternateChoices);
        }
    }

    /// <summary>
    /// A grammar that the engine can load.
    /// </summary>
    public class Grammar
    {
        // JSGF expression of the builder; the dictionary holds lower-case words
        internal string Expression;

        public Grammar(GrammarBuilder builder)
        {
            this.Expression = string.Join(" ", builder.Elements.Select(
                choices => "( " + string.Join(" | ", choices.Phrases.Select(p => p.ToLowerInvariant())) + " )"));
        }
    }
}
