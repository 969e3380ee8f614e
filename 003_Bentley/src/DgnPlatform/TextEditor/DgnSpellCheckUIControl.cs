/*
 * Runs an interactive spelling check inside a WPF panel and drives it with words the host hands
 * over one at a time. AdvanceToNextBadWord asks the host for the word after the current one and
 * passes over any the options exclude. Words already marked "change all" are replaced by raising
 * WordChanged. Words the native engine accepts are also passed over, and the loop stops at the
 * first rejected word, which it shows with the engine's suggestions. Buttons on the
 * SpellCheckUserControl and the public ...Check overrides lead to the same handful of methods, and
 * each of those ends by advancing again. The engine, the user dictionary path and the options are
 * each fetched once and cached, and the engine is freed in Dispose.
 */
#pragma warning disable 1591 // disables "Warning  Missing XML comment for publicly visible type or member"

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Bentley.DgnPlatform.SpellCheckUI;
using Bentley.DgnPlatform.TextEditor;
using Bentley.UI.Controls.Wpf;

namespace Bentley.DgnPlatform.TextEditor
{
    /// <summary>
    /// Implementation of WPF Spell Check Window
    /// </summary>
    internal sealed partial class DgnSpellCheckUIControl : DgnSpellCheckUIBase     
    {
        /// <summary>
        /// Native engine, created in GetSpellEngine and freed only in unmanaged_Dispose; null means
        /// it is not created yet, has been freed, or Create returned null.
        /// </summary>
        unsafe private DgnSpellChecker* m_spellEngine;
        // Indicates that we have tried initializing the Spell Check dictionaries.
        // We'll only do this one.
        // The reason to make the dictionaries initizlize lazily is because it is expensive and can hang the UI thread 
        // if done from the UI thread.
        bool m_hasCheckedUserDictionaryPath;
        /// <summary>
        /// Cached result of GetUserDictionaryPath: null once the checks reject the host's path,
        /// otherwise whatever the host returned, an empty string included.
        /// </summary>
        string m_userDictionaryPath;
        /// <summary>
        /// Options from the host, requested once on first use and kept for the life of this object.
        /// </summary>
        DgnSpellCheckOptions m_spellCheckOptions;
        /// <summary>
        /// The host's handle for the word being examined; it goes back to the host to get the next
        /// word and is cast to DgnSpellCheckWord to read the text.
        /// </summary>
        ValueType m_currentWord;
        const double WORD_FIELD_MIN_HEIGHT = 100.0;
        const double WORD_FIELD_MIN_WIDTH = 200.0;

        /// <summary>
        /// Maps a misspelled word to the replacement chosen with Change All. Lookups use the
        /// default case-sensitive string comparer, so "Teh" and "teh" are separate entries.
        /// BeginSpellCheck only creates the map when it is null, so entries stay in effect for
        /// later checks on the same object.
        /// </summary>
        Dictionary<string, string> m_wordsToAlwaysChange;

        /// <summary>
        /// Every display property of this class reads and writes through this control.
        /// </summary>
        SpellCheckUserControl m_spellCheckControl;

        /// <summary>
        /// Built on the first call made with ShouldIgnoreURIs set, then shared by all instances
        /// because they are static.
        /// </summary>
        private static Regex s_eMailRegex = null;
        private static Regex s_urlRegex = null;
        private static Regex s_ipRegex = null;
        private static Regex s_uncRegex = null;
        private static Regex s_localPathRegex = null;

        /// <summary>
        /// Demand throws SecurityException when the access is not granted; that case becomes false,
        /// and any other exception propagates to the caller.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        static private bool HasFilePermission(string path, FileIOPermissionAccess permissionRequest)
        {
            FileIOPermission fileIOPermissionRequest = new FileIOPermission(permissionRequest, path);
            try
            {
                fileIOPermissionRequest.Demand();
            }
            catch (SecurityException)
            {
                // Permission demand has failed, return false.
                return false;
            }

            // Demand succeeded, return true.
            return true;
        }

