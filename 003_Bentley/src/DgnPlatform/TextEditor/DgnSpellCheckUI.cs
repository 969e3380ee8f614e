/*
 * Defines the public surface of the spell-check user interface: two routed-event argument types,
 * an abstract WPF element that declares the check commands, display settings and four bubbling
 * routed events, and a factory that returns the concrete control. A host gets the UI from
 * DgnSpellCheckUIFactory.Create, passing an IDgnSpellCheckUIHost that the base keeps in m_host for
 * subclasses. Because the events are routed, handlers can be attached to the control itself or to
 * any ancestor element.
 */
using System;
using Bentley.UI;
using Bentley.UI.Attributes;
using System.Windows;
using WinForms = System.Windows.Forms;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Bentley.DgnPlatform.TextEditor
    {
    /*=================================================================================**//**
    * Raised when the spell checker finds a misspelled word.
    /*=+==============+==============+==============+==============+==============+======*/
    public sealed class BadWordFoundEventArgs : System.Windows.RoutedEventArgs
        {
        /// <summary>
        /// The word is held as System.ValueType, so it arrives boxed and a handler must unbox it to
        /// the concrete struct type that the raiser used.
        /// </summary>
        private System.ValueType m_word;

        public System.ValueType GetWord () 
            { 
            return m_word; 
            }

        internal BadWordFoundEventArgs(System.ValueType word, System.Windows.RoutedEvent routedEvent, Object source)
            : base(routedEvent, source)
            {
            m_word = word;
            }
        } // end BadWordFoundEventArgs

    /*=================================================================================**//**
    * The WordChanged event is fired when a word in the text has been replaced.
    /*=+==============+==============+==============+==============+==============+======*/
    public sealed class WordChangedEventArgs : System.Windows.RoutedEventArgs
        {
        /// <summary>
        /// As in BadWordFoundEventArgs, the replaced word is a boxed value, while the replacement
        /// is plain text.
        /// </summary>
        private System.ValueType m_oldWord;
        private string m_newWord;

        public System.ValueType GetOldWord () 
            { 
            return m_oldWord; 
            }
        
        public string GetNewWord () 
            {
            return m_newWord;
            }

        /// <summary>
        /// The internal constructor means only this assembly creates these arguments, and outside
        /// handlers only read them.
        /// </summary>
        internal WordChangedEventArgs(System.ValueType oldWord, string newWord, System.Windows.RoutedEvent routedEvent, Object source)
            : base(routedEvent, source)
            {
            m_oldWord = oldWord;
            m_newWord = newWord;
            }
        } // end WordChangedEventArgs

    /*=================================================================================**//**
    * Base class for the DgnSpellCheck user interface.
    /*=+==============+==============+==============+==============+==============+======*/
    public abstract class DgnSpellCheckUIBase : SingleChildFrameworkElement, IDisposable          
        {
        /// <summary>
        /// All four events bubble, so handlers on the source control run first, then those on its
        /// ancestors.
        /// </summary>
        public static readonly System.Windows.RoutedEvent BadWordFoundEvent = System.Windows.EventManager.RegisterRoutedEvent ("BadWordFound", System.Windows.RoutingStrategy.Bubble, typeof(EventHandler<BadWordFoundEventArgs>), typeof(DgnSpellCheckUIBase));
        public static readonly System.Windows.RoutedEvent WordChangedEvent = System.Windows.EventManager.RegisterRoutedEvent ("WordChanged", System.Windows.RoutingStrategy.Bubble, typeof(EventHandler<WordChangedEventArgs>), typeof(DgnSpellCheckUIBase));
        
        public static readonly System.Windows.RoutedEvent SpellCheckCompletedEvent = System.Windows.EventManager.RegisterRoutedEvent ("SpellCheckCompleted", System.Windows.RoutingStrategy.Bubble, typeof(System.Windows.RoutedEventHandler), typeof(DgnSpellCheckUIBase));
        public static readonly System.Windows.RoutedEvent CloseRequestedEvent = System.Windows.EventManager.RegisterRoutedEvent ("CloseRequested", System.Windows.RoutingStrategy.Bubble, typeof(System.Windows.RoutedEventHandler), typeof(DgnSpellCheckUIBase));

        /// <summary>
        /// private protected makes the host visible only to subclasses inside this assembly.
        /// </summary>
        private protected IDgnSpellCheckUIHost m_host;

        /// <summary>
        /// Actively check the spelling of the associated text
        /// </summary>
        /// <returns>If the spell checker is able to initialize OK</returns>
        [return: MarshalAs (UnmanagedType.U1)]
        public abstract bool BeginSpellCheck ();

        /// <summary>
        /// Returns the word as the same boxed value type that BadWordFoundEventArgs and
        /// WordChangedEventArgs carry.
        /// </summary>
        public abstract System.ValueType GetCurrentWord ();

        /// <summary>
        /// These commands take no arguments, so they act on state held by the implementation.
        /// </summary>
        public abstract void Ignorewordcheck ();
        public abstract void IgnoreAllCheck ();
        public abstract void ChangeWordCheck ();
        public abstract void ChangeAllCheck ();
        public abstract void AddWordCheck ();

        /// <summary>
        /// Each accessor forwards to AddHandler or RemoveHandler with the registered RoutedEvent,
        /// so subscribing through the CLR event or through the static field reaches the same
        /// handler list.
        /// </summary>
        public event EventHandler<BadWordFoundEventArgs> BadWordFound
          {
            add       { AddHandler (BadWordFoundEvent, value); }
            remove    { RemoveHandler (BadWordFoundEvent, value); }
          }
        
        public event EventHandler<WordChangedEventArgs> WordChanged
          {
            add       { AddHandler (WordChangedEvent, value); }
            remove    { RemoveHandler (WordChangedEvent, value); }
          }

        public event System.Windows.RoutedEventHandler SpellCheckCompleted
          {
            add       { AddHandler (SpellCheckCompletedEvent, value); }
            remove    { RemoveHandler (SpellCheckCompletedEvent, value); }
          }

        public event System.Windows.RoutedEventHandler CloseRequested
          {
            add       { AddHandler (CloseRequestedEvent, value); }
            remove    { RemoveHandler (CloseRequestedEvent, value); }
          }

        /// <summary>
        /// Gets or sets whether the "Options" button is displayed
        /// </summary>
        public abstract bool ShowOptions
            {
            // U1 marshals the bool as a single byte when these accessors cross into native code.
            [return: MarshalAs (UnmanagedType.U1)]
            get;
            [param: MarshalAs (UnmanagedType.U1)]
            set;
            }

        public abstract bool AnimationEnabled
            {
            [return: MarshalAs (UnmanagedType.U1)]
            get;
            [param: MarshalAs (UnmanagedType.U1)]
            set;
            }

        public abstract bool RotationEnabled
            {
            [return: MarshalAs (UnmanagedType.U1)]
            get;
            [param: MarshalAs (UnmanagedType.U1)]
            set;
            }

        /// <summary>
        /// This class enforces no relation among ZoomFactor, MinZoom and MaxZoom; each
        /// implementation decides how to treat values outside the range.
        /// </summary>
        public abstract int ZoomFactor { get; set; }
        public abstract int MaxZoom { get; set; }
        public abstract int MinZoom { get; set; }


        /*-----------------------------------------------------------------------------**//**
        * Spell Check UI Base Constructor
        * @param    IDgnSpellCheckUIHost    host Interface to get info from the component
        *                                        that's hosting it.
        +---------------+---------------+---------------+---------------+---------------+------*/
        internal DgnSpellCheckUIBase(IDgnSpellCheckUIHost host) : base()
            {
            // The host is stored as given, with no null check here.
            m_host = host;
            }

        private void NativeDispose ()
            {
            NativeFinalize ();
            }

        private void NativeFinalize ()
            {
            }

        /// <summary>
        /// Both branches end in NativeFinalize, and the disposing path reaches it through
        /// NativeDispose.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose ([MarshalAs (UnmanagedType.U1)] bool isDisposing) 
            {
            if (isDisposing)
                NativeDispose ();
            else
                NativeFinalize ();
            }

        /// <summary>
        /// GC.SuppressFinalize after Dispose(true) keeps the runtime from finalizing this object
        /// later.
        /// </summary>
        public void Dispose ()
            {
            Dispose (true);
            GC.SuppressFinalize (this);
            }
        } // end DgnSpellCheckUIBase

   /*=================================================================================**//**
    * Creates the spell check user interface for a host.
    /*=+==============+==============+==============+==============+==============+======*/
    public static class DgnSpellCheckUIFactory
        {
        /*-----------------------------------------------------------------------------**//**
        * DgnSpellCheckUIFactory, create method
        * Creates and returns an DgnSpellCheckUIBase instance.
        * @param    IDgnSpellCheckUIHost    host Interface to get info from the component
        *                                        that's hosting it.
        * @return   DgnSpellCheckUIBase     DgnSpellCheckBaseUI instance.
        +---------------+---------------+---------------+---------------+---------------+------*/
        public static DgnSpellCheckUIBase Create (IDgnSpellCheckUIHost host)
            {
            // Each call builds a new DgnSpellCheckUIControl and returns it typed as
            // DgnSpellCheckUIBase.
            return new DgnSpellCheckUIControl (host);
            }
        } // end DgnSpellCheckUIFactory
    } // end Bentley.DgnPlatform.TextEditor namespace
