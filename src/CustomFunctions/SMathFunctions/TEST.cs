using SMath.Drawing.Units;
using SMath.Manager;
using SMath.Math;
using SMath.Math.Numeric;
using SMath.Math.Symbolic;
using SMath.Drawing;
using SMath.Controls;
using System;

namespace CustomFunctions.SMathFunctions {
  public static class TEST {

    /// <summary>
    /// This name is what worksheets call.
    /// </summary>
    public static string SMathFunctionName = "CF_TEST";

    // Specify all primitive function properties in the TermInfo object below
    // including function names and signatures, help menu string, and properties as below
    public static TermInfo GetTermInfo() {      
      return new TermInfo(
        SMathFunctionName,
        TermType.External,
        "[TEST] Custom Functions test on the fly",
        FunctionSections.Unknown,
        false, // HelpVisible DO NOT TOUCH
        
        // One ArgumentInfo object per argument defining the property (r->v) or force integer (forced)
        new ArgumentInfo(ArgumentSections.Forced)
      );
    }

    // More Fine-grained custom support checks, e.g. based on supplied parameters.
    // Return true if the function call is support; false otherwise
    public static bool IsSupport(Term root) {
      // Returning false means no extra support check accepts a call.
      return false;
    }

    // The core implementation of the SMath function goes here.
    // result -> the application's base directory as a string
    
    public static bool ExpressionEvaluation(Term root, Term[][] args, ref Store context, ref Term[] result) {
    	// The numbered trace lines show in the trace output how far evaluation got.
    	context.TraceData("---------------");      
    	context.TraceData("1");      
    	// The enumerator returned here is discarded; the call runs only between the two trace
    	// markers.
    	context.SessionProfile.PrimitivesExternal.GetEnumerator(false,TermType.External,context.SessionProfile);
		context.TraceData("2");      
    	// The base directory is wrapped in literal double quotes so the Entry parses as a string
    	// value rather than as an expression.
    	result = new Entry("\""+ AppDomain.CurrentDomain.BaseDirectory + "\"").ToTermsList().ToArray();
    	return true;    
    
    }
    

  }
}
