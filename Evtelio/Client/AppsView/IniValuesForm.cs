/*
 * Fills a detail list view with one row per hashtable key, the value in the second column.
 */
using System.Windows.Forms;
using System.Collections;

namespace Evtelio.Client.AppsView {
	public partial class IniValuesForm : Form {
		public IniValuesForm() {
			InitializeComponent();
		}

		public IniValuesForm (Hashtable iniValues) {
			InitializeComponent();

			listView.FullRowSelect = true;
			ListViewItem row;
			foreach(string key in iniValues.Keys) {
				row = listView.Items.Add(key);
				// Throws if a value is not a string.
				row.SubItems.Add((string)iniValues[key]);
			}
		}		
		}
}
