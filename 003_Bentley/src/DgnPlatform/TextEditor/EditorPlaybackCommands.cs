using System;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace Bentley.DgnPlatform.TextEditor
	{
	internal static partial class EditorPlaybackCommands
		{
		/// <summary>
		/// Takes the next token off the front of str: a run of non-blank characters, or a quoted
		/// value whose \" escapes (as the record side writes them) become plain quotes. str keeps
		/// what follows the token. ERROR when only blanks remain or a quote is not closed; then
		/// neither str nor token changes.
		/// </summary>
		private static BentleyStatus GetNextToken (ref string str, ref string token)
			{
			if (null == str)
				return BentleyStatus.ERROR;

			int start = 0;
			while (start < str.Length && Char.IsWhiteSpace (str[start]))
				++start;
			if (start == str.Length)
				return BentleyStatus.ERROR;

			if ('"' != str[start])
				{
				int end = start;
				while (end < str.Length && !Char.IsWhiteSpace (str[end]))
					++end;
				token = str.Substring (start, end - start);
				str = str.Substring (end);
				return BentleyStatus.SUCCESS;
				}

			var value = new StringBuilder ();
			for (int i = start + 1; i < str.Length; ++i)
				{
				if ('\\' == str[i] && i + 1 < str.Length && '"' == str[i + 1])
					{
					value.Append ('"');
					++i;
					}
				else if ('"' == str[i])
					{
					token = value.ToString ();
					str = str.Substring (i + 1);
					return BentleyStatus.SUCCESS;
					}
				else
					{
					value.Append (str[i]);
					}
				}
			return BentleyStatus.ERROR;
			}

		/// <summary>
		/// Runs one recorded line on the target: the first token names the playback command (for
		/// example "KeyDownCommand"), and the rest of the line is its argument string. False when
		/// the command is unknown or the target cannot run it.
		/// </summary>
		public static bool Execute (string line, IInputElement target)
			{
			string commandName = null;
			if (BentleyStatus.SUCCESS != GetNextToken (ref line, ref commandName))
				return false;

			RoutedCommand command = FindCommand (commandName);
			string arguments = line.Trim ();
			if (null == command || !command.CanExecute (arguments, target))
				return false;

			command.Execute (arguments, target);
			return true;
			}

		/// <summary>
		/// Reads typed text in the layout TextToString writes: one quoted value.
		/// </summary>
		public static BentleyStatus StringToText (string str, ref string text)
			{
			return GetNextToken (ref str, ref text);
			}

		/// <summary>
		/// Reads one KEYWORD value pair off the front of str; false when a token is missing or the
		/// keyword (matched without regard to case) is another one.
		/// </summary>
		private static bool GetKeywordValue (ref string str, string keyword, ref string value)
			{
			string argToken = null;
			return BentleyStatus.SUCCESS == GetNextToken (ref str, ref argToken)
				&& BentleyStatus.SUCCESS == GetNextToken (ref str, ref value)
				&& argToken.Equals (keyword, StringComparison.InvariantCultureIgnoreCase);
			}

		/// <summary>
		/// Reads the indents and tab stops in the layout IndentationDataToString writes, in text
		/// heights: FIRST_LINE_INDENT, HANGING_INDENT, TAB_STOP_COUNT and, when it is above zero,
		/// TAB_STOPS with that many values.
		/// </summary>
		public static BentleyStatus StringToIndentation (string str, out double firstLineIndent, out double hangingIndent, out double[] tabStops)
			{
			string value = null;
			int tabStopCount = 0;
			firstLineIndent = hangingIndent = 0.0;
			tabStops = null;
			if (!GetKeywordValue (ref str, "FIRST_LINE_INDENT", ref value) || !Double.TryParse (value, out firstLineIndent)
				|| !GetKeywordValue (ref str, "HANGING_INDENT", ref value) || !Double.TryParse (value, out hangingIndent)
				|| !GetKeywordValue (ref str, "TAB_STOP_COUNT", ref value) || !Int32.TryParse (value, out tabStopCount) || tabStopCount < 0)
				return BentleyStatus.ERROR;
			if (0 < tabStopCount && (BentleyStatus.SUCCESS != GetNextToken (ref str, ref value) || !value.Equals ("TAB_STOPS", StringComparison.InvariantCultureIgnoreCase)))
				return BentleyStatus.ERROR;
			tabStops = new double[tabStopCount];
			for (int tabIndex = 0; tabIndex < tabStopCount; ++tabIndex)
				if (BentleyStatus.SUCCESS != GetNextToken (ref str, ref value) || !Double.TryParse (value, out tabStops[tabIndex]))
					return BentleyStatus.ERROR;
			return BentleyStatus.SUCCESS;
			}

		/// <summary>
		/// Reads a symbol in the layout SymbolToString writes: FONT_TYPE (RSC, TT or SHX),
		/// FONT_NAME and SYMBOL.
		/// </summary>
		public static BentleyStatus StringToSymbol (string str, out DgnFontType fontType, out string fontName, out string symbol)
			{
			string value = null;
			fontType = DgnFontType.None;
			fontName = symbol = null;
			if (!GetKeywordValue (ref str, "FONT_TYPE", ref value))
				return BentleyStatus.ERROR;
			if (value.Equals ("RSC", StringComparison.InvariantCultureIgnoreCase))
				fontType = DgnFontType.RSC;
			else if (value.Equals ("TT", StringComparison.InvariantCultureIgnoreCase))
				fontType = DgnFontType.TTF;
			else if (value.Equals ("SHX", StringComparison.InvariantCultureIgnoreCase))
				fontType = DgnFontType.SHX;
			else
				return BentleyStatus.ERROR;
			return GetKeywordValue (ref str, "FONT_NAME", ref fontName) && GetKeywordValue (ref str, "SYMBOL", ref symbol) ? BentleyStatus.SUCCESS : BentleyStatus.ERROR;
			}

		/// <summary>
		/// Reads an enter-data field in the layout EdfToString writes: VALUE, LENGTH (0 to 255) and
		/// JUSTIFICATION (LEFT, RIGHT or CENTER).
		/// </summary>
		public static BentleyStatus StringToEdf (string str, out string edfValue, out byte edfLength, out EdfJustification edfJustification)
			{
			string value = null;
			edfValue = null;
			edfLength = 0;
			edfJustification = EdfJustification.Left;
			if (!GetKeywordValue (ref str, "VALUE", ref edfValue) || !GetKeywordValue (ref str, "LENGTH", ref value) || !Byte.TryParse (value, out edfLength)
				|| !GetKeywordValue (ref str, "JUSTIFICATION", ref value))
				return BentleyStatus.ERROR;
			if (value.Equals ("RIGHT", StringComparison.InvariantCultureIgnoreCase))
				edfJustification = EdfJustification.Right;
			else if (value.Equals ("CENTER", StringComparison.InvariantCultureIgnoreCase))
				edfJustification = EdfJustification.Center;
			else if (!value.Equals ("LEFT", StringComparison.InvariantCultureIgnoreCase))
				return BentleyStatus.ERROR;
			return BentleyStatus.SUCCESS;
			}

		/// <summary>
		/// Reads a field as FIELD_TYPE (the index of the host's field type) and LINK_TYPE (the
		/// placeholder link type's number), the two values FieldTypeSelector chooses.
		/// </summary>
		public static BentleyStatus StringToField (string str, out int fieldType, out int linkType)
			{
			string value = null;
			fieldType = linkType = 0;
			return GetKeywordValue (ref str, "FIELD_TYPE", ref value) && Int32.TryParse (value, out fieldType)
				&& GetKeywordValue (ref str, "LINK_TYPE", ref value) && Int32.TryParse (value, out linkType) ? BentleyStatus.SUCCESS : BentleyStatus.ERROR;
			}

		private static RoutedCommand FindCommand (string name)
			{
			RoutedCommand[] commands = { KeyDownCommand, TextInputCommand, SetInsertCaretCommand, SetAnchorCaretCommand, ChangeStyleCommand,
										 SetIndentationCommand, SetWordWrapCommand, InsertSymbolCommand, CutCommand, CopyCommand, PasteCommand,
										 PasteUnformattedCommand, InsertStackedFractionCommand, InsertEdfCommand, ChangeCaseCommand, InsertFieldCommand };
			foreach (RoutedCommand command in commands)
				if (command.Name.Equals (name, StringComparison.InvariantCultureIgnoreCase))
					return command;
			return null;
			}
		}
	}
