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