        /// <summary>
        /// Runs its checks once. A directory is rejected, and an existing file must be readable and
        /// writable. The file's folder must also allow read and write, so a path to a file that
        /// does not exist yet is kept when its folder passes.
        /// </summary>
        private string GetUserDictionaryPath()
        {
            if (!m_hasCheckedUserDictionaryPath)
            {
                // Set before the checks so the host is asked at most once, whatever the outcome.
                m_hasCheckedUserDictionaryPath = true;

                string customPath = m_host.GetUserDictionaryPath();
                m_userDictionaryPath = customPath;

                if (!String.IsNullOrEmpty(customPath))
                {
                    if (Directory.Exists(m_userDictionaryPath))
                    {
                        // It is a directory path.  Should be a file path.
                        m_userDictionaryPath = null;
                    }
                    else
                    {
                        if (File.Exists(m_userDictionaryPath))
                        {
                            // The file is not readable and writeable - can't support user dicitonary
                            if (!HasFilePermission(m_userDictionaryPath, FileIOPermissionAccess.Read | FileIOPermissionAccess.Write))
                            {
                                m_userDictionaryPath = null;
                            }
                        }
                    }

                    if (m_userDictionaryPath != null)
                    {
                        // Checked even when the file itself passed, so both the file and its
                        // folder must allow read and write.
                        if (!HasFilePermission(Path.GetDirectoryName(m_userDictionaryPath), FileIOPermissionAccess.Read | FileIOPermissionAccess.Write))
                        {
                            m_userDictionaryPath = null;
                        }
                    }
                }
            }

            return m_userDictionaryPath;
        }

        /// <summary>
        /// A null from the host triggers the assertion in debug builds, and default options are
        /// used in every build.
        /// </summary>
        private DgnSpellCheckOptions GetSpellCheckOptions()
        {
            if (null == m_spellCheckOptions)
            {
                m_spellCheckOptions = m_host.ProvideSpellCheckOptions();
                if (null == m_spellCheckOptions)
                {
                    // Use defaults
                    Debug.Assert(false, "Host should always provide options, even if they want defaults.");
                    m_spellCheckOptions = new DgnSpellCheckOptions();
                }
            }

            return m_spellCheckOptions;
        }

        public sealed override ValueType GetCurrentWord()
        {
            return m_currentWord;
        }

        /// <summary>
        /// The host's GetUserDictionaryPath is called during construction through the check at the
        /// end, so the path checks run before the panel is shown.
        /// </summary>
        unsafe public DgnSpellCheckUIControl(IDgnSpellCheckUIHost host) : base(host)
        {
            m_spellEngine = null;

            // Default to false so we don't immediately try to load the user dictionaries, which can cause the UI thread
            // to hang for a bit on popup to view the options.
            m_hasCheckedUserDictionaryPath = false;

            m_userDictionaryPath = null;
            m_spellCheckOptions = null;
            m_currentWord = null;
            m_wordsToAlwaysChange = null;

            // Stays false only if a step throws; the finally block then disposes the base. The
            // early return sets it first so a normal exit is not treated as a failure.
            bool success = false;

            try
            {
                // Resources have to be merged in as soon as possible, or else the first time accessing these resources will break(resources nested in a hierarchy)
                this.Resources.MergedDictionaries.Add(DgnTextEditorResourceDictionary.GetSharedInstance());

                m_spellCheckControl = new SpellCheckUserControl();

                // Each event goes to a handler that calls the same method the matching public
                // override uses, so a click and a host call behave alike.
                m_spellCheckControl.AddWord += OnAddWordClick;
                m_spellCheckControl.IgnoreWord += OnIgnoreWordClick;
                m_spellCheckControl.IgnoreAll += OnIgnoreAllWordsClick;
                m_spellCheckControl.ManageDictionaries += OnManageDictionaryClick;
                m_spellCheckControl.ChangeWord += OnChangeWordClick;
                m_spellCheckControl.ChangeAll += OnChangeAllWordsClick;
                m_spellCheckControl.WindowWillClose += OnCloseClicked;
                m_spellCheckControl.SuggestedWordsDoubleClick += OnSuggestWordListDoubleClick;

                // The control's BadWord, NewWord and SuggestedWords properties are bound by name
                // to the same-named properties of this object.
                BindingOperations.SetBinding(m_spellCheckControl, SpellCheckUserControl.NewWordProperty, WpfBindingFactory.CreateToPropertyOfObject("NewWord", this));
                BindingOperations.SetBinding(m_spellCheckControl, SpellCheckUserControl.BadWordProperty, WpfBindingFactory.CreateToPropertyOfObject("BadWord", this));
                BindingOperations.SetBinding(m_spellCheckControl, SpellCheckUserControl.SuggestedWordsProperty, WpfBindingFactory.CreateToPropertyOfObject("SuggestedWords", this));

                this.Child = m_spellCheckControl;

                if (string.IsNullOrEmpty(this.GetUserDictionaryPath()))
                {
                    success = true;
                    return;
                }

                // Set only when a usable user dictionary path exists; otherwise the control keeps
                // its default.
                m_spellCheckControl.UserDictionariesEnabled = true;
                success = true;
            }
            finally
            {
                if (!success)
                    base.Dispose(true);
            }
        }

