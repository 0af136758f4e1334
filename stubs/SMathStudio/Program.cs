// Stand-in for the host program: it creates the plug-in class, registers its functions and
// evaluates the worksheet lines read from standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using CustomFunctions;
using SMath.Manager;
using SMath.Math;
using SMath.Math.Numeric;

namespace SMathStudio
{
    public class Worksheet
    {
        public readonly CustomFunction Plugin = new CustomFunction();
        public Store Store = new Store();

        public Worksheet()
        {
            Store.SessionProfile.PrimitivesExternal.AddRange(Plugin.GetTermsHandled(Store.SessionProfile));
        }

        /// <summary>
        /// Stores a definition name:=expression, or hands a call to the plug-in; returns what the
        /// host prints: the line, its result and value, then the call's trace lines.
        /// </summary>
        public string Run(string line)
        {
            var definition = line.IndexOf(":=");
            if (definition > 0)
            {
                Store.Definitions[line.Substring(0, definition).Trim()] = TermsConverter.ToTerms(line.Substring(definition + 2));
                return line;
            }
            var output = new List<string>();
            try
            {
                output.Add(line + Evaluate(line));
            }
            catch (GeneralException e)
            {
                output.Add(line + " -> error " + e.Message);
            }
            output.AddRange(Store.Trace.Select(trace => "  trace: " + trace));
            Store.Trace.Clear();
            return string.Join(Environment.NewLine, output);
        }

        private string Evaluate(string line)
        {
            var terms = TermsConverter.ToTerms(line);
            var root = terms[terms.Length - 1];
            var k = 0;
            var args = Expression.Split(terms, terms.Length - 1, ref k);
            Term[] result = null;
            if (Plugin.ExpressionEvaluation(root, args, ref Store, ref result))
            {
                var text = " -> " + TermsConverter.ToString(result);
                try
                {
                    return text + " = " + Value(Evaluator.Evaluate(result, Store));
                }
                catch (GeneralException)
                {
                    return text;
                }
            }
            TNumber number = null;
            if (Plugin.NumericEvaluation(root, args.Select(arg => Evaluator.Evaluate(arg, Store)).ToArray(), ref number))
            {
                return " = " + Value(number);
            }
            return ": no function of the plug-in takes this call";
        }

        private static string Value(TNumber number) => TermsConverter.ToString(Evaluator.ToTerms(number));
    }

    public static class Program
    {
        public static void Main()
        {
            var sheet = new Worksheet();
            var functions = sheet.Store.SessionProfile.PrimitivesExternal.Select(info => info.Text + "/" + info.Arguments.Length);
            Console.WriteLine("functions: " + string.Join(", ", functions));
            for (string line; (line = Console.ReadLine()) != null;)
            {
                if (line.Trim().Length > 0)
                {
                    Console.WriteLine(sheet.Run(line));
                }
            }
        }
    }
}
