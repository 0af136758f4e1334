// Stand-in for the host's API, namespace SMath.Math: reads worksheet text into postfix terms and
// writes terms back as text.
using System.Collections.Generic;
using System.Linq;
using SMath.Manager;

namespace SMath.Math
{
    public static class TermsConverter
    {
        // Binding levels used in writing: + -, * /, unary minus, ^, and a plain operand or call.
        private const int Sum = 1, Product = 2, Negation = 3, Power = 4, Atom = 9;

        /// <summary>
        /// Parses numbers, names, "quoted strings", calls name(a,b,...), parentheses, + - * / ^
        /// and unary minus.
        /// </summary>
        public static Term[] ToTerms(string text)
        {
            var reader = new Reader(text);
            reader.ReadSum();
            if (reader.Peek() != '\0')
            {
                throw new GeneralException(Errors.SyntaxError);
            }
            return reader.Terms.ToArray();
        }

        /// <summary>Writes terms as text that ToTerms reads back into the same terms.</summary>
        public static string ToString(Term[] terms)
        {
            var stack = new Stack<(string Text, int Level)>();
            foreach (var term in terms)
            {
                var args = new (string Text, int Level)[term.ArgsCount];
                for (var a = args.Length - 1; a > -1; a--)
                {
                    args[a] = stack.Pop();
                }
                if (term.Type != TermType.Operator)
                {
                    var text = args.Length == 0 ? term.Text : term.Text + "(" + string.Join(",", args.Select(arg => arg.Text)) + ")";
                    stack.Push((text, term.Text.StartsWith("-") ? Negation : Atom));
                }
                else if (args.Length == 1)
                {
                    stack.Push(("-" + Wrap(args[0], Negation), Negation));
                }
                else
                {
                    var level = term.Text == "^" ? Power : term.Text == "*" || term.Text == "/" ? Product : Sum;
                    var right = level == Power ? level : level + 1;
                    var left = level == Power ? level + 1 : level;
                    stack.Push((Wrap(args[0], left) + term.Text + Wrap(args[1], right), level));
                }
            }
            return stack.Pop().Text;
        }

        private static string Wrap((string Text, int Level) arg, int level) => arg.Level < level ? "(" + arg.Text + ")" : arg.Text;

        private sealed class Reader
        {
            public readonly List<Term> Terms = new List<Term>();
            private readonly string text;
            private int pos;

            public Reader(string text)
            {
                this.text = text;
            }

            public char Peek()
            {
                while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                {
                    pos++;
                }
                return pos < text.Length ? text[pos] : '\0';
            }

            private bool Take(char c)
            {
                if (Peek() != c)
                {
                    return false;
                }
                pos++;
                return true;
            }

            private void Expect(char c)
            {
                if (!Take(c))
                {
                    throw new GeneralException(Errors.SyntaxError);
                }
            }

            private void Add(string text, TermType type, int count) => Terms.Add(new Term(text, type, count));

            public void ReadSum() => ReadChain("+-", ReadProduct);

            private void ReadProduct() => ReadChain("*/", ReadUnary);

            /// <summary>Reads operands joined by left-associative binary operators.</summary>
            private void ReadChain(string operators, System.Action readOperand)
            {
                readOperand();
                for (var c = Peek(); operators.IndexOf(c) > -1; c = Peek())
                {
                    pos++;
                    readOperand();
                    Add(c.ToString(), TermType.Operator, 2);
                }
            }

            private void ReadUnary()
            {
                if (Take('-'))
                {
                    ReadUnary();
                    Add("-", TermType.Operator, 1);
                    return;
                }
                ReadPrimary();
                if (Take('^'))
                {
                    ReadUnary();
                    Add("^", TermType.Operator, 2);
                }
            }

            private void ReadPrimary()
            {
                var c = Peek();
                var start = pos;
                if (Take('('))
                {
                    ReadSum();
                    Expect(')');
                }
                else if (c == '"')
                {
                    pos = text.IndexOf('"', pos + 1) + 1;
                    if (pos == 0)
                    {
                        throw new GeneralException(Errors.SyntaxError);
                    }
                    Add(text.Substring(start, pos - start), TermType.Operand, 0);
                }
                else if (char.IsDigit(c) || c == '.')
                {
                    Skip(ch => char.IsDigit(ch) || ch == '.');
                    Add(text.Substring(start, pos - start), TermType.Number, 0);
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    Skip(ch => char.IsLetterOrDigit(ch) || ch == '.' || ch == '_');
                    var name = text.Substring(start, pos - start);
                    var count = 0;
                    if (Take('('))
                    {
                        do
                        {
                            ReadSum();
                            count++;
                        }
                        while (Take(','));
                        Expect(')');
                    }
                    Add(name, count == 0 ? TermType.Operand : TermType.Function, count);
                }
                else
                {
                    throw new GeneralException(Errors.SyntaxError);
                }
            }

            private void Skip(System.Func<char, bool> part)
            {
                while (pos < text.Length && part(text[pos]))
                {
                    pos++;
                }
            }
        }
    }
}
