/*
 * Supplies two Stack helpers, the attribute the compiler needs for them, and the plug-in class
 * that dispatches host calls. GetTermsHandled tells the host which functions exist. Symbolic calls
 * go through ExpressionEvaluation to the first function class that accepts the root term. Numeric
 * calls go through NumericEvaluation, which only InterpBilinear can take.
 */
using System;
using System.Collections.Generic;
using SMath;
using SMath.Manager;
using SMath.Math;
using SMath.Math.Symbolic;
using SMath.Math.Numeric;

public static class Extensions
{
    public static void PushRange<T>(this Stack<T> stack, IList<T> collection)
    {
        // Pushes from the last item to the first, so collection[0] ends on top. For example, [a,
        // b, c] is pushed as c, b, a, and popping then yields a, b, c in list order.
        for (int i = collection.Count - 1; i > -1; i--)
        {
            stack.Push(collection[i]);
        }
    }


    /// <summary>
    /// Returns items in pop order, top first. It stops early when the stack empties, so it can
    /// return fewer than amount items. A negative amount is rejected by the List capacity
    /// constructor.
    /// </summary>
    public static List<T> PopRange<T>(this Stack<T> stack, int amount)
    {
        List<T> list = new List<T>(amount);
        while (amount-- > 0 && stack.Count > 0)
        {
            list.Add(stack.Pop());
        }
        return list;
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// The compiler needs an attribute with this full name to compile the `this` parameters of the
    /// Extensions methods.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class ExtensionAttribute : Attribute
    {
        public ExtensionAttribute()
        {
        }
    }
}

namespace CustomFunctions
{
    using CustomFunctions.SMathFunctions;

    /// <summary>
    /// The plug-in class that the host creates: it lists the functions and hands each call to the
    /// function class that takes it.
    /// </summary>
    public class CustomFunction : IPluginHandleEvaluation, IPluginLowLevelEvaluation, IPluginLowLevelEvaluationFast
    {
        /// <summary>
        /// Lists one TermInfo for each function class this plug-in evaluates.
        /// </summary>
        public TermInfo[] GetTermsHandled(SessionProfile sessionProfile)
        {
            return new TermInfo[]
            {
                Percentage.GetTermInfo(),
                permil.GetTermInfo(),
                MatrixToSystem.GetTermInfo(),
                FirstSystemToMatrix.GetTermInfo(),
                SystemToMatrix.GetTermInfo(),
                InterpBilinear.GetTermInfo(),
                TEST.GetTermInfo()
            };
        }

        /// <summary>
        /// Checks run in this fixed order and the first class that accepts the root wins, so
        /// reordering changes which class handles a term more than one would accept.
        /// </summary>
        public bool ExpressionEvaluation(Term root, Term[][] args, ref Store context, ref Term[] result)
        {
            if (Percentage.IsSupport(root))
            {
                return Percentage.ExpressionEvaluation(root, args, ref context, ref result);
            }
            if (permil.IsSupport(root))
            {
                return permil.ExpressionEvaluation(root, args, ref context, ref result);
            }
            if (MatrixToSystem.IsSupport(root))
            {
                return MatrixToSystem.ExpressionEvaluation(root, args, ref context, ref result);
            }
            if (FirstSystemToMatrix.IsSupport(root))
            {
                return FirstSystemToMatrix.ExpressionEvaluation(root, args, ref context, ref result);
            }
            if (SystemToMatrix.IsSupport(root))
            {
                return SystemToMatrix.ExpressionEvaluation(root, args, ref context, ref result);
            }
            // CF_TEST takes one argument, as its TermInfo declares; TEST.IsSupport is only its
            // extra check.
            if ((root.ArgsCount == 1 && root.Text == TEST.SMathFunctionName) || TEST.IsSupport(root))
            {
                return TEST.ExpressionEvaluation(root, args, ref context, ref result);
            }
            // False means none of the classes here took the term.
            return false;
        }

        /// <summary>
        /// Only InterpBilinear is offered numeric arguments, and any other term gets false.
        /// </summary>
        public bool NumericEvaluation(Term value, TNumber[] args, ref TNumber result)
        {
            if (InterpBilinear.IsSupport(value))
            {
                return InterpBilinear.NumericEvaluation(value, args, ref result);
            }
            return false;
        }
    }
}
