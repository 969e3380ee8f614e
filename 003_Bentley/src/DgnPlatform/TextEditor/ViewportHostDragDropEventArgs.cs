/*
 * Bundles one drag-and-drop notification for a viewport host: the data object, the key state, the
 * position split into X and Y, and an effect pointer, plus a status that handlers set.
 */
using System;

namespace Bentley.DgnPlatform.TextEditor
{
    internal sealed class ViewportHostDragDropEventArgs : EventArgs
    {
        private unsafe IDataObject*     m_dataObject;
        private UInt32                  m_keyState;
        private int                     m_positionX;
        private int                     m_positionY;
        /// <summary>
        /// Points at the caller's effect value rather than holding a copy, so writing through
        /// GetEffectP changes the caller's memory; these args never free it.
        /// </summary>
        private unsafe UInt32*          m_effect;
        /// <summary>
        /// The constructor leaves this unset, so GetStatus returns 0 until SetStatus is called.
        /// </summary>
        private Int32                       m_status;

        public unsafe ViewportHostDragDropEventArgs (IDataObject* dataObject, UInt32 keyState, _POINTL position, UInt32* effect)
        {
        m_dataObject    = dataObject;
        m_keyState      = keyState;
        m_positionX     = position.x;
        m_positionY     = position.y;
        m_effect        = effect;
        }
        public unsafe IDataObject* GetDataObjectP ()
        {
        return m_dataObject;
        }

        public UInt32 GetKeyState ()
        {
        return m_keyState;
        }

        public int GetPositionX ()
        {
        return m_positionX;
        }

        public int GetPositionY ()
        {
        return m_positionY;
        }

        public unsafe UInt32* GetEffectP ()
        {
        return m_effect;
        }

        public Int32 GetStatus ()
        {
        return m_status;
        }

        public void SetStatus (Int32 value)
        {
        m_status = value;
        }
    }
}
