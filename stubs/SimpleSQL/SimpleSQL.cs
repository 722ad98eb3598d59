// Stand-in for the SimpleSQL plug-in: a manager that runs queries on a SQLite database file and maps
// the selected columns onto a row class by name. It hands the queries on to sqlite-net-pcl.
using System;
using System.Collections.Generic;
using SQLite;
using UnityEngine;

namespace SimpleSQL
{
	[AttributeUsage(AttributeTargets.Property)]
	public class PrimaryKeyAttribute : Attribute { }

	public class SimpleSQLManager : MonoBehaviour
	{
		/// <summary>The database file's path.</summary>
		public string databaseFile;
		[NonSerialized] private SQLiteConnection connection;

		public List<T> Query<T>(string sql, params object[] args) where T : new()
		{
			if (connection == null)
			{
				connection = new SQLiteConnection(databaseFile, SQLiteOpenFlags.ReadOnly);
			}
			return connection.Query<T>(sql, args);
		}
	}
}
