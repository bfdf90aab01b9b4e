/*
 * Tests the Searcher base class through WordSearcher, a subclass over four fixed words whose
 * overrides only record what is highlighted and selected. Search fills FoundItems through
 * DoSearch, highlights every match after taking the highlight off the previous search's matches,
 * and selects the first; NextResult and PreviousResult move the selection and return false at
 * either end.
 */
using System.Collections.Generic;
using WpfSearchBtn;
using Xunit;

namespace Evtelio.Tests
{
    // SearchTextBox hands every keystroke and button to a Searcher that its caller supplies; this
    // one searches a list of words, as a caller's would search its items.
    class WordSearcher : Searcher
    {
        public List<string> Words = new List<string> { "alpha", "beta", "alphabet", "gamma" };
        public HashSet<object> Highlighted = new HashSet<object>();
        public object Selected;

        protected override void DoSearch(string text)
        {
            // Contains is case-sensitive; "alpha" matches "alpha" and then "alphabet", in list
            // order.
            foreach (string w in Words)
                if (w.Contains(text)) FoundItems.Add(w);
        }
        protected override void SelectItem(object item) { Selected = item; }
        protected override void HighlightItem(object item) { Highlighted.Add(item); }
        protected override void UnHighlightItem(object item) { Highlighted.Remove(item); }
    }

    public class SearcherTests
    {
        [Fact]
        public void SearchHighlightsAndSelectsFirstMatchAndClearsPreviousOnes()
        {
            var s = new WordSearcher();
            s.Search("beta");
            s.Search("alpha");
            // "beta" from the earlier search has lost its highlight.
            Assert.Equal(new HashSet<object> { "alpha", "alphabet" }, s.Highlighted);
            Assert.Equal("alpha", s.Selected);
        }

        [Fact]
        public void NextAndPreviousMoveTheSelectionAndStopAtTheEnds()
        {
            var s = new WordSearcher();
            s.Search("alpha");
            Assert.False(s.PreviousResult());
            Assert.True(s.NextResult());
            Assert.Equal("alphabet", s.Selected);
            Assert.False(s.NextResult());
            Assert.Equal("alphabet", s.Selected);
            Assert.True(s.PreviousResult());
            Assert.Equal("alpha", s.Selected);
        }

        [Fact]
        public void SearchWithNoMatchSelectsNothing()
        {
            var s = new WordSearcher();
            s.Search("alpha");
            // Cleared so the null check shows the no-match search selected nothing itself.
            s.Selected = null;
            s.Search("zeta");
            Assert.Empty(s.Highlighted);
            Assert.Null(s.Selected);
            Assert.False(s.NextResult());
            Assert.False(s.PreviousResult());
        }
    }
}
