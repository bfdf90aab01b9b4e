// Stand-in for the dragonz.actb auto-complete combo box, which is not on these machines: only the
// members the apps list uses. While the user types, the drop-down offers the data provider's
// items for the typed text and, with AutoAppend, the text is completed to the first of them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using dragonz.actb.core;
using dragonz.actb.provider;

namespace dragonz.actb.provider
{
    public interface IAutoCompleteDataProvider
    {
        IEnumerable<string> GetItems(string textPattern);
    }

    /// <summary>Offers the items that start with the typed text, in any case.</summary>
    public class SimpleStaticDataProvider : IAutoCompleteDataProvider
    {
        readonly IEnumerable<string> source;

        public SimpleStaticDataProvider(IEnumerable<string> source)
        {
            this.source = source;
        }

        public IEnumerable<string> GetItems(string textPattern)
        {
            return source.Where(s => s != null && s.StartsWith(textPattern, StringComparison.CurrentCultureIgnoreCase));
        }
    }
}

namespace dragonz.actb.core
{
    public class AutoCompleteManager
    {
        public IAutoCompleteDataProvider DataProvider { get; set; }
        public bool AutoAppend { get; set; }

        TextBox textBox;
        ComboBox comboBox;
        string lastText = "";
        bool updating;

        internal void Attach(ComboBox comboBox, TextBox textBox)
        {
            if (this.textBox != null)
                this.textBox.TextChanged -= TextBox_TextChanged;
            this.comboBox = comboBox;
            this.textBox = textBox;
            textBox.TextChanged += TextBox_TextChanged;
        }

        void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (updating || DataProvider == null)
                return;
            string text = textBox.Text;
            bool typedMore = text.Length > lastText.Length;
            lastText = text;
            if (text.Length == 0)
                return;

            List<string> offered = DataProvider.GetItems(text).ToList();
            updating = true;
            int caret = textBox.CaretIndex;
            comboBox.ItemsSource = offered;
            textBox.Text = text;
            textBox.CaretIndex = caret;
            if (AutoAppend && typedMore && offered.Count > 0 && offered[0].Length > text.Length)
            {
                textBox.Text = text + offered[0].Substring(text.Length);
                textBox.Select(text.Length, offered[0].Length - text.Length);
            }
            comboBox.IsDropDownOpen = offered.Count > 0;
            updating = false;
        }
    }
}

namespace dragonz.actb.control
{
    public class AutoCompleteComboBox : ComboBox
    {
        public AutoCompleteManager AutoCompleteManager { get; private set; }

        public AutoCompleteComboBox()
        {
            AutoCompleteManager = new AutoCompleteManager();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            TextBox textBox = GetTemplateChild("PART_EditableTextBox") as TextBox;
            if (textBox != null)
                AutoCompleteManager.Attach(this, textBox);
        }
    }
}
