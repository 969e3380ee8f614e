/*
 * Turns the keyword text of a recorded editor session back into key events, stacked-fraction
 * settings and change-case operations, and exposes the routed commands that replay them. Each
 * parser reads its input with GetNextToken in keyword/value pairs and insists on a fixed keyword
 * order, the same order the recording side writes. A missing keyword, unknown value or failed
 * number parse stops parsing at that point, fires a Debug.Assert and returns null or ERROR.
 * Keyword and value matching ignores case. The command properties hand out static instances
 * created once when the class is initialized.
 */
using Bentley.DgnPlatform;
using Bentley.DgnPlatform.Tools;
using Bentley.DgnPlatform.Formatting;
using Bentley.DgnPlatform.TextAnnotations;
using System;
using System.Globalization;
using System.Windows.Input;
using System.Diagnostics;
using Bentley.ECObjects.Schema;
using Bentley.ECObjects.Instance;

namespace Bentley.DgnPlatform.TextEditor
	{
	internal static partial class EditorPlaybackCommands
		{
		/// <summary>
		/// Read-only access to the playback command instances; each getter returns the same static
		/// object every time it is called.
		/// </summary>
		public static RoutedCommand KeyDownCommand               { get { return s_keyDownCommand; }                }
		public static RoutedCommand TextInputCommand             { get { return s_textInputCommand; }              }
		public static RoutedCommand SetInsertCaretCommand        { get { return s_setInsertCaretCommand; }         }
		public static RoutedCommand SetAnchorCaretCommand        { get { return s_setAnchorCaretCommand; }         }
		public static RoutedCommand ChangeStyleCommand           { get { return s_changeStyleCommand; }            }
		public static RoutedCommand SetIndentationCommand        { get { return s_setIndentationCommand; }         }
		public static RoutedCommand SetWordWrapCommand           { get { return s_setWordWrapCommand; }            }
		public static RoutedCommand InsertSymbolCommand          { get { return s_insertSymbolCommand; }           }
		public static RoutedCommand CutCommand                   { get { return s_cutCommand; }                    }
		public static RoutedCommand CopyCommand                  { get { return s_copyCommand; }                   }
		public static RoutedCommand PasteCommand                 { get { return s_pasteCommand; }                  }
		public static RoutedCommand PasteUnformattedCommand      { get { return s_pasteUnformattedCommand; }       }
		public static RoutedCommand InsertStackedFractionCommand { get { return s_insertStackedFractionCommand; }  }
		public static RoutedCommand InsertEdfCommand             { get { return s_insertEdfCommand; }              }
		public static RoutedCommand ChangeCaseCommand            { get { return s_changeCaseCommand; }             }
		public static RoutedCommand InsertFieldCommand           { get { return s_insertFieldCommand; }            }

		#region Command String Deserialization Function Helpers
		/// <summary>
		/// Rebuilds a key event from text such as KEY_CODE 0x41 CONTROL_KEY_STATE DOWN
		/// SHIFT_KEY_STATE UP ALT_KEY_STATE UP, which yields key code 65 with only Control held.
		/// The four pairs must appear in exactly this order, because each nested block reads the
		/// next pair only after the previous one succeeded. Nothing after ALT_KEY_STATE is read.
		/// Every failure returns null, so callers must check the result.
		/// </summary>
		public static ViewportHostKeyEventArgs StringToViewportHostKeyEventArgs (string str)
			{
			string argToken = null;
			string tmpToken = null;

			// GetNextToken is called twice per pair, first for the keyword into argToken and then
			// for its value into tmpToken, and both calls run before the keyword is compared.
			if (BentleyStatus.SUCCESS == GetNextToken (ref str, ref argToken)
				&& BentleyStatus.SUCCESS == GetNextToken (ref str, ref tmpToken)
				&& argToken.Equals ("KEY_CODE", StringComparison.InvariantCultureIgnoreCase))
				{
				var numStyle = NumberStyles.Integer;

				// A 0x prefix switches to hex, so 0x1B becomes 1B and parses as 27. The prefix
				// check is case-sensitive, so 0X1B stays whole and then fails the decimal parse.
				if (tmpToken.StartsWith ("0x"))
					{
					tmpToken = tmpToken.Substring (2);
					numStyle = NumberStyles.HexNumber;
					}

				int keyCode;
				// A null format provider makes TryParse use the current culture. A value that does
				// not fit in Int32 also fails here.
				if (!Int32.TryParse (tmpToken, numStyle, null, out keyCode))
					{
					Debug.Assert (false, "Invalid KEY_CODE value.");
					return null;
					}

				if (BentleyStatus.SUCCESS == GetNextToken (ref str, ref argToken)
					&& BentleyStatus.SUCCESS == GetNextToken (ref str, ref tmpToken)
					&& argToken.Equals ("CONTROL_KEY_STATE", StringComparison.InvariantCultureIgnoreCase))
					{
					// Only DOWN and UP, in any case, are accepted. DOWN sets the flag, UP clears
					// it, and any other value returns null.
					bool bControlKey = tmpToken.Equals ("DOWN", StringComparison.InvariantCultureIgnoreCase);
					if (!bControlKey && !tmpToken.Equals ("UP", StringComparison.InvariantCultureIgnoreCase))
						{
						Debug.Assert (false, "Invalid CONTROL_KEY_STATE value.");
						return null;
						}

					if (BentleyStatus.SUCCESS == GetNextToken (ref str, ref argToken)
						&& BentleyStatus.SUCCESS == GetNextToken (ref str, ref tmpToken)
						&& argToken.Equals ("SHIFT_KEY_STATE", StringComparison.InvariantCultureIgnoreCase))
						{
						bool bShiftKey = tmpToken.Equals ("DOWN", StringComparison.InvariantCultureIgnoreCase);
						if (!bShiftKey && !tmpToken.Equals ("UP", StringComparison.InvariantCultureIgnoreCase))
							{
							Debug.Assert (false, "Invalid SHIFT_KEY_STATE value.");
							return null;
							}

						if (BentleyStatus.SUCCESS == GetNextToken (ref str, ref argToken)
							&& BentleyStatus.SUCCESS == GetNextToken (ref str, ref tmpToken)
							&& argToken.Equals ("ALT_KEY_STATE", StringComparison.InvariantCultureIgnoreCase))
							{
							bool bAltKey = tmpToken.Equals ("DOWN", StringComparison.InvariantCultureIgnoreCase);
							if (!bAltKey && !tmpToken.Equals ("UP", StringComparison.InvariantCultureIgnoreCase))
								{
								Debug.Assert (false, "Invalid ALT_KEY_STATE value.");
								return null;
								}

							// The text carries no key state, so the event is always rebuilt as a
							// press (KeyStates.Down), with the parsed code cast straight to Key.
							return new ViewportHostKeyEventArgs ((Key) keyCode, KeyStates.Down, bControlKey, bShiftKey, bAltKey);
							}

						// Reached when the fourth pair is absent or its keyword is not
						// ALT_KEY_STATE. Debug.Assert fires only in debug builds, so a release
						// build just returns null.
						Debug.Assert (false, "ALT_KEY_STATE token expected");
						return null;
						}

					Debug.Assert (false, "SHIFT_KEY_STATE token expected");
					return null;
					}

				Debug.Assert (false, "CONTROL_KEY_STATE token expected");
				return null;
				}

			Debug.Assert (false, "KEY_CODE token expected.");
			return null;
			}

		/// <summary>
		/// Reads the NUMERATOR, DENOMINATOR, TYPE and ALIGNMENT pairs in that order and writes the
		/// results through the two refs and two pointers, which must point at writable memory. Each
		/// result is stored as soon as its pair is read. If a later pair fails, the earlier outputs
		/// are already overwritten even though ERROR is returned. Example: NUMERATOR 3 DENOMINATOR
		/// 4 TYPE DIAGONAL_BAR ALIGNMENT TOP sets 3, 4, DiagonalBar and Top and returns SUCCESS.
		/// </summary>
		public static unsafe BentleyStatus StringToFraction (string str, ref string numerator, ref string denominator,
															 StackedFractionType* stackedFractionType,
															 StackedFractionAlignment* stackedFractionAlignment)
			{
			string argToken = null;
			string tmpToken = null;

			if (BentleyStatus.SUCCESS != GetNextToken (ref str, ref argToken)
				|| BentleyStatus.SUCCESS != GetNextToken (ref str, ref tmpToken)
				|| !argToken.Equals ("NUMERATOR", StringComparison.InvariantCultureIgnoreCase))
				{
				Debug.Assert (false, "NUMERATOR token expected.");
				return BentleyStatus.ERROR;
				}
			else
				numerator = tmpToken;

			if (BentleyStatus.SUCCESS != GetNextToken (ref str, ref argToken)
				|| BentleyStatus.SUCCESS != GetNextToken (ref str, ref tmpToken)
				|| !argToken.Equals ("DENOMINATOR", StringComparison.InvariantCultureIgnoreCase))
				{
				Debug.Assert (false, "DENOMINATOR token expected.");
				return BentleyStatus.ERROR;
				}
			else
				denominator = tmpToken;

			// TYPE maps NO_BAR, DIAGONAL_BAR and HORIZONTAL_BAR to the enum. Any other value
			// leaves *stackedFractionType untouched and returns ERROR.
			if (BentleyStatus.SUCCESS != GetNextToken (ref str, ref argToken)
				|| BentleyStatus.SUCCESS != GetNextToken (ref str, ref tmpToken)
				|| !argToken.Equals ("TYPE", StringComparison.InvariantCultureIgnoreCase))
				{
				Debug.Assert (false, "TYPE token expected.");
				return BentleyStatus.ERROR;
				}
			else if (tmpToken.Equals ("NO_BAR", StringComparison.InvariantCultureIgnoreCase))
				*stackedFractionType = StackedFractionType.NoBar;
			else if (tmpToken.Equals ("DIAGONAL_BAR", StringComparison.InvariantCultureIgnoreCase))
				*stackedFractionType = StackedFractionType.DiagonalBar;
			else if (tmpToken.Equals ("HORIZONTAL_BAR", StringComparison.InvariantCultureIgnoreCase))
				*stackedFractionType = StackedFractionType.HorizontalBar;
			else
				{
				Debug.Assert (false, "Unknwon fraction type.");
				return BentleyStatus.ERROR;
				}

			// ALIGNMENT accepts BOTTOM, MIDDLE or TOP in the same way, and nothing after it is
			// read.
			if (BentleyStatus.SUCCESS != GetNextToken (ref str, ref argToken)
				|| BentleyStatus.SUCCESS != GetNextToken (ref str, ref tmpToken)
				|| !argToken.Equals ("ALIGNMENT", StringComparison.InvariantCultureIgnoreCase))
				{
				Debug.Assert (false, "ALIGNMENT token expected.");
				return BentleyStatus.ERROR;
				}
			else if (tmpToken.Equals ("BOTTOM", StringComparison.InvariantCultureIgnoreCase))
				*stackedFractionAlignment = StackedFractionAlignment.Bottom;
			else if (tmpToken.Equals ("MIDDLE", StringComparison.InvariantCultureIgnoreCase))
				*stackedFractionAlignment = StackedFractionAlignment.Middle;
			else if (tmpToken.Equals ("TOP", StringComparison.InvariantCultureIgnoreCase))
				*stackedFractionAlignment = StackedFractionAlignment.Top;
			else
				{
				Debug.Assert (false, "Unknwon fraction alignment.");
				return BentleyStatus.ERROR;
				}

			return BentleyStatus.SUCCESS;
			}

		/// <summary>
		/// Matches the whole string against one keyword rather than tokenizing it, so str must be
		/// exactly ALL_UPPER, ALL_LOWER, TITLE or FIRST_CAPITAL, in any case and with no
		/// surrounding blanks. On no match *op keeps its old value and ERROR is returned. A null
		/// str throws NullReferenceException at the first Equals call.
		/// </summary>
		public static unsafe BentleyStatus StringToChangeCaseOperation (string str, ChangeCaseOperation* op)
			{
			if (str.Equals ("ALL_UPPER", StringComparison.InvariantCultureIgnoreCase))
				*op = ChangeCaseOperation.AllUpper;
			else if (str.Equals ("ALL_LOWER", StringComparison.InvariantCultureIgnoreCase))
				*op = ChangeCaseOperation.AllLower;
			else if (str.Equals ("TITLE", StringComparison.InvariantCultureIgnoreCase))
				*op = ChangeCaseOperation.Title;
			else if (str.Equals ("FIRST_CAPITAL", StringComparison.InvariantCultureIgnoreCase))
				*op = ChangeCaseOperation.FirstCapital;
			else
				{
				Debug.Assert (false, "Unknwon change case operation.");
				return BentleyStatus.ERROR;
				}

			return BentleyStatus.SUCCESS;
			}
		#endregion

		/// <summary>
		/// Created once during type initialization with EditorPlaybackCommands as owner. They are
		/// distinct objects from the record commands of the same names, and routed commands are
		/// matched by instance, so a binding for one set does not handle the other.
		/// </summary>
		private static readonly RoutedCommand s_keyDownCommand               = new RoutedCommand ("KeyDownCommand", typeof (EditorPlaybackCommands));
		private static readonly RoutedCommand s_textInputCommand             = new RoutedCommand ("TextInputCommand", typeof (EditorPlaybackCommands));
		private static readonly RoutedCommand s_setInsertCaretCommand        = new RoutedCommand ("SetInsertCaretCommand", typeof (EditorPlaybackCommands));
		private static readonly RoutedCommand s_setAnchorCaretCommand        = new RoutedCommand ("SetAnchorCaretCommand", typeof (EditorPlaybackCommands));
		private static readonly RoutedCommand s_changeStyleCommand           = new RoutedCommand ("ChangeStyleCommand", typeof (EditorPlaybackCommands));
		private static readonly RoutedCommand s_setIndentationCommand        = new RoutedCommand ("SetIndentationCommand", typeof (EditorPlaybackCommands));
		private static readonly RoutedCommand s_setWordWrapCommand           = new RoutedCommand ("SetWordWrapCommand", typeof (EditorPlaybackCommands));
		private static readonly RoutedCommand s_insertSymbolCommand          = new RoutedCommand ("InsertSymbolCommand", typeof (EditorPlaybackCommands));
		private static readonly RoutedCommand s_cutCommand                   = new RoutedCommand ("CutCommand", typeof (EditorPlaybackCommands));
		private static readonly RoutedCommand s_copyCommand                  = new RoutedCommand ("CopyCommand", typeof (EditorPlaybackCommands));
		private static readonly RoutedCommand s_pasteCommand                 = new RoutedCommand ("PasteCommand", typeof (EditorPlaybackCommands));
		private static readonly RoutedCommand s_pasteUnformattedCommand      = new RoutedCommand ("PasteUnformattedCommand", typeof (EditorPlaybackCommands));
		private static readonly RoutedCommand s_insertStackedFractionCommand = new RoutedCommand ("InsertStackedFractionCommand", typeof (EditorPlaybackCommands));
		private static readonly RoutedCommand s_insertEdfCommand             = new RoutedCommand ("InsertEdfCommand", typeof (EditorPlaybackCommands));
		private static readonly RoutedCommand s_changeCaseCommand            = new RoutedCommand ("ChangeCaseCommand", typeof (EditorPlaybackCommands));
		private static readonly RoutedCommand s_insertFieldCommand           = new RoutedCommand ("InsertFieldCommand", typeof (EditorPlaybackCommands));
		}
	}