        private void managed_Dispose()
        {
            unmanaged_Dispose();
        }
  
        [HandleProcessCorruptedStateExceptions]
        protected sealed override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {             
                    managed_Dispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    unmanaged_Dispose();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }

        /// <summary>
        /// This property and the display properties after it hold no state here and forward
        /// straight to the child control.
        /// </summary>
        public override bool ShowOptions
        {
            set
            {
                m_spellCheckControl.ShowOptions = value;
            }

            get
            {
                return m_spellCheckControl.ShowOptions;
            }
        }

        public override bool RotationEnabled
        {
            set
            {
                m_spellCheckControl.RotationEnabled = value;
            }

            get
            {
                return m_spellCheckControl.RotationEnabled;
            }
        }

        public override bool AnimationEnabled
        {
            set
            {
                m_spellCheckControl.AnimationEnabled = value;
            }

            get
            {
                return m_spellCheckControl.AnimationEnabled;
            }
        }

        public override int ZoomFactor
        {
            set
            {
                m_spellCheckControl.ZoomFactor = value;
            }

            get
            {
                return m_spellCheckControl.ZoomFactor;
            }
        }

        public override int MaxZoom
        {
            set
            {
                m_spellCheckControl.MaxZoom = value;
            }

            get
            {
                return m_spellCheckControl.MaxZoom;
            }
        }

        public override int MinZoom
        {
            set
            {
                m_spellCheckControl.MinZoom = value;
            }

            get
            {
                return m_spellCheckControl.MinZoom;
            }
        }

        /// <summary>
        /// The setters are private and only AdvanceToNextBadWord assigns them. The getters read the
        /// control, so callers get whatever the control holds when they ask.
        /// </summary>
        public string BadWord
        {
            private set
            {
                m_spellCheckControl.BadWord = value;
            }

            get
            {
                return m_spellCheckControl.BadWord;
            }
        }

        public string NewWord
        {
            private set
            {
                m_spellCheckControl.NewWord = value;
            }

            get
            {
                return m_spellCheckControl.NewWord;
            }
        }

        public IEnumerable<string> SuggestedWords
        {
            private set
            {
                m_spellCheckControl.SuggestedWords = value;
            }

            get
            {
                return m_spellCheckControl.SuggestedWords;
            }
        }

        /// <summary>
        /// The host is expected to apply NewWord to the word behind m_currentWord when it handles
        /// WordChanged; advancing afterwards asks it for the word after that one.
        /// </summary>
        public void ChangeWordFromFile()
        {
            // Notify that change was done, this will allow the host to update their state
            this.RaiseEvent(new WordChangedEventArgs(m_currentWord, NewWord, DgnSpellCheckUIBase.WordChangedEvent, this));
            
            AdvanceToNextBadWord();
        }

        void OnAddWordClick(object sender, RoutedEventArgs e)
        {
            AddNewWordInDictionary();
        }

