/*
 * Turns the text of one script command into closures that the Does instance runs later. Tokens
 * splits the text into literals, names and operators, ending with an End token. Parse reads a
 * leading keyword to set the command's kind, then a recursive descent builds Run: Assignment,
 * Expr, Binary by precedence level, Unary, Postfix, Primary and Args, all moving the shared cursor
 * p. The closures reach values through DOESOps and the Does instance only when they run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
namespace DOES {
    /// <summary>An error of a script; Execute and DoCmd give its Code and Message.</summary>
    internal class DOESException : Exception {
        /// <summary>
        /// ErrSyntax is the code this parser raises; other codes come from DOESOps.
        /// </summary>
        public int Code;
        public DOESException(int code, string message) : base(message) {
            Code = code;
        }
    }
    internal enum DOESKind { Expr, If, Else, End, While, Continue, Break, Return }
    /// <summary>One command of a program: where it starts, its kind, its code and where it jumps.</summary>
    internal class DOESCommand {
        /// <summary>
        /// Parse sets only Kind and Run, not these fields.
        /// </summary>
        public int Start, Line, Jump;
        public DOESKind Kind;
        /// <summary>
        /// Left unset by Parse for Else, End, Continue, Break and a bare return.
        /// </summary>
        public Func<object> Run;
    }
    internal class DOESProgram {
        public List<DOESCommand> Commands = new List<DOESCommand>();
        public bool Simple;
    }
    internal enum DOESToken { Value, Name, Op, End }
    /// <summary>
    /// Reads one command into closures that evaluate it. Names are looked up when the command
    /// runs, so a parsed program can run again in any frame.
    /// </summary>
    internal class DOESParser {
        /// <summary>
        /// Two-character operators are matched before single ones, so "&lt;=" becomes one token
        /// rather than "&lt;" followed by "=".
        /// </summary>
        static readonly string[] ops2 = { "==", "!=", "<=", ">=", "&&", "||" };
        readonly Does d;
        /// <summary>
        /// The last token is always End, so peeking at t[p] stays in range up to the end of the
        /// command.
        /// </summary>
        readonly List<(DOESToken Kind, string Text, object Value)> t;
        int p;

        DOESParser(Does d, List<(DOESToken, string, object)> tokens) {
            this.d = d;
            t = tokens;
        }
        internal static bool IsName(string s) {
            // For example, "_x1" is a name and "1x" is not.
            return !string.IsNullOrEmpty(s) && (char.IsLetter(s[0]) || s[0] == '_') && s.All(c => char.IsLetterOrDigit(c) || c == '_');
        }
        // Index of the first character at or after i that is neither white space nor in a comment.
        internal static int Skip(string s, int i) {
            while (i < s.Length) {
                if (char.IsWhiteSpace(s[i])) i++;
                else if (s[i] == '/' && i + 1 < s.Length && s[i + 1] == '/') {
                    // Skips to the newline, which the next pass of the loop then consumes as white
                    // space.
                    i = s.IndexOf('\n', i);
                    if (i < 0) i = s.Length;
                } else break;
            }
            return i;
        }
        internal static DOESException Syntax(string message) {
            return new DOESException(Does.ErrSyntax, "Syntax error: " + message);
        }
        // Literals, names and operators of s; '#' is dropped and '^' read as '.'.
        static List<(DOESToken, string, object)> Tokens(string s) {
            var l = new List<(DOESToken, string, object)>();
            for (int i = Skip(s, 0); i < s.Length; i = Skip(s, i)) {
                char c = s[i];
                int b = i;
                // Consumed without producing a token.
                if (c == '#') i++;
                else if (char.IsAsciiDigit(c)) {
                    while (i < s.Length && char.IsAsciiDigit(s[i])) i++;
                    // A decimal needs a digit after the dot, so "12.5" is the decimal 12.5, while
                    // "12.x" is the int 12 followed by the operator "." and the name x.
                    bool dec = i + 1 < s.Length && s[i] == '.' && char.IsAsciiDigit(s[i + 1]);
                    if (dec) for (i++; i < s.Length && char.IsAsciiDigit(s[i]); i++) ;
                    string num = s[b..i];
                    // A whole number up to int.MaxValue becomes an int, and a larger one becomes a
                    // long. For example, 3000000000 is a long, and anything above long.MaxValue
                    // throws.
                    object v = dec ? (decimal.TryParse(num, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out decimal m) ? m : null)
                        : long.TryParse(num, NumberStyles.None, CultureInfo.InvariantCulture, out long n) ? (n <= int.MaxValue ? (object)(int)n : n) : null;
                    if (v == null) throw Syntax("number too big " + num);
                    l.Add((DOESToken.Value, num, v));
                } else if (c == '"' || c == '{') {
                    // IndexOf gives -1 when there is no closing character, and adding 1 gives 0,
                    // hence the check below. A quote cannot appear inside a string.
                    i = s.IndexOf(c == '"' ? '"' : '}', i + 1) + 1;
                    if (i == 0) throw Syntax("unclosed " + c);
                    string v = s[(b + 1)..(i - 1)];
                    if (c == '"') l.Add((DOESToken.Value, v, v));
                    else if (DateTime.TryParse(v, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dt)) l.Add((DOESToken.Value, v, dt));
                    else throw Syntax("not a date {" + v + "}");
                } else if (char.IsLetter(c) || c == '_') {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_')) i++;
                    l.Add((DOESToken.Name, s[b..i], null));
                } else {
                    // The bounds check keeps Substring from reading past the end of the text.
                    string op = i + 1 < s.Length && ops2.Contains(s.Substring(i, 2)) ? s.Substring(i, 2) : c.ToString();
                    // A single "=" is allowed for assignment, but a lone "&" or "|" is rejected.
                    if (op.Length == 1 && !"()+-*/%<>!=,.^".Contains(c)) throw Syntax("unexpected '" + c + "'");
                    l.Add((DOESToken.Op, op == "^" ? "." : op, null));
                    i += op.Length;
                }
            }
            // The sentinel's text is what error messages show when input ends too early.
            l.Add((DOESToken.End, "end of command", null));
            return l;
        }
        // Parses one command (without its ';') into c.Kind and c.Run.
        internal static void Parse(Does d, string text, DOESCommand c) {
            var ps = new DOESParser(d, Tokens(text));
            // Keywords match in any case, so "End" ends a block and none of them can be used as a
            // variable name.
            string word = ps.t[0].Kind == DOESToken.Name ? ps.t[0].Text.ToLowerInvariant() : "";
            c.Kind = word switch {
                "if" => DOESKind.If, "else" => DOESKind.Else, "end" => DOESKind.End, "while" => DOESKind.While,
                "continue" => DOESKind.Continue, "break" => DOESKind.Break, "return" => DOESKind.Return, _ => DOESKind.Expr
            };
            // Skips past the keyword; "var" is not a kind of its own but is skipped too.
            if (c.Kind != DOESKind.Expr || word == "var") ps.p++;
            // && binds tighter than ||, so the AtEnd test applies only to return; a bare return
            // gets no Run.
            if (c.Kind == DOESKind.If || c.Kind == DOESKind.While || c.Kind == DOESKind.Return && !ps.AtEnd) c.Run = ps.Expr();
            else if (word == "var") {
                string name = ps.Name();
                // A var with no initialiser stores null.
                Func<object> e = ps.Eat("=") ? ps.Expr() : () => null;
                c.Run = () => d.SetVar(name, e(), true);
            } else if (c.Kind == DOESKind.Expr) c.Run = ps.AtEnd ? () => null : ps.Assignment();
            // Leftover tokens are an error; for example, "end 5" throws "unexpected 5".
            if (!ps.AtEnd) throw Syntax("unexpected " + ps.t[ps.p].Text);
        }

        bool AtEnd { get { return t[p].Kind == DOESToken.End; } }
        bool Is(string op) {
            return t[p].Kind == DOESToken.Op && t[p].Text == op;
        }
        bool Eat(string op) {
            if (!Is(op)) return false;
            p++;
            return true;
        }
        string Name() {
            if (t[p].Kind != DOESToken.Name) throw Syntax("name expected at " + t[p].Text);
            return t[p++].Text;
        }
        // name = expr, object.Member = expr, or an expression.
        Func<object> Assignment() {
            int eq = p, depth = 0;
            // Finds the first "=" at bracket depth 0. "==" is its own token, and an "=" inside
            // "f(a=1)" sits at depth 1, so neither of them counts.
            for (; t[eq].Kind != DOESToken.End && !(depth == 0 && t[eq].Text == "=" && t[eq].Kind == DOESToken.Op); eq++)
                depth += t[eq].Kind != DOESToken.Op ? 0 : t[eq].Text == "(" ? 1 : t[eq].Text == ")" ? -1 : 0;
            if (t[eq].Kind == DOESToken.End) return Expr();
            // A single token before "=" must be a name, as in "x = 1".
            if (eq == p + 1) {
                string name = Name();
                p++;
                Func<object> e = Expr();
                return () => d.SetVar(name, e(), false);
            }
            // Otherwise the target must end in ".Name". For "a.b.c = 5", the object is "a.b" and
            // the member is "c".
            if (eq < p + 3 || t[eq - 2] != (DOESToken.Op, ".", null) || t[eq - 1].Kind != DOESToken.Name) throw Syntax("a name or member must stand before =");
            var target = t.GetRange(p, eq - p - 2);
            // Gives the copied target its own End token so that a sub-parser reads it alone.
            target.Add((DOESToken.End, "=", null));
            var tp = new DOESParser(d, target);
            Func<object> o = tp.Expr();
            if (!tp.AtEnd) throw Syntax("unexpected " + tp.t[tp.p].Text);
            string member = t[eq - 1].Text;
            p = eq + 1;
            Func<object> v = Expr();
            return () => {
                // The object is evaluated before the value.
                object x = o(), y = v();
                DOESOps.Set(x, member, y);
                d.ObjectsWasChanged = true;
                return y;
            };
        }
        Func<object> Expr() {
            return Binary(0);
        }
        /// <summary>
        /// Ordered from lowest to highest precedence; Binary(0) starts at "||".
        /// </summary>
        static readonly string[][] levels = { new[] { "||" }, new[] { "&&" }, new[] { "==", "!=" }, new[] { "<", ">", "<=", ">=" }, new[] { "+", "-" }, new[] { "*", "/", "%" } };
        // The binary operators of levels[level] and above, left to right; && and || evaluate their right side only when needed.
        Func<object> Binary(int level) {
            if (level == levels.Length) return Unary();
            Func<object> l = Binary(level + 1);
            // Looping at one level makes operators left-associative: "8-3-2" becomes (8-3)-2,
            // which is 3.
            for (string op; (op = levels[level].FirstOrDefault(Is)) != null;) {
                p++;
                // Fresh locals for each pass, so each closure keeps its own operands rather than
                // the l that the loop keeps reassigning.
                Func<object> a = l, b = Binary(level + 1);
                if (op == "&&") l = () => DOESOps.Bool(a()) && DOESOps.Bool(b());
                else if (op == "||") l = () => DOESOps.Bool(a()) || DOESOps.Bool(b());
                else {
                    // A for-loop variable is shared by all passes, so the closure needs its own
                    // copy.
                    string o = op;
                    l = () => DOESOps.Binary(o, a(), b());
                }
            }
            return l;
        }
        Func<object> Unary() {
            if (Eat("-")) {
                // Recursion allows "--5" to become 5, and because Postfix binds tighter, "-x.y"
                // negates x.y.
                Func<object> e = Unary();
                return () => DOESOps.Negate(e());
            }
            if (Eat("!")) {
                Func<object> e = Unary();
                return () => !DOESOps.Bool(e());
            }
            return Postfix();
        }
        // A primary followed by .Member and .Method(args).
        Func<object> Postfix() {
            Func<object> e = Primary();
            while (Eat(".")) {
                Func<object> o = e;
                string name = Name();
                if (Is("(")) {
                    Func<object[]> args = Args();
                    e = () => DOESOps.Call(o(), name, args());
                } else {
                    // more is true when another "." follows, which lets DOESOps.Get turn a partial
                    // name such as System.Math into the next longer name or a type.
                    bool more = Is(".");
                    e = () => DOESOps.Get(o(), name, more);
                }
            }
            return e;
        }
        Func<object> Primary() {
            var k = t[p++];
            // The literal's value is fixed at parse time.
            if (k.Kind == DOESToken.Value) return () => k.Value;
            if (k.Kind == DOESToken.Name) {
                // true and false match in any case and are never looked up as variables.
                if (string.Equals(k.Text, "true", StringComparison.OrdinalIgnoreCase)) return () => true;
                if (string.Equals(k.Text, "false", StringComparison.OrdinalIgnoreCase)) return () => false;
                if (Is("(")) {
                    Func<object[]> args = Args();
                    // A name followed by "(" is a call through the Does instance.
                    return () => d.Call(k.Text, args());
                }
                bool more = Is(".");
                return () => d.GetName(k.Text, more);
            }
            if (k.Text == "(") {
                Func<object> e = Expr();
                if (!Eat(")")) throw Syntax("')' expected at " + t[p].Text);
                return e;
            }
            // Reached for a token such as ")", "," or End where a value was expected.
            throw Syntax("unexpected " + k.Text);
        }
        // (e1, e2, ...): the arguments, evaluated left to right.
        Func<object[]> Args() {
            // Skips the "(" that the caller has already checked with Is.
            p++;
            var l = new List<Func<object>>();
            if (!Eat(")")) {
                do l.Add(Expr()); while (Eat(","));
                if (!Eat(")")) throw Syntax("')' expected at " + t[p].Text);
            }
            // Each run evaluates the arguments afresh, left to right, into a new array.
            return () => l.Select(a => a()).ToArray();
        }
    }
}
