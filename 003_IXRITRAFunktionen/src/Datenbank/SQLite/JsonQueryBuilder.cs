/*
 * Translates a LINQ predicate over T into a SELECT whose WHERE clause reads fields out of the
 * jsonData column with SQLite JSON functions. GenerateJsonSelect stores the caller's set of
 * virtual index column names in a static field. ParseExpression then walks the expression tree
 * recursively, sending binary nodes to ParseBinaryExpression and leaf nodes to ParseMemberAccess
 * or ParseConstantExpression. Members rooted in the lambda parameter become json_extract paths or
 * index column names. Members not rooted there are evaluated and inlined as literals.
 */
using Microsoft.Data.Sqlite;
using System;
using System.Linq.Expressions;
using System.Text;

namespace IXRITRA.Funktionen.Datenbank.SQLite
{
    /// <summary>
    /// Parsen von Linq-Statements in SQLite Statements 
    /// </summary>
    public static class JsonQueryBuilder
    {
        /// <summary>
        /// Set at the start of each GenerateJsonSelect call and read by ParseMemberAccess during
        /// that same call. Because it is static, it is shared by all callers.
        /// </summary>
        private static System.Collections.Generic.HashSet<string> _index;
        public static string GenerateJsonSelect<T>(Expression<Func<T, bool>> predicate, string tableName, System.Collections.Generic.HashSet<string> index)
        {
            _index = index;
            // A null index set is treated as empty, so every property is then read through
            // json_extract.
            if (_index == null) _index = new System.Collections.Generic.HashSet<string>();
            if (predicate == null)
            {
                throw new ArgumentNullException(nameof(predicate));
            }

            // tableName goes into the SQL text as it is, not as a parameter. Example: x => x.Alter
            // >= 18 on table Kunden yields SELECT * FROM Kunden WHERE (json_extract(jsonData,
            // '$.Alter') >= 18).
            var sb = new StringBuilder($"SELECT * FROM {tableName} WHERE ");

            var whereClause = ParseExpression(predicate.Body, "jsonData");
            sb.Append(whereClause);

            return sb.ToString();
        }

        /// <summary>
        /// Only comparisons, AND/OR, member access and constants are handled; method calls,
        /// negation and != are rejected. Captured variables (closure member access) are evaluated
        /// and embedded as constants.
        /// </summary>
        private static string ParseExpression(Expression expression, string jsonColumn)
        {
            switch (expression.NodeType)
            {
                case ExpressionType.Equal:
                    return ParseBinaryExpression((BinaryExpression)expression, "=", jsonColumn);
                case ExpressionType.AndAlso:
                    return ParseBinaryExpression((BinaryExpression)expression, "AND", jsonColumn);
                case ExpressionType.OrElse:
                    return ParseBinaryExpression((BinaryExpression)expression, "OR", jsonColumn);
                case ExpressionType.LessThan:
                    return ParseBinaryExpression((BinaryExpression)expression, "<", jsonColumn);
                case ExpressionType.LessThanOrEqual:
                    return ParseBinaryExpression((BinaryExpression)expression, "<=", jsonColumn);
                case ExpressionType.GreaterThan:
                    return ParseBinaryExpression((BinaryExpression)expression, ">", jsonColumn);
                case ExpressionType.GreaterThanOrEqual:
                    return ParseBinaryExpression((BinaryExpression)expression, ">=", jsonColumn);
                case ExpressionType.MemberAccess:
                    return ParseMemberAccess((MemberExpression)expression, jsonColumn);
                case ExpressionType.Constant:
                    return ParseConstantExpression((ConstantExpression)expression);
                default:
                    throw new NotSupportedException($"Expression type {expression.NodeType} is not supported");
            }
        }


        private static string ParseBinaryExpression(BinaryExpression expression, string sqlOperator, string jsonColumn)
        {
            var left = ParseExpression(expression.Left, jsonColumn);
            var right = ParseExpression(expression.Right, jsonColumn);
            // Rewrites == null as IS NULL, because = NULL matches no row in SQL. Example: x.Name
            // == null gives (json_extract(jsonData, '$.Name') IS NULL). Every binary node is
            // wrapped in parentheses, so nested AND/OR keep the precedence of the expression tree.
            if (sqlOperator == "=" && (left == "NULL" || right == "NULL")) sqlOperator = "IS";

            return $"({left} {sqlOperator} {right})";
        }
        private static string ParseMemberAccess(MemberExpression expression, string jsonColumn)
        {
            // A member chain not rooted in the lambda parameter, such as a captured local
            // variable, is compiled and run once here, and its current value is inlined as a
            // constant.
            if (!IsParameterMember(expression))
                return ParseConstantExpression(Expression.Constant(Expression.Lambda(expression).Compile().DynamicInvoke(), expression.Type));
            // x.Tags.Count becomes the JSON array length of the Tags path; the Count member itself
            // is left out of the path.
            if (expression.Member.Name == "Count")
            {
                var jsonPropertyAccess = (MemberExpression)expression.Expression;
                return $"json_array_length(json_extract({jsonColumn}, '$.{JsonPath(jsonPropertyAccess)}'))";
            }
            // Only a direct property of the parameter can use a virtual index column, and only
            // when the set contains its prefixed name, for example vIndex_Name for x.Name.
            if (expression.Expression is ParameterExpression && _index.Contains($"{NoSQLiteConnectionExtensions.praefixNameVirtuelleIndexSpalte}{expression.Member.Name}"))
                return $"{NoSQLiteConnectionExtensions.praefixNameVirtuelleIndexSpalte}{expression.Member.Name}";
            return $"json_extract({jsonColumn}, '$.{JsonPath(expression)}')";
        }

        private static string ParseConstantExpression(ConstantExpression expression)
        {
            if (expression.Value == null)
                return "NULL";
            if (expression.Type == typeof(string))
            {
                // Single quotes are doubled so the value stays one SQL string literal: O'Neil
                // becomes 'O''Neil'.
                return $"'{(expression.Value as string ?? "").Replace("'", "''")}'";
            }
            // Other constants use ToString of the invariant culture, so a double such as 1.5
            // renders as 1.5; null renders as NULL.
            return Convert.ToString(expression.Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static bool IsParameterMember(MemberExpression expression)
        {
            Expression inner = expression.Expression;
            while (inner is MemberExpression member) inner = member.Expression;
            return inner is ParameterExpression;
        }

        /// <summary>
        /// Prepends the name of each enclosing member until the chain reaches the parameter, which
        /// ends the loop because it is not a MemberExpression: x.Adresse.Ort gives Adresse.Ort.
        /// </summary>
        private static string JsonPath(MemberExpression expression)
        {
            var path = expression.Member.Name;
            for (var inner = expression.Expression as MemberExpression; inner != null; inner = inner.Expression as MemberExpression)
                path = inner.Member.Name + "." + path;
            return path;
        }
    }
}
