using System;
using System.Collections; 
using System.Windows.Forms;

namespace Bentley.Markup
	{  
	public class Utilities
		{
		/// <summary>
		/// Trims off the enclosing double quotes
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string
		TrimQuotes
		(
		string str
		)
			{
			if (String.IsNullOrEmpty (str))
				return str;

			// Strips every leading and trailing quote and space, not just one enclosing pair.
			return str.Trim (new char[] {'"', ' '}); // remove whitespace and double quotes
			} // TrimQuotes

		/// <summary>
		/// returns array of strings of tokenized input command - considers double quotes
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string[] 
		ParseCmdLine
		(
		string str
		)
			{
			int nextQuoteIndex  ;
			int spaceIndex      ;
			int strLen          ;	
			int remLen          ;	
			ArrayList cmdLine = new ArrayList ();

			if (String.IsNullOrEmpty (str))
				return new string[] {};
			
			// may only have one token
			str = str.Trim ();
			spaceIndex = str.IndexOf (" ");
			// Without an inner space the whole input is one token, so "notes" in quotes gives
			// {notes}.
			if (spaceIndex == -1)
				return new string[] {TrimQuotes (str)}; 

			strLen = str.Length;
			while (strLen > 0)
				{
				// scans the string from the front
				// if the first character is a quote, find the next quote, otherwise look for the next space
				// gets the substring between the leading and trailing characters
				// trims the quotes from it, adds to tokens list
				// trims the leading substring (length is 1)
				// decrements the length variable
				// looks for the next space char
				// continues while there are more characters
				if (str [0] == '"') 
					{
					// The search starts after the opening quote, and quotes preceded by a
					// backslash are skipped.
					nextQuoteIndex = str.IndexOf ("\"", 1, str.Length - 1);
					// ugly but...just for notes not file paths so we can avoid "\\"
					while (nextQuoteIndex != -1 && str[nextQuoteIndex - 1] == '\\')
						nextQuoteIndex = str.IndexOf ("\"", nextQuoteIndex + 1, str.Length - nextQuoteIndex - 1);
					if (nextQuoteIndex == -1)
						nextQuoteIndex = str.Length - 1;
					// The token runs through the closing quote. For "a b" c the closing quote is
					// at 4, so the token "a b" is trimmed of its quotes and c follows.
					spaceIndex = nextQuoteIndex + 1;
					}
				string subStr = str.Substring (0, spaceIndex);
				remLen = strLen - spaceIndex;
				// Trimming here keeps runs of spaces from producing empty tokens.
				str = str.Substring (spaceIndex, remLen).Trim ();// trim white space because a) ugly & b) MS prep files prefix input files with spaces
				cmdLine.Add (TrimQuotes (subStr));
				strLen = str.Length;
				spaceIndex = str.IndexOf (" ");
				if (spaceIndex == -1)
					{
					string remainder = TrimQuotes (str);
					// An empty remainder, such as one left after a closing quote at the end, adds
					// no token.
					if (remainder.Length > 0)
						cmdLine.Add (remainder);
					break;
					}    
				} // while (strLen > 0)

			return (string[]) cmdLine.ToArray (typeof (string));
			} // ParseCmdLine

		#region WaitCursor

		/// <summary>
		/// Changes cursor to WaitCursor.
		/// </summary>
		public static void      
		BeginWaitCursor
		(
		)
			{
			Cursor.Current = Cursors.WaitCursor;
			}

		/// <summary>
		/// Restores cursor to default
		/// </summary>
		public static void      
		EndWaitCursor
		(
		)
			{
			Cursor.Current = Cursors.Default;
			}
		#endregion WaitCursor

		}

	} // namespace
