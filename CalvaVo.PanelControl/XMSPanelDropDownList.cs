using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Text;

namespace CalvaVo.PanelControl {
	/// <summary>
	/// A drop down list specific for use with XMS messages.
	/// </summary>
	[DefaultProperty("Text"), ToolboxData("<{0}:XMSPanelDropDownList runat=server></{0}:XMSPanelDropDownList>")]
	public class XMSPanelDropDownList : DropDownList, XMSControl
	{
		private static string PATH_SEPARATOR = "/";

		/// <summary>
		/// Get the XML which represents the value(s) for this drop down list
		/// </summary>
		/// <returns>an XML snippet</returns>
		public string ToXML() {
			StringBuilder sb = new StringBuilder();

			sb.Append("<" + this.ID + ">");
			// SelectedItem is null when the list has no items, and this throws; the text is
			// encoded so markup characters stay legal inside the element.
			sb.Append(HttpUtility.HtmlEncode(this.SelectedItem.Text));
			sb.Append("</" + this.ID + ">");

			return sb.ToString();
		}

		/// <summary>
		/// sets the value of this control to the provided data.
		/// </summary>
		/// <param name="data"></param>
		public void SetData(string data) {
			// Matching is by visible text, not Value, and is exact; the last match wins, and with
			// no match the previous selection stays.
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
			// Index 0 is the "cleared" state, so the first item should be the blank or default
			// choice; an empty list throws.
			this.SelectedIndex = 0;
		}

		/// <summary>
		/// Returns a fully represented XPath to this objects location
		/// </summary>
		/// <returns>a String object containing a full XPath to this objects, including a reference to its parent pathing</returns>
		public string ToXPathPredicate(string prependValue) {
			StringBuilder sb = new StringBuilder();
	
			// An item whose text is empty means "no filter", so put a blank first item to allow
			// searching on other fields only.
			if (! this.SelectedItem.Text.Equals("")) {
				// the value of the control has been set, we should query for it
				sb.Append(prependValue);
				sb.Append(PATH_SEPARATOR);
				sb.Append(this.ID);
				sb.Append("=");
				sb.Append(QuoteLiteral(this.SelectedItem.Text));
			}

			return sb.ToString();
		}

		private static string QuoteLiteral(string value) {
			// XPath literals cannot escape quotes: double quotes are used by default, single
			// quotes when the value holds a double quote.
			if (value.IndexOf("\"") < 0) {
				return "\"" + value + "\"";
			}
			if (value.IndexOf("'") < 0) {
				return "'" + value + "'";
			}
			// A value holding both quote kinds is split at each double quote and joined with
			// concat; for a"b'c this gives concat("a", '"', "b'c").
			return "concat(\"" + value.Replace("\"", "\", '\"', \"") + "\")";
		}
	}
}
