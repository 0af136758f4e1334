// Stand-in for the host's API, namespace SMath.Manager: terms, function descriptions, errors and
// the plug-in interfaces, with only the members that the plug-in and the host stand-in call.
using System;
using System.Collections.Generic;
using SMath.Math;
using SMath.Math.Numeric;

namespace SMath.Manager
{
    public enum TermType { Function, Operand, Operator, Number, External }

    /// <summary>
    /// One term of an expression in postfix order: a function or operator follows its
    /// arguments, and ArgsCount says how many it takes.
    /// </summary>
    public class Term
    {
        public readonly string Text;
        public readonly TermType Type;
        public readonly int ArgsCount;

        public Term(string text, TermType type, int additional)
        {
            Text = text;
            Type = type;
            ArgsCount = additional;
        }
    }

    public enum FunctionSections { Unknown }

    public enum ArgumentSections { Generic, Forced, Immediate, RowVector, ColumnVector, Matrix, Variable }

    public class ArgumentInfo
    {
        public ArgumentInfo(ArgumentSections section, bool forced = false)
        {
        }
    }

    /// <summary>
    /// A function's description; the stand-in keeps what the host reads: name, type and arguments.
    /// </summary>
    public class TermInfo
    {
        public readonly string Text;
        public readonly TermType Type;
        public readonly ArgumentInfo[] Arguments;

        public TermInfo(string name, TermType type, string description, FunctionSections sections, bool preview, params ArgumentInfo[] arguments)
        {
            Text = name;
            Type = type;
            Arguments = arguments;
        }
    }

    public class TermInfoCollection : List<TermInfo>
    {
        /// <summary>Enumerates the registered functions of the given type; the stand-in ignores option.</summary>
        public IEnumerator<TermInfo> GetEnumerator(bool option, TermType type, SessionProfile sessionProfile)
        {
            return FindAll(info => info.Type == type).GetEnumerator();
        }
    }

    public class SessionProfile
    {
        public readonly TermInfoCollection PrimitivesExternal = new TermInfoCollection();
    }

    public enum Errors { ImproperArgument, DimsNotEqual, UnsupportedData, VariableNotDefined, UnknownFunction, SyntaxError }

    public class GeneralException : Exception
    {
        public GeneralException(Errors error) : base(error.ToString())
        {
        }
    }

    public interface IPluginHandleEvaluation
    {
        TermInfo[] GetTermsHandled(SessionProfile sessionProfile);
    }

    public interface IPluginLowLevelEvaluation
    {
        bool ExpressionEvaluation(Term root, Term[][] args, ref Store context, ref Term[] result);
    }

    public interface IPluginLowLevelEvaluationFast
    {
        bool NumericEvaluation(Term value, TNumber[] args, ref TNumber result);
    }
}
