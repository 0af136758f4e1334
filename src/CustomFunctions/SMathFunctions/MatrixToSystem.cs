/*
 * Implements the SMath function mat2sys.1, which rewrites one matrix in its argument as a system
 * and leaves every other term as it was. ExpressionEvaluation preprocesses the single argument and
 * hands the postfix terms to Convert. Convert scans the terms from the end and replaces the
 * matrix's function term and its last two argument terms. The function term becomes sys, and the
 * two arguments become the element count and a 1. The rebuilt sequence is preprocessed again with
 * the same store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMath.Manager;
using SMath.Math;

namespace CustomFunctions.SMathFunctions
{
    /// <summary>
    /// 第一引数を行列方程式系に変換する
    /// </summary>
    public static class MatrixToSystem
    {
        /// <summary>
        /// 関数名
        /// </summary>
        public static string SMathFunctionName = "mat2sys.1";

        public static TermInfo GetTermInfo()
        {
            return new TermInfo(
                SMathFunctionName,
                TermType.Function,
                "Converts the first matrix into a system.",
                FunctionSections.Unknown,
                true,
                new ArgumentInfo(ArgumentSections.Immediate, true)
                );
        }

        public static bool IsSupport(Term root)
        {
            // Anything other than one argument under this exact name is left for other functions.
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
            // Pushing while scanning backwards makes the stack's ToArray give the terms back in
            // forward postfix order.
            var list = new Stack<Term>();
            var i = variable.Length - 1;
            var converted = false;
            // The converted flag limits the rewrite to one matrix: the first one met while scanning from
            // the end.
            while (i > -1)
            {
                //行列の場合
                if (converted == false && variable[i].Type == TermType.Function && variable[i].ArgsCount > 2 && variable[i].Text == Functions.Mat)
                {
                    //mat(2, 2, 1, 3, 5, 8)
                    if (variable[i].ArgsCount != 3 || store.Optimization != OptimizationType.Speed)
                    {
                        // The pushes produce "..., count, 1, sys" in the final order. For example,
                        // a mat term with 5 arguments keeps its first three arguments, then gets 3
                        // and 1 as its last two.
                        list.Push(new Term(Functions.Sys, TermType.Function, variable[i].ArgsCount));
                        list.Push(new Term("1", TermType.Number, 0));
                        list.Push(new Term((variable[i].ArgsCount - 2).ToString(), TermType.Number, 0));
                        converted = true;
                    }
                    // Skips the mat term and the two dimension terms just before it, since the
                    // three pushes above stand in for them.
                    i -= 3;
                }
                else
                {
                    list.Push(variable[i]);
                    i--;
                }
            }
            // The rewritten terms are preprocessed with the same store, as the input was.
            return Computation.Preprocessing(list.ToArray(), ref store);
        }
    }
}
