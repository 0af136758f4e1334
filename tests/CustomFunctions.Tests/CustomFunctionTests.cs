using System;
using System.Linq;
using SMath.Math;
using SMathStudio;
using Xunit;

namespace CustomFunctions.Tests
{
    /// <summary>Each call runs through CustomFunction as the host stand-in joins it.</summary>
    public class CustomFunctionTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so definitions, trace lines and Optimization
        /// set in one test never reach another.
        /// </summary>
        private readonly Worksheet sheet = new Worksheet();

        [Fact]
        public void ListsItsSevenFunctionsAndTakesNoOther()
        {
            var names = sheet.Store.SessionProfile.PrimitivesExternal.Select(info => info.Text);
            // The order is the one GetTermsHandled returns, which the Worksheet constructor copies
            // into PrimitivesExternal.
            Assert.Equal(new[] { "perc", "permil", "mat2sys.1", "sys2mat.1", "sys2mat", "InterpBilinear", "CF_TEST" }, names);
            // Both plug-in paths declined foo, so Run falls through to the host's own message.
            Assert.Equal("foo(1): no function of the plug-in takes this call", sheet.Run("foo(1)"));
        }

        [Fact]
        public void PercDividesBy100() => Assert.Equal("perc(50) -> 50/100 = 0.5", sheet.Run("perc(50)"));

        [Fact]
        public void PermilDividesBy1000() => Assert.Equal("permil(25) -> 25/1000 = 0.025", sheet.Run("permil(25)"));

        [Fact]
        public void CfTestGivesBaseDirectoryAndTraces()
        {
            var lines = sheet.Run("CF_TEST(1)").Split(Environment.NewLine);
            Assert.Equal(new[] { "CF_TEST(1) -> \"" + AppDomain.CurrentDomain.BaseDirectory + "\"", "  trace: ---------------", "  trace: 1", "  trace: 2" }, lines);
        }

        [Fact]
        public void InterpBilinearInterpolates()
        {
            // The axes are [0,10] and [0;5] and the table is [[1,2],[3,4]]. Both lookups sit
            // midway, so the expected value is the mean of the four corners, (1+2+3+4)/4 = 2.5.
            var line = "InterpBilinear(mat(0,10,1,2), mat(0,5,2,1), mat(1,2,3,4,2,2), 5, 2.5)";
            Assert.Equal(line + " = 2.5", sheet.Run(line));
        }

        /// <summary>
        /// Each row spoils one argument. The first gives a second axis of three entries against two
        /// table rows, the second gives a matrix as the second lookup, and the third gives a number
        /// in place of the first axis.
        /// </summary>
        [Theory]
        [InlineData("mat(0,10,1,2), mat(0,5,7,3,1), mat(1,2,3,4,2,2), 5, 2.5", "DimsNotEqual")]
        [InlineData("mat(0,10,1,2), mat(0,5,2,1), mat(1,2,3,4,2,2), 5, mat(2.5,1,1)", "ImproperArgument")]
        [InlineData("3, mat(0,5,2,1), mat(1,2,3,4,2,2), 5, 2.5", "UnsupportedData")]
        public void InterpBilinearRefusesBadArguments(string args, string error)
        {
            Assert.Equal("InterpBilinear(" + args + ") -> error " + error, sheet.Run("InterpBilinear(" + args + ")"));
        }

        /// <summary>
        /// The table mat(1,2,3,4,5,6,2,3) is [[1,2,3],[4,5,6]], and the second lookup 0 picks its
        /// first row. On the falling axis [20,10,0], 15 lies midway between 1 and 2, giving 1.5. On
        /// [0,10,20], 30 and -10 extend the end slopes of 1 per 10 to 4 and 0.
        /// </summary>
        [Theory]
        [InlineData("mat(20,10,0,1,3)", "15", "1.5")]
        [InlineData("mat(0,10,20,1,3)", "30", "4")]
        [InlineData("mat(0,10,20,1,3)", "-10", "0")]
        public void InterpBilinearFindsIntervalOrExtrapolates(string rows, string lookup, string value)
        {
            var line = "InterpBilinear(" + rows + ", mat(0,5,2,1), mat(1,2,3,4,5,6,2,3), " + lookup + ", 0)";
            Assert.Equal(line + " = " + value, sheet.Run(line));
        }

        [Fact]
        public void Mat2SysTurnsADefinedMatrixIntoASystem()
        {
            sheet.Run("M:=mat(1,2,3,4,2,2)");
            // The 2 by 2 matrix comes back as a system of four rows and one column, with its
            // elements in row order.
            Assert.Equal("mat2sys.1(M) -> sys(1,2,3,4,4,1) = sys(1,2,3,4,4,1)", sheet.Run("mat2sys.1(M)"));
        }

        [Fact]
        public void Sys2Mat1TurnsASystemIntoAMatrix()
        {
            Assert.Equal("sys2mat.1(sys(1,2,3,3,1)) -> mat(1,2,3,3,1) = mat(1,2,3,3,1)", sheet.Run("sys2mat.1(sys(1,2,3,3,1))"));
        }

        [Fact]
        public void Sys2MatEvaluatesThenRewrites()
        {
            // The elements come back computed: 1+1 as 2 and 2*3 as 6.
            Assert.Equal("sys2mat(sys(1+1,2*3,2,1)) -> mat(2,6,2,1) = mat(2,6,2,1)", sheet.Run("sys2mat(sys(1+1,2*3,2,1))"));
        }

        [Theory]
        [InlineData(OptimizationType.Speed, "5", "5")]
        [InlineData(OptimizationType.None, "sys(5,1,1)", "mat(5,1,1)")]
        public void OneByOneIsUnwrappedOnlyForSpeed(OptimizationType optimization, string system, string matrix)
        {
            // Worksheet hands its Store to the plug-in by reference, so this setting reaches the
            // call. With Speed, a 1 by 1 result is the bare element 5.
            sheet.Store.Optimization = optimization;
            Assert.StartsWith("mat2sys.1(mat(5,1,1)) -> " + system + " = ", sheet.Run("mat2sys.1(mat(5,1,1))"));
            Assert.StartsWith("sys2mat.1(sys(5,1,1)) -> " + matrix + " = ", sheet.Run("sys2mat.1(sys(5,1,1))"));
        }

        [Theory]
        [InlineData("mat2sys.1(mat(1,2,1,2)+mat(3,4,1,2))", "mat(1,2,1,2)+sys(3,4,2,1)")]
        [InlineData("sys2mat.1(sys(5,6,2,1)+sys(7,8,2,1))", "sys(5,6,2,1)+mat(7,8,2,1)")]
        public void OnlyTheFirstFromTheEndIsRewritten(string line, string result)
        {
            Assert.Equal(line + " -> " + result, sheet.Run(line));
        }

        [Theory]
        [InlineData("sys2mat(mat(sys(1,2,2,1),3,2,1))", "mat(mat(1,2,2,1),3,2,1) = mat(mat(1,2,2,1),3,2,1)")]
        [InlineData("sys2mat(sys(a,b,2,1))", "mat(a,b,2,1)")]
        [InlineData("sys2mat(2+sqrt(sys(a,b,2,1)))", "2+mat(sqrt(a),sqrt(b),2,1)")]
        public void Sys2MatRewritesNestedSystemsAndFallsBackWhenEvalFails(string line, string result)
        {
            Assert.Equal(line + " -> " + result, sheet.Run(line));
        }
    }
}
