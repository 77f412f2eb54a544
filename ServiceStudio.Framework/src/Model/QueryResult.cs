/*
 * Parses an XML table: the first tr row's th cells become the column names, the later tr rows' td
 * cells become the rows, and rows can then be read by column name.
 */
using System;
using System.Xml.Linq;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using FakeSystemWeb;


namespace ServiceStudio.Model
{
	public class QueryResult
	{
		private string[] columnNames;
		private string[][] rows;

		public string[][] Rows => rows;

		public QueryResult()
		{
			this.columnNames = new string[0];
			this.rows = new string[][] { };
		}

		public QueryResult( string message ) : this()
		{
			// Control characters are stripped before parsing; if the root is not a table element,
			// the result stays empty.
			XElement table = XDocument.Load( new StringReader(HttpUtility.RemoveControlCharacters(message)) ).Element( "table" );
			if ( table != null )
				Init( table );
		}

		public QueryResult( XElement table )
		{
			Init( table );
		}

		private void Init( XElement table )
		{
			// A table with no tr element makes First() throw InvalidOperationException.
			var elements = table.Elements( "tr" );
			this.columnNames = elements.First().Elements( "th" )
			    .Select( cell => cell.Value ).ToArray();
			this.rows = elements.Skip( 1 ).Select( row => row.Elements( "td" )
			    .Select( cell => cell.Value ).ToArray() ).ToArray();
		}

		public string[] GetColumnNames()
		{
			return columnNames;
		}

		public int RowCount => rows.Length;

		private int GetColumnIndex( string name )
		{
			return Array.IndexOf( columnNames, name );
		}

		public IEnumerable<IEnumerable<string>> GetRows( IEnumerable<string> columnNames )
		{
			var columnMapping = columnNames.Select( name => GetColumnIndex( name ) ).ToArray();
			// Unknown names and rows too short for a column give string.Empty: with columns [A,
			// B], asking for [B, C] maps to [1, -1], so row ["x"] yields ["", ""].
			return rows.Select( row => columnMapping.Select( idx => idx == -1 || idx >= row.Length ? string.Empty : row[idx] ) );
		}
	}
}
