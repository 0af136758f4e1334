/*
 * Implements the SMath function sys2mat.1, which turns one system found in its argument into a
 * one-column matrix and copies every other term unchanged. The host calls GetTermInfo to register
 * the function, then IsSupport to match a call, then ExpressionEvaluation. ExpressionEvaluation
 * preprocesses the single argument and passes its postfix terms to Convert. Convert rebuilds the
 * sequence and preprocesses it again with the same store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMath.Manager;
using SMath.Math;

namespace CustomFunctions.SMathFunctions
{
    /// <summary>
    /// 最初の連立方程式を行列に変換する
    /// </summary>
    public static class FirstSystemToMatrix
    {
        /// <summary>
        /// 関数名
        /// </summary>
        public static string SMathFunctionName = "sys2mat.1";

        public static TermInfo GetTermInfo()
        {
            return new TermInfo(
                SMathFunctionName,
                TermType.Function,
                "Converts the first system to matrix.",
                FunctionSections.Unknown,
                true,
                new ArgumentInfo(ArgumentSections.Immediate, true)
                );
        }

        public static bool IsSupport(Term root)
        {
            // Only a call with this exact name and exactly one argument is supported.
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
            // Terms are read from the end and pushed on a stack, so ToArray returns them in their
            // original postfix order.
            var list = new Stack<Term>();
            var i = variable.Length - 1;
            // The converted flag stops the conversion after the first system, so later ones are copied
            // unchanged.
            var converted = false;
            while (i > -1)
            {
                //連立方程式の場合
                if (converted == false && variable[i].Type == TermType.Function && variable[i].ArgsCount > 2 && variable[i].Text == Functions.Sys)
                {
                    if (variable[i].ArgsCount != 3 || store.Optimization != OptimizationType.Speed)
                    {
                        // In postfix order the sys term comes right after its two trailing
                        // argument terms. Pushing mat, then 1, then the count yields "..., count,
                        // 1, mat". For example, a sys with 4 arguments becomes a mat whose first
                        // two arguments are kept, with 2 rows and 1 column.
                        list.Push(new Term(Functions.Mat, TermType.Function, variable[i].ArgsCount));
                        list.Push(new Term("1", TermType.Number, 0));
                        list.Push(new Term((variable[i].ArgsCount - 2).ToString(), TermType.Number, 0));
                        converted = true;
                    }
                    // Moves back past the sys term and the two single terms before it, which the
                    // pushes above replace.
                    i -= 3;
                }
                else
                {
                    list.Push(variable[i]);
                    i--;
                }
            }
            return Computation.Preprocessing(list.ToArray(), ref store);
        }
    }
}
