/*
 * Groups a .NET Type with DbType, SqlDbType and OleDbType values plus two strings, odbc and
 * oracle.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace DTOData
{
	public class typemap {
		public Type net {get;set;}
		public DbType db {get;set;}
		public SqlDbType sql {get;set;}
		public OleDbType ole {get;set;}
		public string odbc {get;set;}
		public string oracle {get;set;}
	}	
}
