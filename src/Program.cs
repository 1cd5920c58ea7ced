/*
 * Reads commands from input until it ends, one line at a time, and splits each line into words.
 * The first word names the facade method, and the remaining words fill argument slots 0, 1 and so
 * on as strings. Each line prints the value Invoke returns, then every slot that holds an array
 * after the call. A failing line prints its error message and reading goes on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Melradex.Services;

namespace Melradex.DataModel.DataDictionary
{
    /// <summary>
    /// The back end's start: reads typed commands, one a line (a facade method name and its arguments),
    /// calls the DataDictionaryServiceFacade method of that name and prints what it answers.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Run(Console.In, Console.Out);
        }

        public static void Run(TextReader input, TextWriter output)
        {
            // One facade instance serves every line until input ends.
            var facade = new DataDictionaryServiceFacade();
            string line;
            while ((line = input.ReadLine()) != null)
            {
                List<string> words = SplitWords(line);
                // A blank or whitespace-only line yields no words and is skipped.
                if (words.Count == 0)
                {
                    continue;
                }

                var args = new ServiceEventArgs();
                for (int i = 1; i < words.Count; i++)
                {
                    // Word 1 goes to slot 0, so "Foo a b" sets slot 0 to "a" and slot 1 to "b".
                    args[i - 1] = words[i];
                }

                try
                {
                    output.WriteLine(facade.Invoke(words[0], args));
                    // Slots are read after the call because the invoked method may have replaced
                    // them with arrays.
                    for (int i = 0; i < args.Count; i++)
                    {
                        if (args[i] is Array array)
                        {
                            output.WriteLine($"[{i}] " + string.Join(" | ", array.Cast<object>()));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including an unknown method name, is reported here, and the
                    // loop moves on to the next line.
                    output.WriteLine("error: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Splits a line at whitespace; double quotes keep a value with spaces together.
        /// </summary>
        private static List<string> SplitWords(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false;
            bool inWord = false;
            foreach (char c in line)
            {
                if (c == '"')
                {
                    // Quotes toggle quoted mode and are dropped, so `say "a b" c` yields `say`, `a
                    // b` and `c`.
                    quoted = !quoted;
                    // Marking the word as started lets `""` produce an empty word.
                    inWord = true;
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (inWord)
                    {
                        words.Add(word.ToString());
                        word.Clear();
                        inWord = false;
                    }
                }
                else
                {
                    word.Append(c);
                    inWord = true;
                }
            }
            // Flushes the last word, so an unclosed quote keeps everything up to the line's end in
            // one word.
            if (inWord)
            {
                words.Add(word.ToString());
            }
            return words;
        }
    }
}
