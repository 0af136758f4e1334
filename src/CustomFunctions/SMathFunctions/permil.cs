using System.Collections.Generic;
using SMath.Math;
using SMath.Manager;             // use TermInfo class

namespace CustomFunctions.SMathFunctions
{
    public static class permil
    {
        /// <summary>
        /// Public mutable field read by both GetTermInfo and IsSupport, so changing it renames the
        /// function everywhere at once.
        /// </summary>
        public static string SMathFunctionName = "permil";
                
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
                description: "Permil, parts per thousand.",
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
            // Both the one-argument count and the exact name must match; anything else returns
            // false and is left to other handlers.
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
            // args[0] always exists here because IsSupport admits only single-argument calls.
            List<Term> terms = new List<Term>();

            // Add permil input to parse tree
            terms.AddRange(args[0]);
            // Add factor 1000
            terms.Add(new Term(text: "1000", type: TermType.Operand, additional: 0));
            // Add divide by sign
            terms.Add(new Term(text: "/", type: TermType.Operator, additional: 2));
            // Set output
            result = terms.ToArray();

            // Output is postfix: argument terms, then 1000, then "/" taking two operands, so
            // permil(25) becomes 25 1000 / and evaluates to 0.025.
            return true;
        }
    }
}
