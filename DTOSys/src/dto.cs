using System;
using System.Globalization;
using System.IO;
namespace DTOSys {
    public delegate void NoParametersVoidDelegate();
    public delegate bool ObjectParameterBoolDelegate(object o);
    /// <summary>
    /// A named parameter of a data-access command; DbType is the .NET type of the value.
    /// </summary>
    public class DataAccessParameter {
        public string ParameterName { get; set; }
        public Type DbType { get; set; }
        public object Value { get; set; }
    }
    /// <summary>
    /// Static helpers shared by every part: conversions, dates, folders and texts.
    /// </summary>
    public static class dto {
        public static AppIni AI;
        #region numbers
        // Reads a number written with either '.' or ',' as decimal separator; 0 when it is not one.
        public static void dTP(string s, out double d) {
            if (!double.TryParse(NumText(s), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) d = 0;
        }
        public static void dcTP(string s, out decimal d) {
            if (!decimal.TryParse(NumText(s), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) d = 0;
        }
        private static string NumText(string s) {
            return (s ?? "").Trim().Replace(" ", "").Replace(',', '.');
        }
        public static decimal ToDecimal(object o) {
            if (o == null || o is DBNull) return 0;
            if (o is string) {
                decimal d;
                dcTP((string)o, out d);
                return d;
            }
            if (o is bool) return (bool)o ? 1 : 0;
            return Convert.ToDecimal(o, CultureInfo.InvariantCulture);
        }
        public static bool ToBool(object o) {
            if (o == null || o is DBNull) return false;
            if (o is bool) return (bool)o;
            if (o is string) {
                string s = ((string)o).Trim().ToLower();
                if (s == "true" || s == "yes" || s == "y" || s == "t") return true;
                if (s == "false" || s == "no" || s == "n" || s == "f" || s == "") return false;
            }
            return ToDecimal(o) != 0;
        }
        public static short ToInt16(object o) {
            return Convert.ToInt16(Math.Round(ToDecimal(o)));
        }
        public static int ToInt32(object o) {
            return Convert.ToInt32(Math.Round(ToDecimal(o)));
        }
        public static long ToInt64(object o) {
            return Convert.ToInt64(Math.Round(ToDecimal(o)));
        }
        public static bool IsNumeric(Type t) {
            t = Nullable.GetUnderlyingType(t) ?? t;
            switch (Type.GetTypeCode(t)) {
                case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    return true;
            }
            return false;
        }
        #endregion
        #region objects
        // The value a property holds when it is cleared: "" for strings, null for other references
        // and nullable types, the default value otherwise.
        public static object GetEmpty(Type t) {
            if (t == typeof(string)) return "";
            if (!t.IsValueType || Nullable.GetUnderlyingType(t) != null) return null;
            return Activator.CreateInstance(t);
        }
        public static bool IsObjectsEqual(object a, object b) {
            if (a == null || a is DBNull) return b == null || b is DBNull;
            return a.Equals(b);
        }
        public static string NvlString(string s, string def) {
            return string.IsNullOrWhiteSpace(s) ? def : s;
        }
        public static string GetExceptionMessage(Exception e) {
            string s = "";
            for (; e != null; e = e.InnerException) {
                if (s != "") s += "\r\n";
                s += e.Message;
            }
            return s;
        }
        #endregion
        #region dates
        private const string DateFormat = "yyyyMMddHHmmss";
        public static string DToS(DateTime d) {
            return d.ToString(DateFormat, CultureInfo.InvariantCulture);
        }
        // Inverse of DToS; DateTime.MinValue when the text is no such date.
        public static DateTime SToD(string s) {
            DateTime d;
            if (!DateTime.TryParseExact((s ?? "").Trim(), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) d = DateTime.MinValue;
            return d;
        }
        public static bool IsDateTimeEmpty(DateTime? d) {
            return d == null || d.Value == DateTime.MinValue;
        }
        public static int CompareNullableDates(DateTime? a, DateTime? b) {
            return Nullable.Compare(a, b);
        }
        #endregion
        #region environment
        // Text in the user's language: Russian for a Russian UI culture, English otherwise.
        public static string Translate(string en, string ru) {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? ru : en;
        }
        // The per-user data folder of the application app, created if missing; "" when it can't be had.
        public static string GetDataFolder(string app) {
            try {
                string f = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), app ?? "");
                Directory.CreateDirectory(f);
                return f;
            } catch {
                return "";
            }
        }
        #endregion
    }
}
