using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Reflection;
namespace DOES {
    /// <summary>A type named in a script: its static members are reached through it.</summary>
    internal class DOESStatic {
        public Type Type;
        public DOESStatic(Type type) {
            Type = type;
        }
    }
    /// <summary>The start of a dotted type name, e.g. "System" in System.Math.Abs.</summary>
    internal class DOESNamespace {
        public string Name;
        public DOESNamespace(string name) {
            Name = name;
        }
    }
    /// <summary>Operators on script values and the reflection behind member and static calls.</summary>
    internal static class DOESOps {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        // Names already looked up (null: no such type), forgotten when another assembly loads.
        static DOESOps() {
            AppDomain.CurrentDomain.AssemblyLoad += (s, e) => { lock (types) types.Clear(); };
        }

        // The type of that name, System. first, then as written, in the loaded assemblies; null when none.
        internal static Type FindType(string name) {
            if (string.IsNullOrEmpty(name)) return null;
            lock (types) {
                if (types.TryGetValue(name, out Type tp)) return tp;
                foreach (string n in new[] { "System." + name, name })
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                        if ((tp = a.GetType(n, false, true)) != null) return types[name] = tp;
                return types[name] = null;
            }
        }
        // Widening order of numbers: int 0 < long 1 < decimal 2 < double 3; -1 when not a number.
        static int Rank(Type t) {
            if (t == null || t.IsEnum) return -1;
            switch (Type.GetTypeCode(t)) {
                case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16: case TypeCode.Int32: return 0;
                case TypeCode.UInt32: case TypeCode.Int64: return 1;
                case TypeCode.UInt64: case TypeCode.Decimal: return 2;
                case TypeCode.Single: case TypeCode.Double: return 3;
                default: return -1;
            }
        }
        static string TypeName(object v) {
            return v == null ? "null" : v.GetType().Name;
        }
        internal static bool Bool(object v) {
            if (v is bool b) return b;
            throw new DOESException(Does.ErrType, "Boolean expected, not " + TypeName(v));
        }
        internal static object Negate(object v) {
            switch (Rank(v?.GetType())) {
                case 0: return -Convert.ToInt32(v);
                case 1: return -Convert.ToInt64(v);
                case 2: return -Convert.ToDecimal(v);
                case 3: return -Convert.ToDouble(v);
            }
            throw new DOESException(Does.ErrType, "Number expected, not " + TypeName(v));
        }
        static object Num<T>(string op, T x, T y) where T : INumber<T> {
            return op switch {
                "+" => x + y, "-" => x - y, "*" => x * y, "/" => x / y, "%" => x % y,
                "<" => x < y, ">" => x > y, "<=" => x <= y, ">=" => x >= y, "==" => x == y, _ => x != y
            };
        }
        // The operator methods that a type other than a number defines, as C# reaches them.
        static readonly Dictionary<string, string> opMethods = new Dictionary<string, string> {
            ["+"] = "op_Addition", ["-"] = "op_Subtraction", ["*"] = "op_Multiply", ["/"] = "op_Division", ["%"] = "op_Modulus",
            ["<"] = "op_LessThan", [">"] = "op_GreaterThan", ["<="] = "op_LessThanOrEqual", [">="] = "op_GreaterThanOrEqual"
        };
        // a op b: numbers widened to the wider type, + joins strings, == != on any values, comparisons on values of one type.
        internal static object Binary(string op, object a, object b) {
            int ra = Rank(a?.GetType()), rb = Rank(b?.GetType());
            if (ra >= 0 && rb >= 0) {
                switch (Math.Max(ra, rb)) {
                    case 0: return Num(op, Convert.ToInt32(a), Convert.ToInt32(b));
                    case 1: return Num(op, Convert.ToInt64(a), Convert.ToInt64(b));
                    case 2: return Num(op, Convert.ToDecimal(a), Convert.ToDecimal(b));
                    default: return Num(op, Convert.ToDouble(a), Convert.ToDouble(b));
                }
            }
            if (op == "+" && (a is string || b is string)) return string.Concat(a, b);
            if (op == "==") return Equals(a, b);
            if (op == "!=") return !Equals(a, b);
            if (op.Length <= 2 && "<>".Contains(op[0]) && a is IComparable c && b != null && a.GetType() == b.GetType())
                return Num(op, c.CompareTo(b), 0);
            if (opMethods.TryGetValue(op, out string om)) {
                MethodInfo m = Best(new[] { a?.GetType(), b?.GetType() }.Where(x => x != null && Rank(x) < 0).SelectMany(x => x.GetMethods(BindingFlags.Public | BindingFlags.Static)), om, new[] { a, b }, out object[] ab);
                if (m != null) return m.Invoke(null, ab);
            }
            throw new DOESException(Does.ErrType, "Operator " + op + " does not take " + TypeName(a) + " and " + TypeName(b));
        }
        // Converts v to t: the cost (0 as it is, 1 a wider number, 2 another conversion) and the value; -1 when it can't.
        static int To(object v, Type t, out object r) {
            r = v;
            if (v == null) return !t.IsValueType || Nullable.GetUnderlyingType(t) != null ? 0 : -1;
            if (t.IsInstanceOfType(v)) return 0;
            if (t.IsByRef) return -1;
            Type u = Nullable.GetUnderlyingType(t) ?? t;
            try {
                r = System.Convert.ChangeType(v, u, CultureInfo.InvariantCulture);
            } catch (Exception) {
                return -1;
            }
            return Rank(v.GetType()) >= 0 && Rank(u) > Rank(v.GetType()) ? 1 : 2;
        }
        // The type whose members o.name reaches, with the instance (null for a static type).
        static Type Target(object o, string name, out object target, out BindingFlags flags) {
            target = o;
            flags = BindingFlags.Public | BindingFlags.Instance;
            if (o is DOESNamespace n) throw new DOESException(Does.ErrName, "Unknown name: " + n.Name);
            if (o is DOESStatic s) {
                target = null;
                flags = BindingFlags.Public | BindingFlags.Static;
                return s.Type;
            }
            if (o == null) throw new DOESException(Does.ErrMember, "null has no member " + name);
            return o.GetType();
        }
        static PropertyInfo Property(Type tp, string name, BindingFlags flags) {
            return tp.GetProperties(flags).FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase) && x.GetIndexParameters().Length == 0);
        }
        static DOESException Unknown(Type tp, string name) {
            return new DOESException(Does.ErrMember, "Unknown member: " + tp.Name + "." + name);
        }
        // o.name: a property or field of a value or type; on a partial type name the next longer name.
        internal static object Get(object o, string name, bool more) {
            if (o is DOESNamespace n) {
                string full = n.Name + "." + name;
                if (!more) throw new DOESException(Does.ErrName, "Unknown name: " + full);
                Type tp = FindType(full);
                return tp != null ? new DOESStatic(tp) : new DOESNamespace(full);
            }
            Type t = Target(o, name, out object target, out BindingFlags flags);
            PropertyInfo p = Property(t, name, flags);
            if (p != null) return p.GetValue(target);
            FieldInfo f = t.GetField(name, flags | BindingFlags.IgnoreCase);
            if (f != null) return f.GetValue(target);
            throw Unknown(t, name);
        }
        // o.name = v on a property or field, v converted to its type.
        internal static void Set(object o, string name, object v) {
            Type t = Target(o, name, out object target, out BindingFlags flags);
            PropertyInfo p = Property(t, name, flags);
            FieldInfo f = p != null ? null : t.GetField(name, flags | BindingFlags.IgnoreCase);
            Type mt = p != null && p.CanWrite ? p.PropertyType : f?.FieldType;
            if (mt == null) throw Unknown(t, name);
            if (To(v, mt, out object r) < 0) throw new DOESException(Does.ErrType, name + " can't take " + TypeName(v));
            if (p != null) p.SetValue(target, r);
            else f.SetValue(target, r);
        }
        // Converts args to the parameters ps: as they are, or (expand) with the parameters left out at their defaults and
        // the rest in the params array; the cost (an expanded form after every plain one) and the values, -1 when they don't
        // fit or when expanding leaves nothing out and fills no params array (the plain form is that match).
        static int Bind(ParameterInfo[] ps, object[] args, bool expand, out object[] a) {
            int n = ps.Length, cost = expand ? 100 : 0;
            a = new object[n];
            if (expand && n > 0 && ps[n - 1].ParameterType.IsArray && ps[n - 1].IsDefined(typeof(ParamArrayAttribute))) {
                Type et = ps[--n].ParameterType.GetElementType();
                Array rest = Array.CreateInstance(et, Math.Max(0, args.Length - n));
                for (int i = 0; i < rest.Length && cost >= 0; i++) {
                    int c = To(args[n + i], et, out object r);
                    cost = c < 0 ? -1 : cost + c;
                    if (c >= 0) rest.SetValue(r, i);
                }
                a[n] = rest;
            } else if (args.Length > n || (expand ? args.Length == n : args.Length < n)) return -1;
            for (int i = 0; i < n && cost >= 0; i++) {
                int c = i < args.Length ? To(args[i], ps[i].ParameterType, out a[i]) : ps[i].HasDefaultValue ? 0 : -1;
                if (i >= args.Length) a[i] = ps[i].DefaultValue;
                cost = c < 0 ? -1 : cost + c;
            }
            return cost;
        }
        // The method of that name whose arguments convert at the least cost, with the converted arguments; null when none fits.
        static MethodInfo Best(IEnumerable<MethodInfo> methods, string name, object[] args, out object[] bestArgs) {
            MethodInfo best = null;
            bestArgs = null;
            int bestCost = int.MaxValue;
            foreach (MethodInfo m in methods) {
                if (!string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase) || m.IsGenericMethodDefinition) continue;
                ParameterInfo[] ps = m.GetParameters();
                foreach (bool expand in new[] { false, true }) {
                    int cost = Bind(ps, args, expand, out object[] a);
                    if (cost >= 0 && cost < bestCost) {
                        best = m;
                        bestArgs = a;
                        bestCost = cost;
                    }
                }
            }
            return best;
        }
        // o.name(args): the method of that name whose arguments convert at the least cost.
        internal static object Call(object o, string name, object[] args) {
            Type t = Target(o, name, out object target, out BindingFlags flags);
            MethodInfo best = Best(t.GetMethods(flags), name, args, out object[] bestArgs);
            if (best == null) throw new DOESException(Does.ErrMember, "Unknown member: " + t.Name + "." + name + " with " + args.Length + " arguments");
            return best.Invoke(target, bestArgs);
        }
    }
}