        void OnIgnoreWordClick(object sender, RoutedEventArgs e)
        {
            AdvanceToNextBadWord();
        }

        void OnIgnoreAllWordsClick(object sender, RoutedEventArgs e)
        {
            AddWordsToIgnore();
        }

        void OnChangeWordClick(object sender, RoutedEventArgs e)
        {
            ChangeWordFromFile();            
        }

        void OnChangeAllWordsClick(object sender, RoutedEventArgs e)
        {
            ChangeAllWordsFromFile();
        }

        // Handler invoked when user clicks 'Cancel'

        void OnCloseClicked(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(DgnSpellCheckUIBase.CloseRequestedEvent));
        }

        /// <summary>
        /// Handled only for the left button and only when the click lands inside a ListBoxItem;
        /// clicks on empty list space stay unhandled and change nothing.
        /// </summary>
        void OnSuggestWordListDoubleClick(object sender, MouseButtonEventArgs args)
        {
            // We assume only left button presses will bring this up
            if (MouseButton.Left == args.ChangedButton)
            {
                // Walks up the visual tree from the clicked element to find the enclosing list
                // item.
                ListBoxItem listBoxItem = WpfUtilities.FindFirstParentOfType<ListBoxItem>((DependencyObject)args.OriginalSource);

                if (null != listBoxItem)   // Check to make sure the mouse is over the list, not blank space
                {
                    args.Handled = true;

                    // Same effect as Change: WordChanged carries the current NewWord, then the
                    // check advances.
                    RaiseEvent(new WordChangedEventArgs(m_currentWord, NewWord, DgnSpellCheckUIBase.WordChangedEvent, this));
                    AdvanceToNextBadWord();
                }
            }            
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public sealed override bool BeginSpellCheck()
        {
            // Clearing the handle means the first request to the host passes null.
            m_currentWord = null;

            // Keep these memory resident until this Object is deleted
            if (this.m_wordsToAlwaysChange == null)
            {
                this.m_wordsToAlwaysChange = new Dictionary<string, string>();
            }

            // True when a misspelled word is now shown, false when the host ran out of words
            // first.
            return AdvanceToNextBadWord();
        }

        public sealed override void Ignorewordcheck()
        {
            AdvanceToNextBadWord();
        }

        public sealed override void IgnoreAllCheck()
        {
            AddWordsToIgnore();
        }

        public sealed override void ChangeWordCheck()
        {
            ChangeWordFromFile();
        }

        public sealed override void ChangeAllCheck()
        {
            ChangeAllWordsFromFile();
        }

        public sealed override void AddWordCheck()
        {
            AddNewWordInDictionary();
        }

        /// <summary>
        /// Tests run in order and the first match returns true: URI-like forms, then mixed case,
        /// then digits, then all upper case. Each group runs only when its option is set.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        static private bool ShouldSkipWordBasedOnOptions(string word, DgnSpellCheckOptions options)
        {

            if (options.ShouldIgnoreURIs())
            {
                // Each regex is created the first time it is needed and then reused.
                if (null == s_eMailRegex)
                {
                    s_eMailRegex = new Regex(@"^(?("")("".+?""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$");
                }
                if (null == s_urlRegex)
                {
                    s_urlRegex = new Regex(@"^(ht|f)tp(s?)\:\/\/[0-9a-zA-Z]([-.\w]*[0-9a-zA-Z])*(:(0-9)*)*(\/?)([a-zA-Z0-9\-\.\?\,\'\/\\\+&amp;%\$#_]*)?$");
                }
                if (null == s_ipRegex)
                {
                    s_ipRegex = new Regex(@"^\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}$");
                }
                if (null == s_uncRegex)
                {
                    // The UNC and local path patterns have no ^ or $ anchors, so they match
                    // anywhere inside the word.
                    s_uncRegex = new Regex(@"\\\\[A-Za-z0-9-.]+(\\[A-Za-z0-9-.]+)+");
                }
                if (null == s_localPathRegex)
                {
                    s_localPathRegex = new Regex(@"[A-za-z]:\\[A-Za-z0-9-.]+(\\[A-Za-z0-9-.]+)+");
                }
                if (s_eMailRegex.IsMatch(word))
                {
                    Debug.WriteLine(string.Format("DgnSpellCheckUIControl: Ignoring word '{0}' because it's an e-mail address", word));
                    return true;
                }
                if (s_urlRegex.IsMatch(word))
                {
                    Debug.WriteLine(string.Format("DgnSpellCheckUIControl: Ignoring word '{0}' because it's a URL", word));
                    return true;
                }
                if (s_ipRegex.IsMatch(word))
                {
                    Debug.WriteLine(string.Format("DgnSpellCheckUIControl: Ignoring word '{0}' because it's an IP", word));
                    return true;
                }
                if (s_uncRegex.IsMatch(word))
                {
                    Debug.WriteLine(string.Format("DgnSpellCheckUIControl: Ignoring word '{0}' because it's a UNC path", word));
                    return true;
                }
                if (s_localPathRegex.IsMatch(word))
                {
                    Debug.WriteLine(string.Format("DgnSpellCheckUIControl: Ignoring word '{0}' because it's a local path", word));
                    return true;
                }
                 // A word of exactly four characters such as ".com" fails this length test and is
                 // not skipped here; "site.org" has length 8, its last four characters are ".org",
                 // so it is skipped.
                 if (word.Length > 4)
                {
                    string extension = word.Substring(word.Length - 4);

                    if (extension.Equals(".com", StringComparison.CurrentCultureIgnoreCase))
                    {
                        Debug.WriteLine(string.Format("DgnSpellCheckUIControl: Ignoring word '{0}' because it's a URL", word));
                        return true;
                    }
                    if (extension.Equals(".org", StringComparison.CurrentCultureIgnoreCase))
                    {
                        Debug.WriteLine(string.Format("DgnSpellCheckUIControl: Ignoring word '{0}' because it's a URL", word));
                        return true;
                    }
                    if (extension.Equals(".net", StringComparison.CurrentCultureIgnoreCase))
                    {
                        Debug.WriteLine(string.Format("DgnSpellCheckUIControl: Ignoring word '{0}' because it's a URL", word));
                        return true;
                    }
                    if (extension.Equals(".edu", StringComparison.CurrentCultureIgnoreCase))
                    {
                        Debug.WriteLine(string.Format("DgnSpellCheckUIControl: Ignoring word '{0}' because it's a URL", word));
                        return true;
                    }
                    if (extension.Equals(".gov", StringComparison.CurrentCultureIgnoreCase))
                    {
                        Debug.WriteLine(string.Format("DgnSpellCheckUIControl: Ignoring word '{0}' because it's a URL", word));
                        return true;
                    }
               }
            }

            if (options.ShouldIgnoreWordsWithMixedCase())
            {
                // A leading capital is passed over so capitalized words are not treated as mixed
                // case.
                int i = 0;

                if (Char.IsUpper(word[0]))
                    i = 1;

                if (word.Length > i)
                {
                    string lwrcase = word.ToLower();

                    // The case of the character after any leading capital is compared with each
                    // later character. A character counts as "lower" when it equals its lowercase
                    // form, so digits count as lower. "McDonald" starts at 'c' (lower) and hits
                    // 'D', so it is skipped. "Hello" and "HELLO" are not skipped here.
                    bool isfirstlower = (word[i] == lwrcase[i]);

                    for (int j = i + 1; j < word.Length; j++)
                    {
                        if (isfirstlower != (word[j] == lwrcase[j]))
                        {
                            Debug.WriteLine(string.Format("DgnSpellCheckUIControl: Ignoring word '{0}' because it's mixed case", word));
                            return true;
                        }
                    }
                }
            }

            if (options.ShouldIgnoreWordsWithNumbers())
            {
                // A single Char.IsDigit character anywhere is enough; "abc1" is skipped.
                for (int i = 0; i < word.Length; i++)
                {
                    if (Char.IsDigit(word[i]))
                    {
                        Debug.WriteLine(string.Format("DgnSpellCheckUIControl: Ignoring word '{0}' because it has numbers", word));
                        return true;
                    }
                }
            }
            
            if (options.ShouldIgnoreWordsInAllUpperCase())
            {
                // A word is upper case when ToUpper leaves it unchanged: "NASA" is skipped, and so
                // is a single capital such as "A".
                string uppered = word.ToUpper();

                if (word.Equals(uppered))
                {
                    Debug.WriteLine(string.Format("DgnSpellCheckUIControl: Ignoring word '{0}' because it's upper case", word));
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The spell engine, made and handed to the host on first use, with the user dictionary's
        /// words added to it.
        /// </summary>
        unsafe private DgnSpellChecker* GetSpellEngine()
        {
            // Created once. When Create returns null the null is cached and returned. When the
            // host's init fails, the engine is kept and returned without the user dictionary's
            // words.
            if (null == m_spellEngine)
            {
                m_spellEngine = DgnSpellChecker.Create();
                if (null != m_spellEngine && BentleyStatus.SUCCESS == m_host.InitSpellCheckEngine(m_spellEngine))
                {
                    string userDictionaryPath = GetUserDictionaryPath();
                    // Loads the saved user words into the new engine; words added later in
                    // OnManageDictionaryClick are transferred again there.
                    if (!String.IsNullOrEmpty(userDictionaryPath))
                        DgnSpellCheckDictUtility.TransferToSpellEngine(userDictionaryPath, m_spellEngine);
                }
            }
            return m_spellEngine;
        }

        /// <summary>
        /// Asks the host for words after the current one until one is misspelled, and shows it with
        /// the engine's suggestions. Words the options skip are passed over, and words marked
        /// "change all" are changed without stopping. Returns false, after raising
        /// SpellCheckCompleted, when the host has no more words.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe private bool AdvanceToNextBadWord()
        {
            // Fetched once before the loop; when it is null the test further down passes every
            // word, so the loop runs to the host's last word and reports completion.
            DgnSpellChecker* spellEngine = GetSpellEngine();
            for (;;)
            {
                m_currentWord = m_host.ProvideNextSpellingWord(m_currentWord);
                // A null handle from the host ends the check: SpellCheckCompleted is raised and
                // the call returns false.
                if (null == m_currentWord)
                {
                    RaiseEvent(new RoutedEventArgs(DgnSpellCheckUIBase.SpellCheckCompletedEvent, this));
                    return false;
                }

                string word = ((DgnSpellCheckWord)m_currentWord).GetWord();
                // Words with no letters, such as "--" or "42", are passed over before the options
                // are checked.
                if (!HasAnyWordCharacters(word) || ShouldSkipWordBasedOnOptions(word, GetSpellCheckOptions()))
                    continue;

                string replacement;
                // A Change All entry replaces the word without showing it and the loop continues,
                // so several words can be changed in one call.
                if (null != m_wordsToAlwaysChange && m_wordsToAlwaysChange.TryGetValue(word, out replacement))
                {
                    RaiseEvent(new WordChangedEventArgs(m_currentWord, replacement, DgnSpellCheckUIBase.WordChangedEvent, this));
                    continue;
                }

                if (null == spellEngine || DgnSpellChecker.CheckWord(spellEngine, word))
                    continue;

                // Suggestions come back as one string of lines. "their\r\nthere\r\n" splits into
                // ["their", "there"], and NewWord starts as "their". With no suggestions, NewWord
                // is the misspelled word itself.
                string suggestionLines = DgnSpellChecker.GetSuggestions(spellEngine, word);
                string[] suggestions = String.IsNullOrEmpty(suggestionLines) ? new string[0] : suggestionLines.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                // BadWord, SuggestedWords and NewWord are all set before BadWordFound is raised,
                // so handlers of that event see the new values.
                BadWord = word;
                SuggestedWords = suggestions;
                NewWord = 0 == suggestions.Length ? word : suggestions[0];
                RaiseEvent(new BadWordFoundEventArgs(m_currentWord, DgnSpellCheckUIBase.BadWordFoundEvent, this));
                return true;
            }
        }

        /// <summary>
        /// Adds the misspelled word to the engine and to the user dictionary file, then moves on.
        /// </summary>
        unsafe private void AddNewWordInDictionary()
        {
            // Reads BadWord from the control and adds it both to the live engine and to the saved
            // file. The check advances even when the word is empty.
            string word = BadWord;
            DgnSpellChecker* spellEngine = GetSpellEngine();
            if (!String.IsNullOrEmpty(word))
            {
                if (null != spellEngine)
                    DgnSpellChecker.AddWordToUserDictionary(spellEngine, word);
                string userDictionaryPath = GetUserDictionaryPath();
                if (!String.IsNullOrEmpty(userDictionaryPath))
                {
                    // The file is read again on each add, and the word is written only when the
                    // list does not already contain it.
                    var userDictionary = new DgnSpellCheckUserDictionary(userDictionaryPath);
                    if (!userDictionary.Words.Contains(word))
                    {
                        userDictionary.Words.Add(word);
                        userDictionary.Write();
                    }
                }
            }
            AdvanceToNextBadWord();
        }

        /// <summary>
        /// Makes the engine accept the misspelled word from now on, then moves on.
        /// </summary>
        unsafe private void AddWordsToIgnore()
        {
            // Affects only the live engine and is not written to the user dictionary file; the
            // check then advances.
            DgnSpellChecker* spellEngine = GetSpellEngine();
            if (null != spellEngine && !String.IsNullOrEmpty(BadWord))
                DgnSpellChecker.IgnoreWord(spellEngine, BadWord);
            AdvanceToNextBadWord();
        }

        /// <summary>
        /// Changes this word and, for the rest of the check, every later occurrence of it.
        /// </summary>
        private void ChangeAllWordsFromFile()
        {
            // A later Change All for the same word overwrites its replacement. ChangeWordFromFile
            // changes the current occurrence, and AdvanceToNextBadWord changes the later ones.
            if (null == m_wordsToAlwaysChange)
                m_wordsToAlwaysChange = new Dictionary<string, string>();
            if (!String.IsNullOrEmpty(BadWord))
                m_wordsToAlwaysChange[BadWord] = NewWord;
            ChangeWordFromFile();
        }

        /// <summary>
        /// Lets the user edit the user dictionary; the words kept are given to the engine.
        /// </summary>
        unsafe private void OnManageDictionaryClick(object sender, RoutedEventArgs e)
        {
            // Does nothing when there is no usable user dictionary path.
            string userDictionaryPath = GetUserDictionaryPath();
            if (String.IsNullOrEmpty(userDictionaryPath))
                return;
            var window = new ManageUserDictionaryWindow();
            window.UserDictionary = new DgnSpellCheckUserDictionary(userDictionaryPath);
            // Owned by the window that contains this panel, and shown modally.
            window.Owner = Window.GetWindow(this);
            // Words are handed to the engine only after OK and a successful write, and only when
            // the engine already exists. An engine created later loads the file in GetSpellEngine.
            if (true == window.ShowDialog() && window.UserDictionary.Write() && null != m_spellEngine)
                DgnSpellCheckDictUtility.TransferToSpellEngine(userDictionaryPath, m_spellEngine);
        }

        unsafe private void unmanaged_Dispose()
        {
            // Resetting to null makes a second call do nothing.
            if (null != m_spellEngine)
            {
                DgnSpellChecker.Delete(m_spellEngine);
                m_spellEngine = null;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        static private bool HasAnyWordCharacters(string word)
        {
            // Returns true at the first character that is not whitespace, punctuation or a digit:
            // "-a" is true, while "--42" is false. Currency signs such as '$' are not
            // Char.IsPunctuation, so "$$" is true.
            for (int i = 0; i < word.Length; i++)
            {
                char character = word[i];

                if (!Char.IsWhiteSpace(character) &&
                    !Char.IsPunctuation(character) &&
                    !Char.IsDigit(character))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
