// Stand-in for the host's API, namespace SMath.Math: the worksheet's store, the preprocessing of
// terms and the stand-in's own numeric evaluator.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SMath.Manager;
using SMath.Math.Numeric;

namespace SMath.Math
{
    public enum OptimizationType { None, Speed }

    public static class Functions
    {
        public const string Mat = "mat";
        public const string Sys = "sys";
        public const string Eval = "eval";
    }

    /// <summary>The worksheet's state: its definitions, settings and trace lines.</summary>
    public class Store
    {
        public OptimizationType Optimization;
        public readonly SessionProfile SessionProfile = new SessionProfile();
        public readonly Dictionary<string, Term[]> Definitions = new Dictionary<string, Term[]>();
        public readonly List<string> Trace = new List<string>();

        public void TraceData(string text) => Trace.Add(text);
    }

    public class Entry
    {
        private readonly string text;

        public Entry(string text)
        {
            this.text = text;
        }

        public List<Term> ToTermsList() => TermsConverter.ToTerms(text).ToList();
    }

    public static class Expression
    {
        /// <summary>
        /// Returns the argument term arrays of the call at index; k receives the number of terms
        /// that the arguments span, less one.
        /// </summary>
        public static Term[][] Split(Term[] terms, int index, ref int k)
        {
            var args = new Term[terms[index].ArgsCount][];
            var end = index - 1;
            for (var a = args.Length - 1; a > -1; a--)
            {
                var span = Span(terms, end);
                args[a] = terms.Skip(end - span + 1).Take(span).ToArray();
                end -= span;
            }
            k = index - end - 2;
            return args;
        }

        /// <summary>The number of terms in the subexpression that ends at index.</summary>
        internal static int Span(IList<Term> terms, int index)
        {
            var span = 1;
            for (var a = 0; a < terms[index].ArgsCount; a++)
            {
                span += Span(terms, index - span);
            }
            return span;
        }
    }

    public static class Computation
    {
        /// <summary>
        /// Replaces each defined name by its definition and each eval(x) by the numeric value of x
        /// written back as terms; all else passes unchanged.
        /// </summary>
        public static Term[] Preprocessing(Term[] terms, ref Store store)
        {
            var list = new List<Term>();
            foreach (var term in terms)
            {
                if (term.Type == TermType.Operand && store.Definitions.TryGetValue(term.Text, out var definition))
                {
                    list.AddRange(Preprocessing(definition, ref store));
                }
                else if (term.Type == TermType.Function && term.Text == Functions.Eval && term.ArgsCount == 1)
                {
                    var start = list.Count - Expression.Span(list, list.Count - 1);
                    var value = Evaluator.Evaluate(list.Skip(start).ToArray(), store);
                    list.RemoveRange(start, list.Count - start);
                    list.AddRange(Evaluator.ToTerms(value));
                }
                else
                {
                    list.Add(term);
                }
            }
            return list.ToArray();
        }
    }

    /// <summary>
    /// The stand-in's own numeric evaluator: numbers, defined names, + - * / ^, unary minus, eval,
    /// and mat(e1,...,en, rows, cols) and sys(...) filled row by row.
    /// </summary>
    public static class Evaluator
    {
        public static TNumber Evaluate(Term[] terms, Store store)
        {
            var stack = new Stack<TNumber>();
            foreach (var term in terms)
            {
                var args = new TNumber[term.ArgsCount];
                for (var a = args.Length - 1; a > -1; a--)
                {
                    args[a] = stack.Pop();
                }
                stack.Push(Apply(term, args, store));
            }
            return stack.Pop();
        }

        private static TNumber Apply(Term term, TNumber[] args, Store store)
        {
            if (args.Length == 0)
            {
                if (double.TryParse(term.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                {
                    return new TNumber(number);
                }
                if (store.Definitions.TryGetValue(term.Text, out var definition))
                {
                    return Evaluate(definition, store);
                }
                throw new GeneralException(term.Text.StartsWith("\"") ? Errors.UnsupportedData : Errors.VariableNotDefined);
            }
            if (term.Type == TermType.Operator)
            {
                switch (term.Text + args.Length)
                {
                    case "+2": return args[0] + args[1];
                    case "-2": return args[0] - args[1];
                    case "*2": return args[0] * args[1];
                    case "/2": return args[0] / args[1];
                    case "^2": return new TNumber(System.Math.Pow(args[0].obj.ToDouble(), args[1].obj.ToDouble()));
                    case "-1": return new TNumber(-args[0].obj.ToDouble());
                }
            }
            else if (term.Text == Functions.Eval && args.Length == 1)
            {
                return args[0];
            }
            else if ((term.Text == Functions.Mat || term.Text == Functions.Sys) && args.Length > 2)
            {
                var rows = (int)args[args.Length - 2].obj.ToDouble();
                var cols = (int)args[args.Length - 1].obj.ToDouble();
                if (rows * cols != args.Length - 2)
                {
                    throw new GeneralException(Errors.DimsNotEqual);
                }
                var unit = new TNumber[rows, cols];
                for (var e = 0; e < unit.Length; e++)
                {
                    unit[e / cols, e % cols] = args[e];
                }
                return new TNumber(term.Text == Functions.Mat ? new TMatrix(unit) : (TValue)new TSystem(unit));
            }
            throw new GeneralException(Errors.UnknownFunction);
        }

        /// <summary>Writes a value back as terms: a matrix as mat(...), a system as sys(...).</summary>
        public static Term[] ToTerms(TNumber value)
        {
            var terms = new List<Term>();
            Write(value, terms);
            return terms.ToArray();
        }

        private static void Write(TNumber value, List<Term> terms)
        {
            var unit = (value.obj as TMatrix)?.unit ?? (value.obj as TSystem)?.unit;
            if (unit == null)
            {
                terms.Add(new Term(value.obj.ToDouble().ToString(CultureInfo.InvariantCulture), TermType.Number, 0));
                return;
            }
            foreach (var element in unit)
            {
                Write(element, terms);
            }
            terms.Add(new Term(unit.GetLength(0).ToString(), TermType.Number, 0));
            terms.Add(new Term(unit.GetLength(1).ToString(), TermType.Number, 0));
            terms.Add(new Term(value.obj is TMatrix ? Functions.Mat : Functions.Sys, TermType.Function, unit.Length + 2));
        }
    }
}
