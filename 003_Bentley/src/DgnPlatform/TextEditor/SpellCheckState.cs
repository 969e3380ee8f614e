/*
 * Holds four native carets for the spell checker: the start and end of the operation and of the
 * current word. The object owns a private clone of each. Every setter frees the clone it held and
 * clones the new caret. Dispose and the finalizer free all four. Getters hand out the held pointer
 * without copying it, so the caller must not free it. That pointer stops being valid after the
 * next set of that slot or after disposal.
 */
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
            // ReplaceCaret frees any non-null held caret, so the slots must start null before the
            // setters run.
            m_operationStart = m_operationEnd = m_wordStart = m_wordEnd = null;
            SetOperationStart(operationStart);
            SetOperationEnd(operationEnd);
            SetWordStart(wordStart);
            SetWordEnd(wordEnd);
            }

        ~SpellCheckState()
            {
            // Frees the carets when Dispose was never called.
            DisposePrivate();
            }

        // Each setter keeps its own copy of the given caret (or null) and frees the copy it held.
        public unsafe void SetOperationStart(Caret* caret) { ReplaceCaret(ref m_operationStart, caret); }
        public unsafe void SetOperationEnd(Caret* caret) { ReplaceCaret(ref m_operationEnd, caret); }
        public unsafe void SetWordStart(Caret* caret) { ReplaceCaret(ref m_wordStart, caret); }
        public unsafe void SetWordEnd(Caret* caret) { ReplaceCaret(ref m_wordEnd, caret); }

        private static unsafe void ReplaceCaret(ref Caret* held, Caret* caret)
            {
            if (null != held)
                EditorInterop.freeCaret(held);
            // Passing null empties the slot. Any other caret is cloned, so the caller keeps
            // ownership of the one it passed.
            held = (null == caret) ? null : EditorInterop.cloneCaret(caret);
            }

        /// <summary>
        /// Frees the four carets; a second call finds them null and does nothing.
        /// </summary>
        private unsafe void DisposePrivate()
            {
            ReplaceCaret(ref m_operationStart, null);
            ReplaceCaret(ref m_operationEnd, null);
            ReplaceCaret(ref m_wordStart, null);
            ReplaceCaret(ref m_wordEnd, null);
            }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs (UnmanagedType.U1)] bool disposing)
            {
            // The disposing flag is not read, and the same cleanup runs from Dispose and the
            // finalizer.
            DisposePrivate();
            }

        public void Dispose()
            {
            Dispose(true);
            // The carets are already freed here, so finalization is skipped.
            GC.SuppressFinalize(this);
            }
        }
    }
