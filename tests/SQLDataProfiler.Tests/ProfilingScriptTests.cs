/*
 * Checks the SQL profiling scripts against DashboardModel's source text. FilledScript finds each
 * placeholder Replace call in the part of the model that reads a script and puts in a literal of
 * the same kind. Parse runs the result through the T-SQL parser and fails on any error. ResultSets
 * collects the column names of each row-returning SELECT, which the tests compare with the
 * Tables[n] indexes and ["name"] reads in that part of the model. The last test compiles
 * FetchColumnProfile's own Replace statements and runs them under a comma-decimal culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Xunit;

namespace SQLDataProfiler.Tests
{
    /// <summary>
    /// The profiling scripts against DashboardModel, read from its source: the placeholders it
    /// replaces, and the result sets and columns it reads from what the script returns.
    /// </summary>
    public class ProfilingScriptTests
    {
        /// <summary>
        /// Holds the .sql scripts and the program's sources as .cs.txt copies.
        /// </summary>
        private static readonly string Folder = Path.Combine(AppContext.BaseDirectory, "Scripts");

        [Theory]
        [InlineData("TableProfiling.sql")]
        [InlineData("ProfiledColumnCount.sql")]
        [InlineData("DataProfiling.sql")]
        public void Script_ParsesOnceDashboardModelHasReplacedItsPlaceholders(string scriptName)
        {
            string script = FilledScript(scriptName);

            // A leftover __word__ means the script has a placeholder that this part of the model
            // never replaces.
            Assert.DoesNotMatch(@"__\w+__", script);
            Parse(script);
        }

        [Theory]
        [InlineData("TableProfiling.sql")]
        [InlineData("ProfiledColumnCount.sql")]
        [InlineData("DataProfiling.sql")]
        public void Script_ReturnsEachResultSetAndColumnThatDashboardModelReads(string scriptName)
        {
            string model = ModelPart(scriptName);
            // The highest Tables[n] index plus one is the count of result sets read: reads of
            // Tables[0] and Tables[2] give 3. Max throws where the part has no Tables[n] at all.
            int resultSetsRead = Regex.Matches(model, @"Tables\[(\d+)\]").Max(m => int.Parse(m.Groups[1].Value)) + 1;
            List<List<string>> resultSets = ResultSets(Parse(FilledScript(scriptName)));

            // Exactly that many row-returning SELECTs are expected.
            Assert.Equal(resultSetsRead, resultSets.Count);
            // Each column name is only checked to occur in some result set, not in the one indexed
            // beside it.
            foreach (Match read in Regex.Matches(model, @"\[""(\w+)""\]"))
            {
                Assert.Contains(read.Groups[1].Value, resultSets.SelectMany(columns => columns));
            }
        }

        [Fact]
        public void DataProfiling_StartsEachColumnRowWithTheValuesReadByPosition()
        {
            List<string> columnRow = ResultSets(Parse(FilledScript("DataProfiling.sql")))[0];

            // ItemArray[2] is matched with DomainName, [4] and [5] are passed to GetActualData.
            Assert.Equal("COLUMN_NAME", columnRow[2]);
            Assert.Equal("columndataLength", columnRow[4]);
            Assert.Equal("datatype", columnRow[5]);
        }

        [Fact]
        public void DataProfiling_ParsesOnceFilledWithFractionalThresholdsUnderACommaDecimalCulture()
        {
            MethodDeclarationSyntax fetchColumnProfile = ExtractedMembers.Method("DashboardModel.cs.txt", "FetchColumnProfile");
            // Takes the statements that start with readSelectContent = readSelectContent.Replace(
            // as they are written, trivia included.
            string fills = string.Concat(fetchColumnProfile.DescendantNodes().OfType<ExpressionStatementSyntax>()
                .Where(statement => statement.ToString().StartsWith("readSelectContent = readSelectContent.Replace("))
                .Select(statement => statement.ToFullString()));
            // Fill takes the script followed by FetchColumnProfile's own parameters, so the copied
            // Replace statements bind to the same names; EscapeLiteral is compiled too, since they
            // call it.
            Type extracted = ExtractedMembers.Compile(
                ExtractedMembers.Method("DashboardModel.cs.txt", "EscapeLiteral").ToFullString(),
                "public static string Fill(string readSelectContent, " + fetchColumnProfile.ParameterList.Parameters.ToFullString() + ") {"
                    + fills + " return readSelectContent; }");
            ParameterInfo[] parameters = extracted.GetMethod("Fill").GetParameters();
            // Strings get a quote to test escaping, decimals get 12.5 so a fractional threshold is
            // written, and any other type gets a new instance, which for a value type is its
            // default.
            object[] arguments = parameters.Select(parameter => parameter.ParameterType == typeof(string) ? "Order's"
                : parameter.ParameterType == typeof(decimal) ? 12.5m : Activator.CreateInstance(parameter.ParameterType)).ToArray();
            // The first parameter is readSelectContent.
            arguments[0] = File.ReadAllText(Path.Combine(Folder, "DataProfiling.sql"));

            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under this culture, a threshold formatted with the current culture would be written
            // as 12,5 instead of 12.5.
            CultureInfo commaDecimal = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            commaDecimal.NumberFormat.NumberDecimalSeparator = ",";
            CultureInfo.CurrentCulture = commaDecimal;
            try
            {
                Parse((string)ExtractedMembers.Call(extracted, "Fill", arguments));
            }
            finally
            {
                // Restores the culture even when the parse fails, so later tests on the thread
                // keep theirs.
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// The part of DashboardModel from its reading of the script to its reading of the next one.
        /// </summary>
        private static string ModelPart(string scriptName)
        {
            string model = File.ReadAllText(Path.Combine(Folder, "DashboardModel.cs.txt"));
            // Each part after the split begins with a resource name; Single throws where the
            // script is read more than once or not at all.
            string[] parts = model.Split("Utility.ReadResourceFile(\"");
            return parts.Single(part => part.StartsWith(scriptName + "\""));
        }

        /// <summary>
        /// The script with each placeholder that DashboardModel replaces filled with a literal of the
        /// kind it uses: a quoted, escaped string, an empty string, or a number.
        /// </summary>
        private static string FilledScript(string scriptName)
        {
            string script = File.ReadAllText(Path.Combine(Folder, scriptName));
            // The lazy group takes the replacement expression up to the first ");".
            foreach (Match replace in Regex.Matches(ModelPart(scriptName), @"\.Replace\(""(__\w+__)"",\s*(.+?)\);"))
            {
                string expression = replace.Groups[2].Value;
                // An expression starting with "'" + becomes the escaped string 'Order''s', the
                // literal "''" stays an empty string, and anything else becomes 1.
                string literal = expression.StartsWith("\"'\" +") ? "'Order''s'" : expression == "\"''\"" ? "''" : "1";
                script = script.Replace(replace.Groups[1].Value, literal);
            }
            return script;
        }

        private static TSqlFragment Parse(string script)
        {
            TSqlFragment fragment = new TSql160Parser(true).Parse(new StringReader(script), out IList<ParseError> errors);
            // Each error shows as its line and message in the failed assertion.
            Assert.Empty(errors.Select(error => error.Line + ": " + error.Message));
            return fragment;
        }

        /// <summary>
        /// The column names of each SELECT that returns rows to the caller, in order.
        /// </summary>
        private static List<List<string>> ResultSets(TSqlFragment script)
        {
            ResultSetVisitor visitor = new ResultSetVisitor();
            script.Accept(visitor);
            return visitor.ResultSets;
        }

        private class ResultSetVisitor : TSqlFragmentVisitor
        {
            public List<List<string>> ResultSets { get; } = new List<List<string>>();

            public override void Visit(SelectStatement node)
            {
                // The cast throws where the query is not a single query specification.
                QuerySpecification query = (QuerySpecification)node.QueryExpression;
                // SELECT INTO fills a table and returns no rows; selects with * or variable
                // assignments are left out.
                if (node.Into == null && query.SelectElements.All(element => element is SelectScalarExpression))
                {
                    // The alias is used where given, otherwise the last part of a column
                    // reference, so t.COLUMN_NAME gives COLUMN_NAME.
                    ResultSets.Add(query.SelectElements.Cast<SelectScalarExpression>()
                        .Select(element => element.ColumnName?.Value
                            ?? ((ColumnReferenceExpression)element.Expression).MultiPartIdentifier.Identifiers.Last().Value)
                        .ToList());
                }
            }
        }
    }
}
