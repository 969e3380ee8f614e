using System.Collections.Generic;
using System.IO;
using Bentley.DgnPlatform.TextEditor;
using Xunit;

// The text-editor/view UI (003 with 004's Module1) is WPF and native code; only its plain .NET rules
// load here: the spell-check user dictionary file and the preview options. (The playback tokenizer's class holds WPF routed
// commands, so it does not load under Mono.)
public class DgnDisplayTests
{
    [Fact]
    public void UserDictionaryWrittenWordsReadBack()
    {
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dic");
        try
        {
            Assert.True(DgnSpellCheckDictUtility.Write(path, new[] { "alpha", "beta" }));
            var words = new List<string>();
            DgnSpellCheckDictUtility.Read(path, null, (word, state) => words.Add(word));
            Assert.Equal(new[] { "alpha", "beta" }, words);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void UserDictionaryReadSkipsCommentsBlanksAndUnmarkedEntries()
    {
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dic");
        try
        {
            File.WriteAllLines(path, new[] { "# comment", "", "gamma\ti", "delta\ts", "eps\tx\ty", "zeta" });
            var words = new List<string>();
            object seen = null;
            DgnSpellCheckDictUtility.Read(path, "state", (word, state) => { words.Add(word); seen = state; });
            Assert.Equal(new[] { "gamma", "eps", "zeta" }, words);
            Assert.Equal("state", seen);

            words.Clear();
            DgnSpellCheckDictUtility.Read(path + ".missing", null, (word, state) => words.Add(word));
            Assert.Empty(words);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void PreviewOptionsCloneKeepsVisibleZoomPanAndFitTools()
    {
        var options = new Bentley.DgnPlatform.PreviewControlOptions { IsZoomAllowed = true, IsZoomToolsVisible = true, IsPanAllowed = true, IsPanToolVisible = true, IsFitAllowed = true, IsFitToolVisible = true };
        var clone = options.Clone();
        Assert.Equal((true, true, true), (clone.IsZoomToolsVisible, clone.IsPanToolVisible, clone.IsFitToolVisible));
    }
}
