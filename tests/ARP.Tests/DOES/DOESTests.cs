/*
 * Tests the DOES script interpreter. Each test builds a fresh Does through NewDoes, so no variable
 * carries over from another test. Scripts run through Execute and single expressions through
 * DoCmd. The tests then check the value and its CLR type, the error code, message and line, the
 * variable and function tables of stack frame 0, the console and trace hooks, and how EndLine
 * finds the end of a statement.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DOES;
using Xunit;
namespace ARP.Tests {
    public class DOESTests {
        /// <summary>
        /// The object initializer runs before Init, so both defaults are already set when Init
        /// prepares the stack.
        /// </summary>
        static Does NewDoes() {
            var d = new Does { PrivateFunctionsDefault = 100, PrivateObjectsDefault = 300 };
            d.Init();
            return d;
        }
        /// <summary>
        /// Renders the value with the invariant culture plus its CLR type name, so a test pins both
        /// at once, for example "10.40 Decimal". A null result gives "null".
        /// </summary>
        static string Show(object v) {
            return v == null ? "null" : Convert.ToString(v, CultureInfo.InvariantCulture) + " " + v.GetType().Name;
        }
        // The sample variables of AmazonRepricingConfig._GetInitExpr (SelveVia), copied.
        static string GetInitExpr(bool mrg, bool final) =>
$@"ASIN=""1840226994"";
SKU=""635191245307638790"";
Title=""Capital: Volumes One and Two (Wordsworth Classics of World Literature) (Karl Marx)"";
Brand=""Classic"";
SalesRank=""6076"";
Condition=""Good"";
MinPrice=2.5;
CostPrice=2.0;
CurrentPrice=3.00;
CurrentShipping=1.22;
CurrentPriceLanded=4.22;
LowestPriceNew=3.99;
LowestPriceUsed=2.99;
LowestPrice=2.99;
LowestPriceNewLanded=5.0;
LowestPriceUsedLanded=4.0;
LowestPriceLanded=4.0;
CompetitivePriceNew=4.33;
CompetitivePriceUsed=3.44;
CompetitivePrice=3.44;
CompetitivePriceNewLanded=5.22;
CompetitivePriceUsedLanded=4.55;
CompetitivePriceLanded=4.55;
{((mrg | final) ? "NewPrice=2.98;\r\n" : "")}{((mrg | final) ? "Fees=0.5;\r\n" : "")}{(final ? "Margin=0.48;\r\n" : "")}Height=2.52;
Length=7.72;
Weight=1.59;
Width=4.96;";
        // The default expressions of AmazonRepricingConfig.SetDefaultExpressions(), copied.
        const string MarginExpr =
@"if CostPrice==0.0;
	CostPrice=Decimal.Round(CurrentPrice/1.25,2); // If cost price not set then assume our mark-up is 25%;
end;
return NewPrice-Fees-CostPrice;";

        /// <summary>
        /// Worked results. Case 1: LowestPriceLanded 4.0 - CurrentShipping 1.22 - 0.01 = 2.77. Case
        /// 2: NewPrice 2.98 - Fees 0.5 - CostPrice 2.0 = 0.48. Case 3: the appended
        /// "CostPrice=0.0;" makes the margin script use Round(3.00/1.25,2) = 2.40 as the cost,
        /// giving 2.98 - 0.5 - 2.40 = 0.08.
        /// </summary>
        [Theory]
        [InlineData(false, false, "", "return LowestPriceLanded-CurrentShipping-0.01;", "2.77")]
        [InlineData(true, false, "", MarginExpr, "0.48")]
        [InlineData(true, false, "CostPrice=0.0;", MarginExpr, "0.08")]
        [InlineData(true, true, "", "return NewPrice;", "2.98")]
        public void RepricingExpressionsGiveTheSampleResults(bool mrg, bool final, string set, string expr, string expected) {
            var d = NewDoes();
            // The sample variables stay in frame 0 after this call, which is what lets the second
            // Execute read them.
            d.Execute(GetInitExpr(mrg, final) + set);
            Assert.Equal(0, d.ErrorCode);
            // The expected value is boxed, and a decimal equals only another decimal. So this
            // passes only when Execute returns a decimal of the same value, whatever its trailing
            // zeros.
            Assert.Equal(decimal.Parse(expected, CultureInfo.InvariantCulture), d.Execute(expr));
            Assert.Equal(0, d.ErrorCode);
        }

        /// <summary>
        /// A literal with a point is Decimal and an integer literal is Int32. "7/2" divides as
        /// integers to give 3. 2147483648 does not fit Int32, so the sum is Int64. "FALSE
        /// &amp;&amp; zz || true" never evaluates the undefined zz. "1+2*3-(4-2)%3" is 1+6-2 = 5.
        /// "n"+1+2 concatenates from left to right.
        /// </summary>
        [Theory]
        [InlineData("535", "535 Int32")]
        [InlineData("10.40", "10.40 Decimal")]
        [InlineData("\"a;b\"", "a;b String")]
        [InlineData("{2024-05-06 07:08:09}.Second", "9 Int32")]
        [InlineData("FALSE && zz || true", "True Boolean")]
        [InlineData("1+2*3-(4-2)%3", "5 Int32")]
        [InlineData("7/2", "3 Int32")]
        [InlineData("7/2.0", "3.5 Decimal")]
        [InlineData("2147483647+2147483648", "4294967295 Int64")]
        [InlineData("0.5+Math.Sqrt(4)", "2.5 Double")]
        [InlineData("-2*3 < 1+1 && !(1==1.0) == False", "True Boolean")]
        [InlineData("\"n\"+1+2", "n12 String")]
        [InlineData("\" abc \".Trim().ToUpper().Replace(\"B\",\"x\")", "AxC String")]
        [InlineData("Math.Abs(-3)", "3 Int32")]
        [InlineData("#System^Math.Round(10.1,0)", "10 Decimal")]
        [InlineData("System.Math.Max(1,2.5)", "2.5 Decimal")]
        [InlineData("DateTime.Now.Year > 2000", "True Boolean")]
        public void ExpressionGivesValue(string expr, string expected) {
            var d = NewDoes();
            // The same text must give the same value and type whether Execute runs it as a script
            // or DoCmd runs it as one expression.
            Assert.Equal(expected, Show(d.Execute(expr)));
            Assert.Equal(expected, Show(d.DoCmd(expr)));
        }

        /// <summary>
        /// The dates 6 May 10:00 minus 1 May 00:00 give 5 days 10 hours. Adding that TimeSpan back
        /// gives the later date. Split's options and Join's params array are filled as C# would
        /// fill them.
        /// </summary>
        [Theory]
        [InlineData("{2024-05-06 10:00:00} - {2024-05-01 00:00:00}", "5.10:00:00 TimeSpan")]
        [InlineData("{2024-05-01 00:00:00} + ({2024-05-06 10:00:00} - {2024-05-01 00:00:00})", "05/06/2024 10:00:00 DateTime")]
        [InlineData("\"a,b\".Split(\",\").Length", "2 Int32")]
        [InlineData("String.Join(\"-\", \"a\", \"b\")", "a-b String")]
        public void TypeOperatorsDefaultsAndParamsAsInCSharp(string expr, string expected) {
            Assert.Equal(expected, Show(NewDoes().DoCmd(expr)));
        }
        [Fact]
        public void OperatorTheTypesDoNotDefineFails() {
            var d = NewDoes();
            // On failure DoCmd returns null, and ErrorMessage names the operator and both operand
            // types.
            Assert.Null(d.DoCmd("{2024-05-06 10:00:00} * 2"));
            Assert.Equal("Operator * does not take DateTime and Int32", d.ErrorMessage);
        }

        /// <summary>
        /// In the loop, i==3 is skipped and i==6 breaks, so s = 1+2+4+5 = 12. "//" hides the rest
        /// of its line, and the first RETURN, in any case, ends the script with 1. An expression
        /// statement without return gives null.
        /// </summary>
        [Theory]
        [InlineData("x=5; if x>3; r=\"big\"; else; r=\"small\"; end; Return r;", "big String")]
        [InlineData("x=1; if x>3; r=\"big\"; else; r=\"small\"; end; Return r;", "small String")]
        [InlineData("i=0; s=0; while i<10; i=i+1; if i==3; continue; end; if i==6; break; end; s=s+i; end; return s;", "12 Int32")]
        [InlineData("Var v1=10; Var v2=20; Return v1+v2;", "30 Int32")]
        [InlineData("a=1; // a=2; a=3;\r\nRETURN a; return 4;", "1 Int32")]
        [InlineData("s=\"ab\"; s.Length;", "null")]
        public void ScriptRuns(string script, string expected) {
            var d = NewDoes();
            Assert.Equal(expected, Show(d.Execute(script)));
            Assert.Equal(0, d.ErrorCode);
        }

        [Fact]
        public void VariablesStayInFrameZeroAndMembersCanBeSet() {
            var d = NewDoes();
            d.Execute("Var v=1; w=2;");
            // After Execute returns, both variables are still in frame 0. Only the one made with
            // Var is marked Local, and lookup ignores case, since "V" finds v.
            var o = d.Stack[0].Objects;
            Assert.True(o.Table[o.Find("V")].Local);
            Assert.False(o.Table[o.Find("w")].Local);
            // Declare adds a host object to frame 0, and the script writes its field: v+6 = 7.
            d.Declare("p", new Point(), 0);
            Assert.Equal(7, d.Execute("p.X=v+6; return p.X;"));
        }
        class Point { public int X; }

        /// <summary>
        /// These functions sit in frame 0 of every new Does. The argument that is returned keeps
        /// its own type: Bigger(3,4.5) gives a Decimal, and Smaller gives the Int32 3.
        /// </summary>
        [Theory]
        [InlineData("iif", "le,e1,e2", "iif(1>2,\"a\",\"b\")", "b String")]
        [InlineData("Bigger", "e1,e2", "Bigger(3,4.5)", "4.5 Decimal")]
        [InlineData("Smaller", "e1,e2", "Smaller(3,4.5)", "3 Int32")]
        public void BuiltInFunctionsAreInFrameZero(string name, string parms, string call, string expected) {
            var d = NewDoes();
            var f = d.Stack[0].Functions;
            var fn = (DOESFunction)f.Table[f.Find(name)].Object;
            Assert.Equal(parms, fn.GetParmStr());
            Assert.Equal(expected, Show(d.DoCmd(call)));
        }

        /// <summary>
        /// Each case fails on its second line, counted from 1 and split at \r\n. The causes are an
        /// unknown variable, a broken expression, an if without end, a non-boolean iif condition
        /// and a wrong argument type. Afterwards the stack is back at level 0, and the next Execute
        /// succeeds with the error cleared.
        /// </summary>
        [Theory]
        [InlineData("a=1;\r\nb=zz+1;", 2)]
        [InlineData("a=1;\r\nb=(1+;\r\nc=2;", 2)]
        [InlineData("a=1;\r\nif a>0;\r\nb=2;", 2)]
        [InlineData("a=1;\r\nb=iif(5,1,2);", 2)]
        [InlineData("a=1;\r\nb=Math.Abs(\"x\");", 2)]
        public void ErrorsAreReportedWithLine(string script, int line) {
            var d = NewDoes();
            Assert.Null(d.Execute(script));
            Assert.NotEqual(0, d.ErrorCode);
            Assert.NotEqual("", d.ErrorMessage);
            Assert.Equal(line, d.ErrorLine);
            Assert.Equal(0, d.StackLevel);
            d.Execute("return 1;");
            Assert.Equal(0, d.ErrorCode);
        }

        [Fact]
        public void NewDeclareFindPurge() {
            var d = NewDoes();
            // New gives the default for a value type, "" for string, a new instance for a class,
            // and null plus an error code for an unknown type name.
            Assert.Equal(0, d.New("System.Int32"));
            Assert.Equal("", d.New("System.String"));
            Assert.IsType<System.Text.StringBuilder>(d.New("System.Text.StringBuilder"));
            Assert.Null(d.New("No.Such.Type"));
            Assert.NotEqual(0, d.ErrorCode);
            Assert.True(d.Declare("sb", d.New("System.Text.StringBuilder"), 0));
            Assert.True(d.ObjectsWasChanged);
            // Declare refuses a name that is already taken when case is ignored, and a name that
            // starts with a digit.
            Assert.False(d.Declare("SB", 1, 0));
            Assert.False(d.Declare("1x", 1, 0));
            // Calling methods on an existing object leaves the flag false, while creating the
            // variable n through DoCmd sets it.
            d.ObjectsWasChanged = false;
            Assert.Equal("ab", d.Execute("sb.Append(\"a\").Append(\"b\"); return sb.ToString();"));
            Assert.False(d.ObjectsWasChanged);
            d.DoCmd("n=1");
            Assert.True(d.ObjectsWasChanged);
            var o = d.Stack[0].Objects;
            Assert.Equal(1, o.Table[o.Find("N")].Object);
            // After Purge, sb is no longer in the table: Find gives -1, and using it in DoCmd
            // fails with an error code.
            o.Purge();
            Assert.Equal(-1, o.Find("sb"));
            Assert.Null(d.DoCmd("sb"));
            Assert.NotEqual(0, d.ErrorCode);
        }

        /// <summary>
        /// Collects each text passed to Write. The script's Console.Write reaches it with values
        /// already turned into text, such as "x=2" and "3.5".
        /// </summary>
        class TestConsole : IDOESConsole {
            public List<string> Lines = new List<string>();
            public void Write(string s) { Lines.Add(s); }
        }
        [Fact]
        public void ConsoleWriteReachesAttachedConsole() {
            var d = NewDoes();
            var c = new TestConsole();
            d.Console = c;
            d.Execute("Console.Write(\"x=\"+2); Console.Write(3.5);");
            Assert.Equal(new[] { "x=2", "3.5" }, c.Lines);
        }

        /// <summary>
        /// Records each stop as the program text and offset, and answers the stops with the queued
        /// numbers in order.
        /// </summary>
        class TestTrace : IDOESTrace {
            public Queue<int> Answers;
            public List<(string, int)> Stops = new List<(string, int)>();
            public int Step(string Prg, int i) {
                Stops.Add((Prg, i));
                return Answers.Dequeue();
            }
        }
        /// <summary>
        /// Statements start at offsets 0, 5, 20 and 25, since "a=1;\n" has 5 characters and
        /// "b=Bigger(a,2);\n" has 15.
        /// </summary>
        const string TraceScript = "a=1;\nb=Bigger(a,2);\nc=3;\nd=4;";
        [Fact]
        public void TraceStepsIntoOverAndRunsOn() {
            var d = NewDoes();
            // Answering 2 at b's line enters Bigger, which stops at 0 and at its "Return e2".
            // Answering 1 goes back to the caller at 20, and 0 lets the rest run without stops.
            var t = new TestTrace { Answers = new Queue<int>(new[] { 2, 2, 1, 1, 0 }) };
            d.Trace = t;
            d.Execute(TraceScript);
            string code = ((DOESFunction)d.Stack[0].Functions.Table[d.Stack[0].Functions.Find("Bigger")].Object).Code;
            Assert.Equal(new[] { (TraceScript, 0), (TraceScript, 5), (code, 0), (code, code.IndexOf("Return e2")), (TraceScript, 20) }, t.Stops);
            // d is still set, so the script ran to its end after the trace stopped pausing.
            Assert.Equal(4, d.DoCmd("d"));
        }
        [Fact]
        public void TraceStepOverSkipsCalledFunction() {
            var d = NewDoes();
            // Answering 1 at offset 5 steps over Bigger, so no stop falls inside its code.
            var t = new TestTrace { Answers = new Queue<int>(new[] { 1, 1, 1, 1 }) };
            d.Trace = t;
            d.Execute(TraceScript);
            Assert.Equal(new[] { 0, 5, 20, 25 }, t.Stops.ConvertAll(s => s.Item2));
        }

        /// <summary>
        /// EndLine returns the offset just past the ';' that ends the statement starting at i. A
        /// ';' inside quotes or after "//" does not count. With no ';' it returns the text's
        /// length: "a=1; b=2" from 4 gives 8.
        /// </summary>
        [Theory]
        [InlineData("a=1; b=2;", 0, 4)]
        [InlineData("a=\"x;y\"; b=2;", 0, 8)]
        [InlineData("a=1 // c;d\n+1; b", 0, 14)]
        [InlineData("a=1; b=2", 4, 8)]
        public void EndLineSkipsStringsAndComments(string prg, int i, int end) {
            Assert.Equal(end, NewDoes().EndLine(ref prg, i));
        }
    }
}
