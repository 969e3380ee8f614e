using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Bentley.DgnPlatform.TextEditor
    {
    /// <summary>
    /// This class implements storage for spell checker state.
    /// It has automatic management of disposing procedure.
    /// </summary>
    internal sealed partial class SpellCheckState : IDisposable
        {
        private unsafe Caret* m_operationStart;
        private unsafe Caret* m_operationEnd;
        private unsafe Caret* m_wordStart;
        private unsafe Caret* m_wordEnd;

        // Accessors
        public unsafe Caret* GetOperationStart() { return m_operationStart; }
        public unsafe Caret* GetOperationEnd() { return m_operationEnd; }
        public unsafe Caret* GetWordStart() { return m_wordStart; }
        public unsafe Caret* GetWordEnd() { return m_wordEnd; }

        public unsafe SpellCheckState(Caret* operationStart, Caret* operationEnd, Caret* wordStart, Caret* wordEnd)
            {
            // All four carets start as null before the setters run, so each setter sees a known
            // empty state.
            m_operationStart = m_operationEnd = m_wordStart = m_wordEnd = null;
            SetOperationStart(operationStart);
            SetOperationEnd(operationEnd);
            SetWordStart(wordStart);
            SetWordEnd(wordEnd);
            }

        /// <summary>
        /// The finalizer frees the carets if Dispose was never called.
        /// </summary>
        ~SpellCheckState()
            {
            DisposePrivate();
            }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs (UnmanagedType.U1)] bool disposing)
            {
            DisposePrivate();
            }

        /// <summary>
        /// Dispose and the finalizer both call DisposePrivate; SuppressFinalize stops the second
        /// call after an explicit Dispose.
        /// </summary>
        public void Dispose()
            {
            Dispose(true);
            GC.SuppressFinalize(this);
            }
        }
    }
