using SMath.Manager;
using SMath.Math.Numeric;
using SMath.Math.Symbolic;

namespace CustomFunctions.SMathFunctions {
    public static class InterpBilinear {
        public static string SMathFunctionName = "InterpBilinear";
        /// <summary>
        /// Gets the term info of the SMath function. This defines all argument names, number of arguments, and argument requirements
        /// </summary>
        /// <returns>TermInfo for this function</returns>
        public static TermInfo GetTermInfo() {
            return new TermInfo(SMathFunctionName, TermType.Function,
                "Bilinear interpolation. " +
                "Returns the bilinear interpolation of \"3:matrix\" about \"4:variable\" in \"1:vectorRow\" row values " +
                "and \"5:variable\" in \"2:vector\" column values.",
                FunctionSections.Unknown, true,
                new ArgumentInfo(ArgumentSections.RowVector),
                new ArgumentInfo(ArgumentSections.ColumnVector),
                new ArgumentInfo(ArgumentSections.Matrix),
                new ArgumentInfo(ArgumentSections.Variable),
                new ArgumentInfo(ArgumentSections.Variable));
        }
        /// <summary>
        /// Determines if the current term is supported by this function
        /// </summary>
        /// <param name="root">The current level expression tree node</param>
        /// <returns>true if this function is supported, false otherwise</returns>
        public static bool IsSupport(Term root) {
            if (root.ArgsCount == 5 && root.Text == SMathFunctionName) { return true; }
            return false;
        }
        /// <summary>
        /// Calculates the bilinear interpolation of the matrix at the given row and column values
        /// </summary>
        /// <param name="value">The current term</param>
        /// <param name="args">The numeric arguments</param>
        /// <param name="result">The numeric result</param>
        /// <returns>true if a numeric result is calculated, false otherwise</returns>
        public static bool NumericEvaluation(Term value, TNumber[] args, ref TNumber result) {
            // Basic type and value checking
            TMatrix rows = args[0].obj as TMatrix;
            TMatrix cols = args[1].obj as TMatrix;
            TMatrix vals = args[2].obj as TMatrix;
            TNumber row = args[3], col = args[4];
            // Lookup values must be scalars, since a matrix or system argument has no single
            // position in the header vectors.
            if (row.obj is TMatrix || row.obj is TSystem) { throw new GeneralException(Errors.ImproperArgument); }
            if (col.obj is TMatrix || col.obj is TSystem) { throw new GeneralException(Errors.ImproperArgument); }
            int rowCount, colCount;
            if (rows != null && cols != null && vals != null) {
                rowCount = vals.unit.GetLength(0);
                colCount = vals.unit.GetLength(1);
                // The row header vector runs along the matrix columns and the column header vector
                // along its rows, so vals is indexed [column position, row position].
                if (rows.unit.GetLength(1) != colCount || cols.unit.GetLength(0) != rowCount) { throw new GeneralException(Errors.DimsNotEqual); }
            } else { throw new GeneralException(Errors.UnsupportedData); }
            // Binary search the rows and cols to find the correct indexes
            int rowIndex = 0, colIndex = 0, right = colCount - 1;
            // Direction is taken from the first two headers only, so each header vector must be
            // strictly monotonic and hold at least two entries, or the indexing below fails.
            bool isRowAsc = rows[0, 1] > rows[0, 0];
            double rowValue = row.obj.ToDouble();
            // The search keeps rowIndex and right as a bracketing pair until they are adjacent, so
            // rowIndex+1 is always a valid index. A lookup value outside the header range stops at
            // the first or last interval and the result is extrapolated from it.
            while (right - rowIndex > 1) {
                int mid = (rowIndex + right) / 2;
                if (BinaryComparer(rowValue, rows[0, mid].obj.ToDouble(), isRowAsc)) { right = mid; } else { rowIndex = mid; }
            }
            // The column vector is searched the same way, along its rows.
            right = rowCount - 1;
            bool isColAsc = cols[1, 0] > cols[0, 0];
            double colValue = col.obj.ToDouble();
            while (right - colIndex > 1) {
                int mid = (colIndex + right) / 2;
                if (BinaryComparer(colValue, cols[mid, 0].obj.ToDouble(), isColAsc)) { right = mid; } else { colIndex = mid; }
            }
            // Perform bilinear interpolation
            TNumber dri = rows[0, rowIndex + 1] - rows[0, rowIndex];
            // Equal adjacent headers make dri or dci zero and the division below has no finite
            // result.
            TNumber dci = cols[colIndex + 1, 0] - cols[colIndex, 0];
            TNumber da1 = row - rows[0, rowIndex];
            TNumber da2 = col - cols[colIndex, 0];
            TNumber db1 = rows[0, rowIndex + 1] - row;
            TNumber db2 = cols[colIndex + 1, 0] - col;
            // Standard bilinear weighting: each corner is weighted by the opposite sub-rectangle
            // area, then divided by the full cell area dri*dci. Example: headers 0 and 2, lookup
            // 0.5 gives da1=0.5 and db1=1.5, so the lower entry gets weight 0.75.
            result = (db2 * (db1 * vals[colIndex, rowIndex] + da1 * vals[colIndex, rowIndex + 1]) +
                da2 * (db1 * vals[colIndex + 1, rowIndex] + da1 * vals[colIndex + 1, rowIndex + 1])) / (dri * dci);
            return true;
        }
        /// <summary>
        /// Compares a value to a reference to see if the value is less or greater than the reference
        /// </summary>
        /// <param name="value">The double value to compare</param>
        /// <param name="reference">The double reference value to compare against</param>
        /// <param name="asc">Whether the direction of comparison is ascending</param>
        /// <returns>true if the value is less (ascending) or greater (descending), false otherwise</returns>
        public static bool BinaryComparer(double value, double reference, bool asc) {
            // For descending headers the comparison is inverted, so the search still moves toward
            // the side that holds the value.
            if (!asc) { return value > reference; }
            return reference > value;
        }
    }
}
