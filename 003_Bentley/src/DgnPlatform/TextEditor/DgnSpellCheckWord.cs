/*
 * Holds a word for spell checking, trimmed of surrounding white space, with an object of state
 * data carried alongside unchanged.
 */
namespace Bentley.DgnPlatform.TextEditor
{
 public struct DgnSpellCheckWord
    {
    string  m_word;
    object  m_stateData;

    public string GetWord()     {return m_word;}
    public object GetStateData() { return m_stateData; }
    public DgnSpellCheckWord (string word, object stateData)
        {
        // A null word throws here.
        m_word      = word.Trim();
        m_stateData = stateData;
        }
    }
}
