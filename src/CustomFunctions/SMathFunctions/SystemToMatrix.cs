/*
 * Implements the SMath function sys2mat, which turns systems in its argument into matrices.
 * Convert first appends an eval term to the postfix terms and evaluates them. It then prints the
 * result to text, renames each "sys(" to "mat(", and parses the text back. If any of that throws,
 * Convert instead walks the terms from the end on a stack. Each sys term is renamed to mat with
 * its arguments kept. A one-argument function applied to a sys is instead applied to each element,
 * and each element is converted recursively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMath.Manager;
using SMath.Math;

namespace CustomFunctions.SMathFunctions
{
    public static class SystemToMatrix
    {
        public static string SMathFunctionName = "sys2mat";

        public static TermInfo GetTermInfo()
        {
            return new TermInfo(
                SMathFunctionName,
                TermType.Function,
                "Converts systems to matrices.",
                FunctionSections.Unknown,
                true,
                new ArgumentInfo(ArgumentSections.Immediate, true)
                );
        }

        public static bool IsSupport(Term root)
        {
            // Matches only a one-argument call with this exact name.
            if (root.ArgsCount == 1 && root.Text == SMathFunctionName)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 式評価
        /// </summary>
        /// <param name="root"></param>
        /// <param name="args"></param>
        /// <param name="store"></param>
        /// <param name="result"></param>
        /// <returns>常にtrueを返す</returns>
        public static bool ExpressionEvaluation(Term root, Term[][] args, ref Store store, ref Term[] result)
        {
            var variable = Computation.Preprocessing(args[0], ref store);
            result = Convert(variable, store);
            return true;
        }

        public static Term[] Convert(Term[] variable, Store store)
        {
            try
            {
                // Evalを使用して計算した結果を利用する
                var expression = new List<Term>();
                expression.AddRange(variable);
                // The eval term is appended last, so in postfix order it takes the whole input as
                // its one argument.
                expression.Add(new Term(Functions.Eval, TermType.Function, 1));
                var result = Computation.Preprocessing(expression.ToArray(), ref store);
                var text = TermsConverter.ToString(result);
                // The replacement works on the printed text, so every "sys(" in the evaluated
                // result becomes "mat(", nested ones included.
                return TermsConverter.ToTerms(text.Replace("sys(", "mat("));
            }
            catch
            {
                // Evalが使用できない場合の分岐
                var list = new Stack<Term>();
                // Terms pushed from the end come back out of the stack's ToArray in their original
                // order.
                var i = variable.Length - 1;
                while (i > -1)
                {
                    //連立方程式の場合
                    if (variable[i].Type == TermType.Function && variable[i].ArgsCount == 1 && variable[i - 1].Text == Functions.Sys)
                    {
                        // This case is a one-argument function whose argument is a sys. The result
                        // is a one-column matrix with the sys argument count minus 2 rows, for
                        // example 2 rows for a sys with 4 arguments.
                        list.Push(new Term(Functions.Mat, TermType.Function, variable[i - 1].ArgsCount));
                        list.Push(new Term("1", TermType.Number, 0));
                        list.Push(new Term((variable[i - 1].ArgsCount - 2).ToString(), TermType.Number, 0));

                        var k = 0;
                        // Split breaks the sys term's postfix operands into its separate arguments
                        // and reports a further count through k.
                        var args = Expression.Split(variable, i - 1, ref k);
                        for (int j = variable[i - 1].ArgsCount - 3; j > -1; j--)
                        {
                            // For each element, the one-argument function is pushed first, then
                            // the element after it is converted recursively. In the final order
                            // this reads as that function applied to the converted element, so the
                            // function is mapped over the matrix.
                            list.Push(variable[i]);
                            Extensions.PushRange(list, Convert(args[j], store));
                        }
                        // Moves back past the function, the sys term and its two trailing terms,
                        // plus the k terms that Split reported.
                        i -= 3 + k;
                    }
                    //行列の場合
                    else if (variable[i].Type == TermType.Function && variable[i].Text == Functions.Sys)
                    {
                        // Any other sys term only changes its name to mat, keeping its argument
                        // count. Its arguments are handled as the scan reaches them.
                        list.Push(new Term(Functions.Mat, TermType.Function, variable[i].ArgsCount));
                        i--;
                    }
                    else
                    {
                        list.Push(variable[i]);
                        i--;
                    }
                }
                // The fallback result is preprocessed with the same store before it is returned.
                return Computation.Preprocessing(list.ToArray(), ref store);
            }
        }
    }
}
