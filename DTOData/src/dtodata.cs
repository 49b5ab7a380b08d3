/*
 * Copies values between a DataRow and either an ExpandoObject or an ordinary object's public
 * properties, matching members to the table's columns by name. FillDataRowWithExpandoObject and
 * Gather write into the row, cutting strings to the column's MaxLength and turning null into
 * DBNull. Scatter reads the row back into the object: DBNull becomes null, trailing spaces are
 * trimmed, and numeric and boolean values are coerced through dto helpers. Failed assignments do
 * not stop the loops; each method collects one line per failure and returns that text, which is
 * empty when everything succeeded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Reflection;
using DTOSys;

namespace DTOData
{
    public static class dtodata
    {

        /// <summary>
        /// Writes each ExpandoObject entry whose key exactly equals a column name into rw. Keys
        /// with no matching column are ignored, and columns with no key keep their current value.
        /// </summary>
        public static string FillDataRowWithExpandoObject(DataTable t, DataRow rw, dynamic dd)
        {
            string info = "";
            // dd must be an ExpandoObject or another IDictionary<string, object>. For anything
            // else the as cast gives null, and the foreach throws before any column is written.
            foreach (KeyValuePair<string, object> kvp in dd as IDictionary<string, Object>)
            {
                foreach (DataColumn dc in t.Columns)
                {
                    // The comparison is ordinal and case-sensitive, so a key "Name" does not fill
                    // a column "name".
                    if (dc.ColumnName == kvp.Key)
                    {
                        object v = DBNull.Value;
                        if (kvp.Value != null)
                            if (kvp.Value is string)
                            {
                                string ss = (string)kvp.Value;
                                // MaxLength is -1 for columns without a length limit, so only
                                // limited columns truncate. With MaxLength 5, "abcdefgh" is stored
                                // as "abcde".
                                if (dc.MaxLength >= 0 && ss.Length > dc.MaxLength)
                                {
                                    ss = ss.Substring(0, dc.MaxLength);
                                }
                                v = ss;
                            }
                            else
                                v = kvp.Value;
                        // A failed assignment, such as a value the column type can't take, is
                        // recorded and the loops go on, so later columns are still filled.
                        try
                        {
                            rw[kvp.Key] = v;
                        }
                        catch (Exception e)
                        {
                            // Failures are separated by CRLF, with no separator before the first.
                            if (!string.IsNullOrWhiteSpace(info)) info += "\r\n";
                            info += "Column: " + kvp.Key + " , Value: " + v.ToString() + " , Error:  " + e.Message;
                        }

                    }
                }
            }
            // An empty result means every matched entry was stored.
            return info;
        }
        /// <summary>
        /// Copies the public property values of obj into rw for each column whose name matches a
        /// property name. With LC true the match ignores case by lowercasing both names, so
        /// property "CustomerId" fills column "customerid".
        /// </summary>
        public static string Gather(DataTable t, DataRow rw, object obj, bool LC = false)
        {
            string info = "";
            foreach (PropertyInfo pi in obj.GetType().GetProperties())
            {
                foreach (DataColumn dc in t.Columns)
                {
                    if ((!LC && dc.ColumnName == pi.Name) || (LC && dc.ColumnName.ToLower() == pi.Name.ToLower()))
                    {
                        object v = pi.GetValue(obj);
                        if (v != null)
                            if (v is string)
                            {
                                string ss = (string)v;
                                if (dc.MaxLength >= 0 && ss.Length > dc.MaxLength)
                                {
                                    ss = ss.Substring(0, dc.MaxLength);
                                    v = ss;
                                }
                            }
                            else if ((dc.DataType.Equals(typeof(double)) || dc.DataType.Equals(typeof(double?))) && (!(v is double) && !(v is double?)))
                            {
                                v = Convert.ToDouble(v);
                            }
                        // Null from the property is stored as DBNull.
                        if (v == null) v = DBNull.Value;
                        try
                        {
                            rw[dc.ColumnName] = v;
                        }
                        catch (Exception e)
                        {
                            if (!string.IsNullOrWhiteSpace(info)) info += "\r\n";
                            // The message names the property rather than the column; the two can
                            // differ in case when LC is true.
                            info += "Column: " + pi.Name + " , Value: " + v.ToString() + " , Error:  " + e.Message;
                        }
                    }

                }
            }
            return info;
        }
        /// <summary>
        /// Reverse of Gather: reads each column whose name matches a public property of obj and
        /// sets that property, using the same LC rule for case.
        /// </summary>
        public static string Scatter(DataTable t, DataRow rw, object obj, bool LC = false)
        {
            string info = "";
            foreach (PropertyInfo pi in obj.GetType().GetProperties())
            {
                foreach (DataColumn dc in t.Columns)
                {
                    if ((!LC && dc.ColumnName == pi.Name) || (LC && dc.ColumnName.ToLower() == pi.Name.ToLower()))
                    {
                        try
                        {
                            // The read sits inside the try, so a failure in reading, converting or
                            // setting lands in the returned text rather than escaping.
                            object v = rw[dc.ColumnName];
                            // DBNull becomes null, which is what a nullable property receives for
                            // an empty cell.
                            if (v.Equals(DBNull.Value))
                            {
                                v = null;
                            }
                            else if (v is string)
                            {
                                // Strings only lose trailing whitespace, so "abc   " becomes
                                // "abc". Because this branch is tested before the type checks
                                // below, a string cell is never converted, even for a numeric or
                                // bool property.
                                v = ((string)v).TrimEnd();
                            }
                            else if (pi.PropertyType.Equals(typeof(decimal)) && !(v is decimal))
                            {
                                v = dto.ToDecimal(v);
                            }
                            else if (pi.PropertyType.Equals(typeof(decimal?)) && (!(v is decimal) || !(v is decimal?)))
                            {
                                // For nullable targets the inner check repeats the test, so a
                                // value already of the underlying type is set as-is. Boxed
                                // nullables arrive as their underlying type, so no separate
                                // nullable value ever shows up here.
                                if (!(v is decimal)) v = dto.ToDecimal(v);
                            }
                            else if (pi.PropertyType.Equals(typeof(bool)) && !(v is bool))
                            {
                                v = dto.ToBool(v);
                            }
                            else if (pi.PropertyType.Equals(typeof(bool?)) && (!(v is bool) || !(v is bool?)))
                            {
                                if (!(v is bool)) v = dto.ToBool(v);
                            }
                            else if (pi.PropertyType.Equals(typeof(int)) && !(v is int))
                            {
                                v = dto.ToInt32(v);
                            }
                            else if (pi.PropertyType.Equals(typeof(int?)) && (!(v is int) || !(v is int?)))
                            {
                                if (!(v is int)) v = dto.ToInt32(v);
                            }
                            else if (pi.PropertyType.Equals(typeof(short)) && !(v is short))
                            {
                                v = dto.ToInt16(v);
                            }
                            else if (pi.PropertyType.Equals(typeof(short?)) && (!(v is short) || !(v is short?)))
                            {
                                if (!(v is short)) v = dto.ToInt16(v);
                            }
                            else if (pi.PropertyType.Equals(typeof(long)) && !(v is long))
                            {
                                v = dto.ToInt64(v);
                            }
                            else if (pi.PropertyType.Equals(typeof(long?)) && (!(v is long) || !(v is long?)))
                            {
                                if (!(v is long)) v = dto.ToInt64(v);
                            }
                            // Types not listed, such as double, DateTime or Guid, are set without
                            // conversion and must already be assignable to the property type.
                            pi.SetValue(obj, v);
                        }
                        catch (Exception e)
                        {
                            if (!string.IsNullOrWhiteSpace(info)) info += "\r\n";
                            // The cell is read again for the message because v is scoped inside
                            // the try.
                            info += "Column: " + pi.Name + " , Value: " + rw[dc.ColumnName].ToString() + " , Error:  " + e.Message;
                        }

                    }

                }
            }
            return info;
        }

    }
}
