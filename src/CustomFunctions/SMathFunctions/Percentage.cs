using System.Collections.Generic;
using SMath.Math;
using SMath.Manager;             // use TermInfo class

namespace CustomFunctions.SMathFunctions
{
    /// <summary>
    /// Static helpers called by the plugin host: GetTermInfo for autocomplete, IsSupport to claim a
    /// term, ExpressionEvaluation to rewrite it.
    /// </summary>
    public static class Percentage
    {
        /// <summary>
        /// Public mutable field; changing it renames the function both in autocomplete and in the
        /// IsSupport match, since both read this value.
        /// </summary>
        public static string SMathFunctionName = "perc";

        /// <summary>
        /// Function information: name, category, description, arguments, etc. Used for autocomplete.
        /// </summary>
        /// <returns></returns>
        public static TermInfo GetTermInfo()
        {
            // TermInfo constructor
            return new TermInfo
            (
                name: SMathFunctionName,
                type: TermType.Function,
                description: "Percentage.",
                sections: FunctionSections.Unknown,
                preview: true,
                arguments: new ArgumentInfo[]
                {
                    new ArgumentInfo(ArgumentSections.Generic, true),
                }
            );
        }

        /// <summary>
        /// IsSupport returns true if this function handles the expression: the function
        /// name matches and it has exactly one argument.
        /// </summary>
        /// <param name="root"></param>
        /// <returns></returns>
        public static bool IsSupport(Term root)
        {
            // Calls with any other argument count or name fall through to false, so they are left
            // for other handlers.
            if (root.ArgsCount == 1 && root.Text == SMathFunctionName)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This function controls how a custom function is calculated.
        /// </summary>
        /// <param name="root">term tree (current node)</param>
        /// <param name="args">all child nodes</param>
        /// <param name="context">variables</param>
        /// <param name="result">redefined expression</param>
        /// <returns></returns>
        public static bool ExpressionEvaluation
        (
            Term root, 
            Term[][] args, 
            ref Store context, 
            ref Term[] result
        )
        {
            // args[0] is the only argument, guaranteed present because IsSupport accepts exactly
            // one.
            List<Term> terms = new List<Term>();

            // Add percentage input to parse tree
            terms.AddRange(args[0]);
            // Add factor 100
            terms.Add(new Term(text: "100", type: TermType.Operand, additional: 0));
            // Add divide by sign
            terms.Add(new Term(text: "/", type: TermType.Operator, additional: 2));
            // Set output
            result = terms.ToArray();

            // The term array is postfix: the argument's own terms, then the divisor, then "/" with
            // additional 2 meaning two operands, so perc(50) becomes 50 100 / and evaluates to
            // 0.5.
            return true;
        }
    }
}
