// Stand-in for org.mariuszgromada.math.mxparser.Expression (package MathParser.org-mXparser, not served): evaluates with NCalc.
using System;

namespace org.mariuszgromada.math.mxparser
{
    /// <summary>
    /// A math expression such as "1.2 - 0.05*ln(250000)" or "250000^-0.1"; "^" is the power as in
    /// mXparser.
    /// </summary>
    public class Expression
    {
        private readonly string _ausdruck;

        public Expression(string expressionString)
        {
            _ausdruck = expressionString;
        }

        /// <summary>
        /// The value of the expression, or NaN when it cannot be evaluated (as mXparser does).
        /// </summary>
        public double calculate()
        {
            try
            {
                var e = new NCalc.Expression(_ausdruck.Replace("^", "**"), NCalc.ExpressionOptions.IgnoreCaseAtBuiltInFunctions);
                return Convert.ToDouble(e.Evaluate(), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return double.NaN;
            }
        }
    }
}
