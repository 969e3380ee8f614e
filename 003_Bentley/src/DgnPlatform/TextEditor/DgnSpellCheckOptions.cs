/*
 * Holds six independent on/off switches for kinds of words the spell checker skips, each read by a
 * Should... method and changed by the matching Set... method. There is no validation, event or
 * other state, so a consumer sees a change only when it next calls the getter.
 */
namespace Bentley.DgnPlatform.TextEditor
    {
    /*=================================================================================**//**
    * Options that control which words the spell checker skips.
    /*=+==============+==============+==============+==============+==============+======*/
    public sealed class DgnSpellCheckOptions
        {
        /// <summary>
        /// A new instance starts with only the mixed-case and with-numbers flags set to true, and
        /// the other four false.
        /// </summary>
        private bool m_shouldIgnoreCaseDifferences      = false;
        private bool m_shouldIgnoreRepeatedWords        = false;
        private bool m_shouldIgnoreURIs                 = false;
        private bool m_shouldIgnoreWordsWithMixedCase   = true;
        private bool m_shouldIgnoreWordsWithNumbers     = true;
        private bool m_shouldIgnoreWordsInAllUpperCase  = false;

        /// <summary>
        /// All defaults come from the field initializers above.
        /// </summary>
        public DgnSpellCheckOptions ()
            {
            }

        public bool ShouldIgnoreCaseDifferences ()
            {
            return m_shouldIgnoreCaseDifferences;
            }

        /// <summary>
        /// Each setter stores the value as given and raises no notification.
        /// </summary>
        public void SetShouldIgnoreCaseDifferences (bool value)
            {
            m_shouldIgnoreCaseDifferences = value;
            }

        public bool ShouldIgnoreRepeatedWords ()
            {
            return m_shouldIgnoreRepeatedWords;
            }

        public void SetShouldIgnoreRepeatedWords (bool value)
            {
            m_shouldIgnoreRepeatedWords = value;
            }

        public bool ShouldIgnoreURIs ()
            {
            return m_shouldIgnoreURIs;
            }

        public void SetShouldIgnoreURIs (bool value)
            {
            m_shouldIgnoreURIs = value;
            }

        public bool ShouldIgnoreWordsWithMixedCase ()
            {
            return m_shouldIgnoreWordsWithMixedCase;
            }

        public void SetShouldIgnoreWordsWithMixedCase (bool value)
            {
            m_shouldIgnoreWordsWithMixedCase = value;
            }

        public bool ShouldIgnoreWordsWithNumbers ()
            {
            return m_shouldIgnoreWordsWithNumbers;
            }

        public void SetShouldIgnoreWordsWithNumbers (bool value)
            {
            m_shouldIgnoreWordsWithNumbers = value;
            }

        public bool ShouldIgnoreWordsInAllUpperCase ()
            {
            return m_shouldIgnoreWordsInAllUpperCase;
            }

        public void SetShouldIgnoreWordsInAllUpperCase (bool value)
            {
            m_shouldIgnoreWordsInAllUpperCase = value;
            }
        } // end DgnSpellCheckOptions
    } // end Bentley.DgnPlatform.TextEditor namespace
