/*
 * Loads and saves a plain-text user dictionary, delivering its words either to a native spell
 * checker or to an observable word list that WPF can bind. Read streams the file and hands each
 * accepted word to a callback together with an opaque state object. TransferToSpellEngine passes a
 * boxed pointer as that state, while DgnSpellCheckUserDictionary passes null and a callback that
 * appends to its Words collection. Write first moves aside any file whose first line starts with
 * "#LID" under a numbered name, then overwrites the path as UTF-16 text.
 * DgnSpellCheckUserDictionary reads its file in the constructor and saves Words back to the same
 * FilePath in its Write.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;

using Bentley.UI.Attributes;

namespace Bentley.DgnPlatform.TextEditor
    {
    public static class DgnSpellCheckDictUtility
        {
        /// <summary>
        /// Returns true when there is no file, when its first line is missing or lacks the "#LID"
        /// prefix, or after the file was renamed. Returns false if the first line could not be read
        /// or the move failed, and Write then refuses to overwrite the file.
        /// </summary>
        private static bool ArchiveOldFormatDictionary (string filePath)
            {
            if (!File.Exists (filePath))
            return true; // nothing to archive...

            // state records the outcome of the first-line check, and only CONTINUE_TO_PARSE falls
            // through to the archiving step below.
            const byte CONTINUE_TO_PARSE = (0);
            const byte RETURN_TRUE = (1);
            const byte RETURN_FALSE = (2);
    
            int state = CONTINUE_TO_PARSE;
            try
                {
                using (StreamReader rawStream = new StreamReader (filePath))
                    {
                    if (null != rawStream)
                        {
                        string line = rawStream.ReadLine ();                    
                        // An empty file, where ReadLine returns null, counts as the current format
                        // and is left in place.
                        if (null == line || !line.StartsWith ("#LID"))
                            state = RETURN_TRUE; // nothing to archive...
                        }
                    }
                }
            catch (Exception)
                {
                Debug.Assert (false, "Could not determine if old dictionary needed to be moved aside.");                
                state = RETURN_FALSE;
                }

            if (CONTINUE_TO_PARSE != state)
                return (RETURN_TRUE == state);
   
            // make a backup of the existing file in the same directory...
            string directoryPath    = Path.GetDirectoryName (filePath);
            string rawFileName      = Path.GetFileNameWithoutExtension (filePath);
            string extension        = Path.GetExtension (filePath);
            // oldArchivePath is the full path without its extension, so the counter goes in front
            // of the extension.
            string oldArchivePath   = Path.Combine (directoryPath, rawFileName);
            string archivePath      = null;
            // Tries the suffixes -1, -2 and so on until it finds an unused name; for example
            // user.dic becomes user-1.dic in the same folder, or user-2.dic if user-1.dic exists.
            // The loop leaves only through a return, or when the counter wraps past int.MaxValue,
            // in which case the last line returns false because state is still CONTINUE_TO_PARSE.
            for (int counter = 1; counter > 0; ++counter)
                {
                int counterVal = counter;
                archivePath = string.Format ("{0}-{1}{2}", oldArchivePath, counterVal, extension);
                if (File.Exists (archivePath))
                    continue;
                    
                try
                    {
                    // The first failed move ends the search with false; no further number is
                    // tried.
                    File.Move (filePath, archivePath);
                    DgnDisplayUIUtilities.OutputMessage (DgnDisplayUIStrings.SpellEngineMessage_OldDictionaryArchivedBrief, string.Format (DgnDisplayUIStrings.SpellEngineMessage_OldDictionaryArchived, filePath, archivePath));
                    return true;
                    }
                catch (Exception)
                    {
                    Debug.Assert (false, "Could not move old dictionary aside.");
                    return false;
                    }  
                }
            return (RETURN_TRUE == state);
            }
            
        /// <summary>
        /// stateData must be the boxed IntPtr made in TransferToSpellEngine, because any other
        /// object makes the unboxing cast throw.
        /// </summary>
        private unsafe static void AddWordToSpellEngineCallback (string word, object stateData)
            {
            IntPtr dgnSpellCheckerIntPtr = (IntPtr) stateData;
            DgnSpellChecker* dgnSpellCheckerPtr = (DgnSpellChecker*) dgnSpellCheckerIntPtr.ToPointer();
            DgnSpellChecker.AddWordToUserDictionary (dgnSpellCheckerPtr, word);
            }

        public unsafe static void TransferToSpellEngine (string filePath, DgnSpellChecker* spellEngine)
            {
            // The pointer is wrapped in an IntPtr so it can travel through Read's object-typed
            // state argument. Every word is added during the Read call, so the engine must stay
            // valid until Read returns.
            IntPtr spellEngineIntPtr = new IntPtr (spellEngine);
            Action2<string, object> callback = AddWordToSpellEngineCallback;
            Read (filePath, spellEngineIntPtr, callback);
            }
                
        /// <summary>
        /// Does nothing if the file is missing. An I/O error ends the read with only a debug
        /// assertion, and words already delivered stay delivered.
        /// </summary>
        public static void Read (string filePath, object stateData, Action2<string, object> onWordCallback)
            {
            if (!File.Exists (filePath))
                return;

            string line;
            try
                {
                using (StreamReader wordStream = new StreamReader (filePath))
                    {
                    for (line = null; null != (line = wordStream.ReadLine ()); /* NOOP */)
                        {
                        // skip blank lines...
                        if (string.IsNullOrEmpty (line))
                            continue;

                        // skip comments...
                        if (line.StartsWith ("#"))
                            continue;

                        // Syntax: <word>\t{i,s}
                        // Entries marked with anything other than "i" (e.g. "s") are skipped
                        string[] chunks = line.Split ('\t');
                        // Worked cases: "alpha\ti" and "alpha" both deliver "alpha", and "beta\ts"
                        // is skipped. A line with two or more tabs is delivered with its text
                        // before the first tab. Write produces the tabless form.
                        if ((2 == chunks.Length) && ("i" != chunks[1].Trim()))
                            continue;

                        // apply our callback...
                        onWordCallback (chunks[0], stateData);
                        }
                    }
                }
            catch (Exception)
                {
                Debug.Assert (false, "Error reading user dictionary.");
                }
            }
                
        /// <summary>
        /// Overwrites filePath with one word per line in UTF-16 (Encoding.Unicode) after archiving
        /// an old-format file. Returns false with a warning if archiving fails, or false after a
        /// debug assertion if writing throws. Each item is cast to string, so a non-string item
        /// throws inside the try and gives false.
        /// </summary>
        public static bool Write (string filePath, IEnumerable words)
            {
            if (!ArchiveOldFormatDictionary (filePath))
                {
                DgnDisplayUIUtilities.OutputWarning (DgnDisplayUIStrings.SpellEngineError_OldDictionaryBlockingBrief, string.Format (DgnDisplayUIStrings.SpellEngineError_OldDictionaryBlocking, filePath));
                return false;
                }

            try
                {
                using (StreamWriter wordStream = new StreamWriter (filePath, false /* overwrite */, Encoding.Unicode))
                    {
                    foreach (string word in words)
                        wordStream.WriteLine (word);
                    }
                }
            catch (Exception)
                {
                Debug.Assert (false, "Error writing user dictionary file.");
                return false;
                }
        
            return true;
            }
        } // end DgnSpellCheckDictUtility

    /// <summary>
    /// Exposes a dictionary file and its words as read-only dependency properties for binding.
    /// Outside code cannot reassign FilePath or Words, but it can change the contents of Words.
    /// </summary>
    internal sealed class DgnSpellCheckUserDictionary : System.Windows.DependencyObject
        {
        public static readonly System.Windows.DependencyPropertyKey FilePathPropertyKey = System.Windows.DependencyProperty.RegisterReadOnly ("FilePath", typeof(string), typeof(DgnSpellCheckUserDictionary), new System.Windows.FrameworkPropertyMetadata ());
        public static readonly System.Windows.DependencyProperty    FilePathProperty    = FilePathPropertyKey.DependencyProperty;

        public static readonly System.Windows.DependencyPropertyKey WordsPropertyKey    = System.Windows.DependencyProperty.RegisterReadOnly ("Words", typeof(System.Collections.ObjectModel.ObservableCollection<string>), typeof(DgnSpellCheckUserDictionary), new System.Windows.FrameworkPropertyMetadata ());
        public static readonly System.Windows.DependencyProperty    WordsProperty       = WordsPropertyKey.DependencyProperty;
        
        public string FilePath
            {
            get { return (string) GetValue (FilePathProperty); }
            private set { SetValue (FilePathPropertyKey, value); }
            }

        public System.Collections.ObjectModel.ObservableCollection<string> Words
            {
            get { return (System.Collections.ObjectModel.ObservableCollection<string>) GetValue (WordsProperty); }
            private set { SetValue (WordsPropertyKey, value); }
            }

        public static unsafe void TransferToSpellEngine (string filePath, DgnSpellChecker* spellEngine)
            {
            DgnSpellCheckDictUtility.TransferToSpellEngine (filePath, spellEngine);
            }

        private void AddWordToSelfCallback (string word, object unused)
            {
            Words.Add (word);
            }

        public DgnSpellCheckUserDictionary (string filePath)
            {
            FilePath = filePath;
            // Words must exist before Read runs, because the callback appends to it.
            Words = new System.Collections.ObjectModel.ObservableCollection<string> ();
            DgnSpellCheckDictUtility.Read (filePath, null, AddWordToSelfCallback);
            }
        
        /// <summary>
        /// Saves the current Words to the FilePath given at construction, following the archiving
        /// and result rules of DgnSpellCheckDictUtility.Write.
        /// </summary>
        public bool Write ()
            {
            return DgnSpellCheckDictUtility.Write (FilePath, Words);
            }
        } // end DgnSpellCheckUserDictionary
    } // end Bentley.DgnPlatform.TextEditor namespace
