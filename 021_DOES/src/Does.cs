using System;
using System.Collections.Generic;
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
        public DOESNameTable(int size) {
            Table = size < 0 ? null : new DOESNameTableElement[size];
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
    }
    /// <summary>A DOES function: its parameter names and its source.</summary>
    public class DOESFunction {
        public string[] Parms;
        public string Code;
        public DOESFunction(string[] parms, string code) {
            Parms = parms;
            Code = code;
        }
        public string GetParmStr() {
            return string.Join(",", Parms);
        }
    }
    /// <summary>A frame of the call stack: the function running in it, its objects and functions.</summary>
    public class DOESStackFrame {
        public string Function;
        public DOESNameTable Objects;
        public DOESNameTable Functions;
    }
    /// <summary>The DOES engine: runs scripts and expressions on a stack of frames.</summary>
    public class Does {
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
        public void Init() {
            throw new NotImplementedException();
        }
        public object Execute(string script) {
            throw new NotImplementedException();
        }
        public object DoCmd(string cmd) {
            throw new NotImplementedException();
        }
        public object New(string typeName) {
            throw new NotImplementedException();
        }
        public bool Declare(string name, object value, int level) {
            throw new NotImplementedException();
        }
        public int EndLine(ref string Prg, int i) {
            throw new NotImplementedException();
        }
    }
}
