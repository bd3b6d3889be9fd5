/*
 * Reads the CSV tables under Resources/Data. The first line names the columns, each after a public
 * field of the row type; the n lines after it describe the columns and are skipped. A field is
 * quoted when it holds a comma, a doubled quote stands for one quote, and \n in the text is a line
 * break. Empty fields and columns with no matching field keep the field's default.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace SOLVITIX {
	public static class CSVReader {
		// A line break counts only when more text follows, so a closing line break or blank lines
		// make no empty rows.
		public const string LINE_SPLIT_RE	= @"[\r\n]+(?=[^\r\n])";
		// Commas inside quotes do not split: a comma splits only when an even number of quotes follows.
		public const string SPLIT_RE		= @",(?=(?:[^""]*""[^""]*"")*(?![^""]*""))";
		public static readonly char[] TRIM_CHARS	= { '\"', '\r', '\n' };

		public static List<T> MakeList<T>(string _text, int _skip) {
			List<T> list			= new List<T>();
			string[] lines			= Regex.Split(_text, LINE_SPLIT_RE);

			string[] header			= Regex.Split(lines[0], SPLIT_RE);
			FieldInfo[] fields		= new FieldInfo[header.Length];
			for(int i = 0 ; i < header.Length ; ++i) {
				fields[i]				= typeof(T).GetField(GetField(header[i]).Trim(), BindingFlags.Public | BindingFlags.Instance);
			}

			for(int n = 1 + _skip ; n < lines.Length ; ++n) {
				string[] values		= Regex.Split(lines[n], SPLIT_RE);
				object book			= Activator.CreateInstance(typeof(T));
				for(int i = 0 ; i < values.Length && i < fields.Length ; ++i) {
					string value		= GetField(values[i]);
					if(fields[i] != null && value.Length > 0) {
						fields[i].SetValue(book, ToValue(value, fields[i].FieldType));
					}
				}
				list.Add((T)book);
			}

			return list;
		}

		// Drops the line break and the one pair of quotes around a quoted field.
		private static string GetField(string _src) {
			string szField			= _src.Trim('\r', '\n');
			if(szField.Length >= 2 && szField[0] == '\"' && szField[szField.Length - 1] == '\"') {
				szField				= szField.Substring(1, szField.Length - 2);
			}
			return szField.Replace("\\n", "\n").Replace("\"\"", "\"");
		}

		private static object ToValue(string _value, Type _type) {
			if(_type.IsEnum) {
				return Enum.Parse(_type, _value.Trim(), true);
			}
			if(_type == typeof(bool)) {
				return _value.Trim() == "1" || string.Equals(_value.Trim(), "true", StringComparison.OrdinalIgnoreCase);
			}
			return Convert.ChangeType(_value, _type, CultureInfo.InvariantCulture);
		}
	};
}
