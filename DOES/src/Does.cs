using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace DOES {
    /// <summary>Output of a script's Console.Write while attached to the engine.</summary>
    public interface IDOESConsole {
        void Write(string s);
    }
    /// <summary>Called before each command while tracing: 0 run on, 1 step over, 2 step into.</summary>
    public interface IDOESTrace {
        int Step(string Prg, int i);
    }
    /// <summary>One slot of a name table: a variable (Object is its value) or a function.</summary>
    public class DOESNameTableElement {
        public string Name;
        public object Object;
        public bool Local;
    }
    /// <summary>A table of names with a fixed number of slots; free slots are null.</summary>
    public class DOESNameTable {
        public DOESNameTableElement[] Table;
        // A table without slots (Table null), as the function table of a called function's frame.
        public DOESNameTable() { }
        public DOESNameTable(int size) {
            Table = new DOESNameTableElement[size];
        }
        // Slot index of name (case ignored), -1 when it is not in the table.
        public int Find(string name) {
            if (Table == null) return -1;
            for (int i = 0; i < Table.Length; i++)
                if (Table[i] != null && string.Equals(Table[i].Name, name, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }
        public void Purge() {
            if (Table != null) Array.Clear(Table);
        }
        // Puts a new entry in the first free slot; its index, -1 when the table is full.
        internal int Add(string name, object value, bool local) {
            int i = Table == null ? -1 : Array.IndexOf(Table, null);
            if (i >= 0) Table[i] = new DOESNameTableElement { Name = name, Object = value, Local = local };
            return i;
        }
    }
    /// <summary>A DOES function: its parameter list as written and its DOES source.</summary>
    public class DOESFunction {
        public string Code;
        string parms;
        internal DOESFunction(string parms, string code) {
            this.parms = parms;
            Code = code;
        }
        public string GetParmStr() {
            return parms;
        }
        internal string[] Parms {
            get { return parms.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries); }
        }
    }
    /// <summary>A frame of the call stack: the function running in it, its objects and functions.</summary>
    public class DOESStackFrame {
        public string Function;
        public DOESNameTable Objects;
        public DOESNameTable Functions;
    }
    /// <summary>
    /// The DOES engine ("Dynamic Objects Expressions and Scripts in Dot-Net"): runs scripts and
    /// expressions on a stack of frames. Frame 0 ("main") holds the variables that live between
    /// runs and the functions; a call of a DOES function pushes a frame holding its parameters.
    /// </summary>
    public class Does {
        internal const int ErrSyntax = 1, ErrName = 2, ErrMember = 3, ErrType = 4, ErrTable = 5, ErrRun = 6;
        public int PrivateObjectsDefault = 100;
        public int PrivateFunctionsDefault = 100;
        public List<DOESStackFrame> Stack = new List<DOESStackFrame>();
        public int StackLevel { get { return Stack.Count - 1; } }
        public int ErrorCode;
        public string ErrorMessage = "";
        public int ErrorLine;
        public bool ObjectsWasChanged;
        public IDOESConsole Console;
        public IDOESTrace Trace;
        // Stepping state of the running Execute: mode as Trace.Step returned it, and the level it was given at.
        int stepMode, stepLevel;
        // Level of the frame the running Execute/DoCmd started in, and the line of its running command.
        int runLevel, line;
        readonly Dictionary<string, DOESProgram> programs = new Dictionary<string, DOESProgram>();

        DOESStackFrame Top { get { return Stack[StackLevel]; } }

        public void Init() {
            Stack.Clear();
            Stack.Add(new DOESStackFrame { Function = "main", Objects = new DOESNameTable(PrivateObjectsDefault), Functions = new DOESNameTable(PrivateFunctionsDefault) });
            DOESNameTable f = Stack[0].Functions;
            f.Add("iif", new DOESFunction("le,e1,e2", "if le;\r\n\tReturn e1;\r\nend;\r\nReturn e2;"), false);
            f.Add("Bigger", new DOESFunction("e1,e2", "if e1>e2;\r\n\tReturn e1;\r\nend;\r\nReturn e2;"), false);
            f.Add("Smaller", new DOESFunction("e1,e2", "if e1<e2;\r\n\tReturn e1;\r\nend;\r\nReturn e2;"), false);
        }
        // Runs a script; the value of its Return, or of the expression when it has no ';'.
        public object Execute(string script) {
            return Guard(() => Run(script, false), Trace != null ? 2 : 0);
        }
        // Evaluates one command or expression and gives its value.
        public object DoCmd(string cmd) {
            return Guard(() => Run(cmd, true), 0);
        }
        // A new instance of the named type; null (error set) when it can't be made.
        public object New(string typeName) {
            return Guard(() => {
                Type tp = DOESOps.FindType(typeName == null ? null : typeName.Trim());
                if (tp == null) throw new DOESException(ErrName, "Unknown type: " + typeName);
                return tp == typeof(string) ? "" : Activator.CreateInstance(tp);
            }, 0);
        }
        public bool Declare(string name, object value, int level) {
            return Guard(() => {
                if (!DOESParser.IsName(name)) throw new DOESException(ErrTable, "Not a name: " + name);
                DOESNameTable t = Stack[level].Objects;
                if (t.Find(name) >= 0) throw new DOESException(ErrTable, "The name is taken: " + name);
                if (t.Add(name, value, false) < 0) throw new DOESException(ErrTable, "The object table is full");
                ObjectsWasChanged = true;
                return true;
            }, 0) != null;
        }
        // Index just past the command that starts at i (past its ';'); ';' in strings and comments is skipped.
        public int EndLine(ref string Prg, int i) {
            for (; i < Prg.Length; i++) {
                if (Prg[i] == '"') i = Prg.IndexOf('"', i + 1);
                else if (Prg[i] == '/' && i + 1 < Prg.Length && Prg[i + 1] == '/') i = Prg.IndexOf('\n', i);
                else if (Prg[i] == ';') return i + 1;
                if (i < 0) break;
            }
            return Prg.Length;
        }

        // Runs f with the error fields reset; any exception becomes ErrorCode/ErrorMessage and null.
        object Guard(Func<object> f, int mode) {
            int level = StackLevel, oldMode = stepMode, oldLevel = stepLevel, oldRun = runLevel, oldLine = line;
            stepMode = mode; stepLevel = level; runLevel = level; line = 0;
            try {
                object v = f();
                ErrorCode = 0; ErrorMessage = ""; ErrorLine = 0;
                return v;
            } catch (Exception e) {
                while (StackLevel > level && level >= 0) Stack.RemoveAt(StackLevel);
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                ErrorCode = e is DOESException ? ((DOESException)e).Code : ErrRun;
                ErrorMessage = e.Message;
                ErrorLine = line;
                return null;
            } finally {
                stepMode = oldMode; stepLevel = oldLevel; runLevel = oldRun; line = oldLine;
            }
        }
        // Runs a program in the top frame: the value of its Return, else (last, or a program
        // without ';') the value of its last command, else null.
        object Run(string prg, bool last) {
            DOESProgram p = Program(prg);
            List<DOESCommand> cmds = p.Commands;
            object v = null;
            for (int pc = 0; pc < cmds.Count;) {
                DOESCommand c = cmds[pc];
                if (StackLevel == runLevel) line = c.Line;
                if (Trace != null && (stepMode == 2 || stepMode == 1 && StackLevel <= stepLevel)) {
                    stepMode = Trace.Step(prg, c.Start);
                    stepLevel = StackLevel;
                }
                switch (c.Kind) {
                    case DOESKind.Return: return c.Run == null ? null : c.Run();
                    case DOESKind.If:
                    case DOESKind.While: pc = DOESOps.Bool(c.Run()) ? pc + 1 : c.Jump + 1; break;
                    case DOESKind.Else: pc = c.Jump + 1; break;
                    case DOESKind.End: pc = c.Jump >= 0 ? c.Jump : pc + 1; break;
                    case DOESKind.Continue: pc = c.Jump; break;
                    case DOESKind.Break: pc = cmds[c.Jump].Jump + 1; break;
                    default: v = c.Run(); pc++; break;
                }
            }
            return last || p.Simple ? v : null;
        }
        // The parsed commands of prg with their blocks joined, parsed once per text.
        DOESProgram Program(string prg) {
            if (programs.TryGetValue(prg, out DOESProgram p)) return p;
            p = new DOESProgram();
            var open = new Stack<int>();
            for (int pos = DOESParser.Skip(prg, 0); pos < prg.Length; pos = DOESParser.Skip(prg, pos)) {
                int end = EndLine(ref prg, pos);
                var c = new DOESCommand { Start = pos, Line = prg.Take(pos).Count(ch => ch == '\n') + 1, Jump = -1 };
                p.Simple = prg[end - 1] != ';' && p.Commands.Count == 0;
                try {
                    DOESParser.Parse(this, prg.Substring(pos, end - pos).TrimEnd(';'), c);
                    int k = p.Commands.Count;
                    if (c.Kind == DOESKind.If || c.Kind == DOESKind.While) open.Push(k);
                    else if (c.Kind == DOESKind.Else) {
                        if (open.Count == 0 || p.Commands[open.Peek()].Kind != DOESKind.If) throw DOESParser.Syntax("else without if");
                        p.Commands[open.Pop()].Jump = k;
                        open.Push(k);
                    } else if (c.Kind == DOESKind.End) {
                        if (open.Count == 0) throw DOESParser.Syntax("end without if or while");
                        int o = open.Pop();
                        p.Commands[o].Jump = k;
                        if (p.Commands[o].Kind == DOESKind.While) c.Jump = o;
                    } else if (c.Kind == DOESKind.Continue || c.Kind == DOESKind.Break) {
                        c.Jump = open.FirstOrDefault(o => p.Commands[o].Kind == DOESKind.While, -1);
                        if (c.Jump < 0) throw DOESParser.Syntax("continue or break outside while");
                    }
                } catch (DOESException) {
                    if (StackLevel == runLevel) line = c.Line;
                    throw;
                }
                p.Commands.Add(c);
                pos = end;
            }
            if (open.Count > 0) {
                if (StackLevel == runLevel) line = p.Commands[open.Peek()].Line;
                throw DOESParser.Syntax("if or while without end");
            }
            if (programs.Count > 500) programs.Clear();
            programs[prg] = p;
            return p;
        }

        static DOESNameTableElement Entry(DOESNameTable t, string name) {
            int i = t.Find(name);
            return i < 0 ? null : t.Table[i];
        }
        // The entry of a variable: in the top frame, else in frame 0; null when there is none.
        DOESNameTableElement Variable(string name) {
            return Entry(Top.Objects, name) ?? Entry(Stack[0].Objects, name);
        }
        // The value of a name; with more (a '.' follows) also Console, a type or the start of a type name.
        internal object GetName(string name, bool more) {
            DOESNameTableElement e = Variable(name);
            if (e != null) return e.Object;
            if (more && string.Equals(name, "Console", StringComparison.OrdinalIgnoreCase))
                return Console != null ? Console : new DOESStatic(typeof(System.Console));
            if (more) {
                Type tp = DOESOps.FindType(name);
                return tp != null ? new DOESStatic(tp) : new DOESNamespace(name);
            }
            throw new DOESException(ErrName, "Unknown name: " + name);
        }
        // Assigns a variable: Var declares it in the top frame, else a new name goes to frame 0.
        internal object SetVar(string name, object value, bool local) {
            DOESNameTable t = local ? Top.Objects : Stack[0].Objects;
            DOESNameTableElement e = local ? Entry(t, name) : Variable(name);
            if (e != null) {
                e.Object = value;
                e.Local |= local;
            } else if (t.Add(name, value, local) < 0) throw new DOESException(ErrTable, "The object table is full");
            ObjectsWasChanged = true;
            return value;
        }
        // Calls a DOES function of the top frame or of frame 0 in a new frame holding its parameters.
        internal object Call(string name, object[] args) {
            DOESNameTableElement e = Entry(Top.Functions, name) ?? Entry(Stack[0].Functions, name);
            if (e == null) throw new DOESException(ErrName, "Unknown function: " + name);
            DOESFunction f = (DOESFunction)e.Object;
            string[] parms = f.Parms;
            if (parms.Length != args.Length) throw new DOESException(ErrSyntax, name + " takes " + parms.Length + " arguments");
            var frame = new DOESStackFrame { Function = e.Name, Objects = new DOESNameTable(PrivateObjectsDefault), Functions = new DOESNameTable() };
            for (int k = 0; k < parms.Length; k++) frame.Objects.Add(parms[k], args[k], true);
            Stack.Add(frame);
            try {
                return Run(f.Code, false);
            } finally {
                Stack.RemoveAt(StackLevel);
            }
        }
    }
}
