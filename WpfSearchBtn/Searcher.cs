/*
 * Runs a search over arbitrary items. Subclasses fill FoundItems in DoSearch and supply how to
 * highlight, unhighlight and select an item, while this class fixes the order of those steps.
 * SelectedItem is an index into FoundItems, or -1 for no selection.
 */
using System.Collections.Generic;
namespace WpfSearchBtn
{
    public abstract class Searcher
    {
        protected abstract void DoSearch(string text);
        protected abstract void SelectItem(object item);
        protected abstract void HighlightItem(object item);
        protected abstract void UnHighlightItem(object item);

        protected List<object> FoundItems = new List<object>();
        /// <summary>
        /// Setting the property to any value other than -1 calls SelectItem on that element, so the
        /// value must be a valid index.
        /// </summary>
        int m_SelectedItem = -1;
        protected int SelectedItem
        {
            get { return m_SelectedItem; }
            set
            {
                m_SelectedItem = value;
                if (m_SelectedItem != -1)
                    SelectItem(FoundItems[m_SelectedItem]);
            }
        }

        public void Search(string text) 
        {
            // This unhighlights the old items while FoundItems still holds them, so DoSearch
            // starts from an empty list.
            ClearResults();
            DoSearch(text);
            if (FoundItems.Count > 0)
            {
                foreach (object item in FoundItems)
                    HighlightItem(item);
                SelectedItem = 0;
            }
            else
                SelectedItem = -1;
        }

        public void ClearResults() 
        {
            foreach (object item in FoundItems)
                UnHighlightItem(item);
            FoundItems.Clear();
            SelectedItem = -1;
        }
        
        public bool NextResult() 
        {
            // Example: with 3 results at index 2, 3 >= 3 returns false and the selection stays on
            // the last item; with no results, -1+1 >= 0 also returns false.
            if (SelectedItem + 1 >= FoundItems.Count)
                return false;
            SelectedItem++;
            return true;
        }
        public bool PreviousResult()
        {
            // This also returns false when nothing is selected (-1).
            if (SelectedItem <= 0)
                return false;
            SelectedItem--;
            return true;
        }
    }
}
