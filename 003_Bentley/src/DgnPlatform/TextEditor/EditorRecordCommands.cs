/*
 * Turns editor actions into the keyword text that playback parses back, and exposes the routed
 * commands used while recording. Each formatter emits KEYWORD value pairs in a fixed order and
 * wraps free text in double quotes, writing inner quotes as \", while enum settings become
 * upper-case keywords. An enum value outside the handled cases fires a Debug.Assert and yields an
 * empty string instead of partial output. Indentation lengths are written divided by the text
 * height rather than in absolute units.
 */
using Bentley.DgnPlatform.Tools;
using Bentley.DgnPlatform.Formatting;
using Bentley.DgnPlatform.TextAnnotations;
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Diagnostics;
using Bentley.ECObjects.Schema;
using Bentley.ECObjects.Instance;

namespace Bentley.DgnPlatform.TextEditor
	{
	internal static class EditorRecordCommands
		{
#pragma warning disable 1591
		/// <summary>
		/// Read-only access to the recording command instances held in the static fields at the end
		/// of the class.
		/// </summary>
		public static RoutedCommand KeyDownCommand                { get { return s_keyDownCommand; }                }
		public static RoutedCommand TextInputCommand              { get { return s_textInputCommand; }              }
		public static RoutedCommand SetInsertCaretCommand         { get { return s_setInsertCaretCommand; }         }
		public static RoutedCommand SetAnchorCaretCommand         { get { return s_setAnchorCaretCommand; }         }
		public static RoutedCommand ChangeStyleCommand            { get { return s_changeStyleCommand; }            }
		public static RoutedCommand SetIndentationCommand         { get { return s_setIndentationCommand; }         }
		public static RoutedCommand SetWordWrapCommand            { get { return s_setWordWrapCommand; }            }
		public static RoutedCommand InsertSymbolCommand           { get { return s_insertSymbolCommand; }           }
		public static RoutedCommand CutCommand                    { get { return s_cutCommand; }                    }
		public static RoutedCommand CopyCommand                   { get { return s_copyCommand; }                   }
		public static RoutedCommand PasteCommand                  { get { return s_pasteCommand; }                  }
		public static RoutedCommand PasteUnformattedCommand       { get { return s_pasteUnformattedCommand; }       }
		public static RoutedCommand InsertStackedFractionCommand  { get { return s_insertStackedFractionCommand; }  }
		public static RoutedCommand InsertEdfCommand              { get { return s_insertEdfCommand; }              }
		public static RoutedCommand ChangeCaseCommand             { get { return s_changeCaseCommand; }             }
		public static RoutedCommand InsertFieldCommand            { get { return s_insertFieldCommand; }            }
#pragma warning restore 1591

		#region Command Delegate-to-String Serialization Function Helpers

		/// <summary>
		/// Writes the key code in hex with at least two digits, so key 5 becomes 0x05 and key 300
		/// becomes 0x12C. DOWN or UP follows for Control, Shift and Alt, in the order the playback
		/// parser requires. The key's own up or down state is not written.
		/// </summary>
		public static string ViewportHostKeyEventArgsToString (ViewportHostKeyEventArgs args)
			{
			return String.Format ("KEY_CODE 0x{0:X2} CONTROL_KEY_STATE {1} SHIFT_KEY_STATE {2} ALT_KEY_STATE {3}",
								  (int) args.GetKey(),
								  args.IsControlDown() ? "DOWN" : "UP",
								  args.IsShiftDown() ? "DOWN" : "UP",
								  args.IsAltDown() ? "DOWN" : "UP");
			}

		/// <summary>
		/// Writes typed text as one quoted value, with \" for a quote inside it, so the playback
		/// reads it back whole, blanks at its ends included.
		/// </summary>
		public static string TextToString (string text)
			{
			// Example: the text say "hi" is written as "say \"hi\"", including the outer quotes.
			return "\"" + text.Replace ("\"", "\\\"") + "\"";
			}

		/// <summary>
		/// Divides the first-line indent, the hanging indent and each tab stop by textHeight, so
		/// the values stay relative to text height. Example: textHeight 2.5, indents 5 and 0, and
		/// tab stops 5 and 10 give FIRST_LINE_INDENT 2 HANGING_INDENT 0 TAB_STOP_COUNT 2 TAB_STOPS
		/// 2 4. A textHeight of 0 does not throw; double division writes Infinity or NaN into the
		/// text. indentationData must point at valid data.
		/// </summary>
		public static unsafe string IndentationDataToString (IndentationData* indentationData, double textHeight)
			{
			var result = new StringBuilder();
			result.Append ("FIRST_LINE_INDENT ");
			result.Append (indentationData->firstLineIndent / textHeight);
			result.Append (" HANGING_INDENT ");
			result.Append (indentationData->hangingIndent / textHeight);
			result.Append (" TAB_STOP_COUNT ");
			result.Append (indentationData->tabStops.tabStopCount);
			// With no tab stops the TAB_STOPS keyword is left out, so the text ends after
			// TAB_STOP_COUNT 0.
			if (indentationData->tabStops.tabStopCount > 0)
				{
				result.Append (" TAB_STOPS");
				for (ulong tabIndex = 0; tabIndex < indentationData->tabStops.tabStopCount; ++tabIndex)
					{
					result.Append (" ");
					result.Append (indentationData->tabStops.GetTabStop (tabIndex) / textHeight);
					}
				}

			return result.ToString();
			}

		/// <summary>
		/// Records the font kind, font name and symbol text, and fontP must point at a valid font.
		/// TTF fonts are written as TT rather than TTF, and any other font type returns an empty
		/// string.
		/// </summary>
		public static unsafe string SymbolToString (DgnFont* fontP, string text)
			{
			string fontType;
			switch (fontP->GetFontType())
				{
				case DgnFontType.RSC:
				fontType = "RSC";
				break;
				case DgnFontType.TTF:
				fontType = "TT";
				break;
				case DgnFontType.SHX:
				fontType = "SHX";
				break;
				default:
				Debug.Assert (false, "Unknown DgnFontType.");
				return string.Empty;
				}

			// The font name and the symbol are both quoted with inner quotes escaped, so a name
			// containing blanks stays inside one quoted value.
			return String.Format ("FONT_TYPE {0} FONT_NAME \"{1}\" SYMBOL \"{2}\"",
								  fontType, new string (fontP->GetNameCP().m_pData).Replace ("\"", "\\\""), text.Replace ("\"", "\\\""));
			}

		/// <summary>
		/// Emits the four pairs in the order StringToFraction reads them. Example: numerator 1,
		/// denominator 2, HorizontalBar and Middle give NUMERATOR "1" DENOMINATOR "2" TYPE
		/// HORIZONTAL_BAR ALIGNMENT MIDDLE, with the numerator and denominator quoted.
		/// </summary>
		public static string FractionToString (string numerator, string denominator, StackedFractionType stackedFractionType, StackedFractionAlignment stackedFractionAlignment)
			{
			string typeString;
			switch (stackedFractionType)
				{
				case StackedFractionType.NoBar:
				typeString = "NO_BAR";
				break;
				case StackedFractionType.HorizontalBar:
				typeString = "HORIZONTAL_BAR";
				break;
				case StackedFractionType.DiagonalBar:
				typeString = "DIAGONAL_BAR";
				break;
				// An unmapped type or alignment returns an empty string at once, before any text
				// is built.
				default:
				Debug.Assert (false, "Unknown or unexpected StackedFractionType.");
				return string.Empty;
				}

			string alignmentString;
			switch (stackedFractionAlignment)
				{
				case StackedFractionAlignment.Bottom:
				alignmentString = "BOTTOM";
				break;
				case StackedFractionAlignment.Middle:
				alignmentString = "MIDDLE";
				break;
				case StackedFractionAlignment.Top:
				alignmentString = "TOP";
				break;
				default:
				Debug.Assert (false, "Unknown or unexpected StackedFractionAlignment.");
				return string.Empty;
				}

			return String.Format ("NUMERATOR \"{0}\" DENOMINATOR \"{1}\" TYPE {2} ALIGNMENT {3}",
								  numerator.Replace ("\"", "\\\""), denominator.Replace ("\"", "\\\""), typeString, alignmentString);
			}

		/// <summary>
		/// Compares the justification as a byte against each case cast to byte, so LEFT, RIGHT and
		/// CENTER are the only outputs. The length byte is written in decimal, from 0 to 255, and
		/// the value is quoted with inner quotes escaped.
		/// </summary>
		public static string EdfToString (string edfValue, byte edfLength, EdfJustification edfJustification)
			{
			string justificationString;
			switch ((byte) edfJustification)
				{
				case (byte) EdfJustification.Left:
				justificationString = "LEFT";
				break;
				case (byte) EdfJustification.Right:
				justificationString = "RIGHT";
				break;
				case (byte) EdfJustification.Center:
				justificationString = "CENTER";
				break;
				default:
				Debug.Assert (false, "Unknown EdfJustification.");
				return string.Empty;
				}

			return String.Format ("VALUE \"{0}\" LENGTH {1} JUSTIFICATION {2}",
								  edfValue.Replace ("\"", "\\\""), edfLength, justificationString);
			}

		/// <summary>
		/// Produces the same four keywords StringToChangeCaseOperation accepts, so a recorded
		/// operation reads back unchanged. An unhandled value falls out of the switch to the empty
		/// string, which that parser rejects.
		/// </summary>
		public static string ChangeCaseOperationToString (ChangeCaseOperation op)
			{
			switch (op)
				{
				case ChangeCaseOperation.AllUpper:
				return "ALL_UPPER";
				case ChangeCaseOperation.AllLower:
				return "ALL_LOWER";
				case ChangeCaseOperation.Title:
				return "TITLE";
				case ChangeCaseOperation.FirstCapital:
				return "FIRST_CAPITAL";
				}
			Debug.Assert (false, "Unknown ChangeCaseOperation.");
			return string.Empty;
			}
		#endregion

		/// <summary>
		/// Owned by EditorRecordCommands and separate from the playback commands of the same names,
		/// so recording and playback handlers are bound independently.
		/// </summary>
		private static readonly RoutedCommand s_keyDownCommand               = new RoutedCommand ("KeyDownCommand", typeof (EditorRecordCommands));
		private static readonly RoutedCommand s_textInputCommand             = new RoutedCommand ("TextInputCommand", typeof (EditorRecordCommands));
		private static readonly RoutedCommand s_setInsertCaretCommand        = new RoutedCommand ("SetInsertCaretCommand", typeof (EditorRecordCommands));
		private static readonly RoutedCommand s_setAnchorCaretCommand        = new RoutedCommand ("SetAnchorCaretCommand", typeof (EditorRecordCommands));
		private static readonly RoutedCommand s_changeStyleCommand           = new RoutedCommand ("ChangeStyleCommand", typeof (EditorRecordCommands));
		private static readonly RoutedCommand s_setIndentationCommand        = new RoutedCommand ("SetIndentationCommand", typeof (EditorRecordCommands));
		private static readonly RoutedCommand s_setWordWrapCommand           = new RoutedCommand ("SetWordWrapCommand", typeof (EditorRecordCommands));
		private static readonly RoutedCommand s_insertSymbolCommand          = new RoutedCommand ("InsertSymbolCommand", typeof (EditorRecordCommands));
		private static readonly RoutedCommand s_cutCommand                   = new RoutedCommand ("CutCommand", typeof (EditorRecordCommands));
		private static readonly RoutedCommand s_copyCommand                  = new RoutedCommand ("CopyCommand", typeof (EditorRecordCommands));
		private static readonly RoutedCommand s_pasteCommand                 = new RoutedCommand ("PasteCommand", typeof (EditorRecordCommands));
		private static readonly RoutedCommand s_pasteUnformattedCommand      = new RoutedCommand ("PasteUnformattedCommand", typeof (EditorRecordCommands));
		private static readonly RoutedCommand s_insertStackedFractionCommand = new RoutedCommand ("InsertStackedFractionCommand", typeof (EditorRecordCommands));
		private static readonly RoutedCommand s_insertEdfCommand             = new RoutedCommand ("InsertEdfCommand", typeof (EditorRecordCommands));
		private static readonly RoutedCommand s_changeCaseCommand            = new RoutedCommand ("ChangeCaseCommand", typeof (EditorRecordCommands));
		private static readonly RoutedCommand s_insertFieldCommand           = new RoutedCommand ("InsertFieldCommand", typeof (EditorRecordCommands));
		}
	}
