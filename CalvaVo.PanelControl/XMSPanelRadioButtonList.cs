using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Text;

namespace CalvaVo.PanelControl {
	/// <summary>
	/// A radio button list specific for use with XMS messages.
	/// </summary>
	[DefaultProperty("Text"), ToolboxData("<{0}:XMSPanelRadioButtonList runat=server></{0}:XMSPanelRadioButtonList>")]
	public class XMSPanelRadioButtonList : RadioButtonList, XMSControl
	{
		private static string PATH_SEPARATOR = "/";

		/// <summary>
		/// Get the XML which represents the value(s) for this radio button list
		/// </summary>
		/// <returns>an XML snippet</returns>
		public string ToXML() {
			StringBuilder sb = new StringBuilder();

			sb.Append("<" + this.ID + ">");
			// With nothing selected, SelectedItem is null and the element is left empty.
			sb.Append(this.SelectedItem == null ? "" : HttpUtility.HtmlEncode(this.SelectedItem.Text));
			sb.Append("</" + this.ID + ">");

			return sb.ToString();
		}

		/// <summary>
		/// sets the value of this control to the provided data.
		/// </summary>
		/// <param name="data"></param>
		public void SetData(string data) {
			// Matched on item text, exact and case-sensitive; no match leaves the selection
			// unchanged.
			for (int i = 0; i < this.Items.Count; i++) {
				if (this.Items[i].Text.Equals(data)) {
					this.SelectedIndex = i;
				}
			}
		}

		/// <summary>
		/// Clears the control to have no value
		/// </summary>
		public void Clear() {
			// Selects the first item rather than none, so the first item should act as the empty
			// choice.
			this.SelectedIndex = 0;
		}

		/// <summary>
		/// Returns a fully represented XPath to this objects location
		/// </summary>
		/// <returns>a String object containing a full XPath to this objects, including a reference to its parent pathing</returns>
		public string ToXPathPredicate(string prependValue) {
			StringBuilder sb = new StringBuilder();
	
			// Only a selected item with non-empty text adds a search condition.
			if (this.SelectedItem != null && ! this.SelectedItem.Text.Equals("")) {
				// the value of the control has been set, we should query for it
				sb.Append(prependValue);
				sb.Append(PATH_SEPARATOR);
				sb.Append(this.ID);
				sb.Append("=");
				sb.Append(QuoteLiteral(this.SelectedItem.Text));
			}

			return sb.ToString();
		}

		/// <summary>
		/// The value is wrapped in whichever quote it lacks, falling back to concat; for a"b'c the
		/// result is concat("a", '"', "b'c").
		/// </summary>
		private static string QuoteLiteral(string value) {
			if (value.IndexOf("\"") < 0) {
				return "\"" + value + "\"";
			}
			if (value.IndexOf("'") < 0) {
				return "'" + value + "'";
			}
			return "concat(\"" + value.Replace("\"", "\", '\"', \"") + "\")";
		}
	}
}
