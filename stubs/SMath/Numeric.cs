// Stand-in for the host's API, namespace SMath.Math.Numeric: numeric values, with arithmetic and
// comparisons computed on real numbers.
using SMath.Manager;

namespace SMath.Math.Numeric
{
    public class TNumber
    {
        public readonly TValue obj;

        public TNumber(TValue obj)
        {
            this.obj = obj;
        }

        public TNumber(double value) : this(new TDouble(value))
        {
        }

        public static TNumber operator +(TNumber a, TNumber b) => new TNumber(a.obj.ToDouble() + b.obj.ToDouble());
        public static TNumber operator -(TNumber a, TNumber b) => new TNumber(a.obj.ToDouble() - b.obj.ToDouble());
        public static TNumber operator *(TNumber a, TNumber b) => new TNumber(a.obj.ToDouble() * b.obj.ToDouble());
        public static TNumber operator /(TNumber a, TNumber b) => new TNumber(a.obj.ToDouble() / b.obj.ToDouble());
        public static bool operator >(TNumber a, TNumber b) => a.obj.ToDouble() > b.obj.ToDouble();
        public static bool operator <(TNumber a, TNumber b) => a.obj.ToDouble() < b.obj.ToDouble();
    }

    /// <summary>The value a TNumber holds; only a real number has a double value.</summary>
    public abstract class TValue
    {
        public virtual double ToDouble() => throw new GeneralException(Errors.UnsupportedData);
    }

    public class TDouble : TValue
    {
        private readonly double value;

        public TDouble(double value)
        {
            this.value = value;
        }

        public override double ToDouble() => value;
    }

    public class TMatrix : TValue
    {
        public readonly TNumber[,] unit;

        public TMatrix(TNumber[,] unit)
        {
            this.unit = unit;
        }

        public TNumber this[int row, int col] => unit[row, col];
    }

    /// <summary>A system: elements in rows like a matrix, but a type apart from TMatrix.</summary>
    public class TSystem : TValue
    {
        public readonly TNumber[,] unit;

        public TSystem(TNumber[,] unit)
        {
            this.unit = unit;
        }
    }
}
