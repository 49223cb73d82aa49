using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Text;

namespace CalvaVo.PanelControl {
	/// <summary>
	/// A panel text box designed to abstract away much of the portions of an XTS transaction.
	/// </summary>
	[DefaultProperty("Text"), ToolboxData("<{0}:XMSPanelTextBox runat=server></{0}:XMSPanelTextBox>")]
	public class XMSPanelTextBox : TextBox, XMSControl
	{
		private static string PATH_SEPARATOR = "/";

		/// <summary>
		/// Get the XML which represents the value(s) for this text box
		/// </summary>
		/// <returns>an XML snippet</returns>
		public string ToXML() {
			StringBuilder sb = new StringBuilder();

			sb.Append("<");
			sb.Append(this.ID);
			sb.Append(">");
			// Text is encoded so & and < do not break the XML; it comes back decoded when the
			// server's XML is parsed in SetData.
			sb.Append(HttpUtility.HtmlEncode(this.Text));
			sb.Append("</");
			sb.Append(this.ID);
			sb.Append(">");

			return sb.ToString();
		}

		/// <summary>
		/// sets the value of this control to the provided data.
		/// </summary>
		/// <param name="data"></param>
		public void SetData(string data) {
			// Null data sets an empty text box, the same as Clear.
			this.Text = data;
		}

		/// <summary>
		/// Clears the control to have no value
		/// </summary>
		public void Clear() {
			this.Text = "";
		}

		/// <summary>
		/// Returns a fully represented XPath to this objects location
		/// </summary>
		/// <returns>a String object containing a full XPath to this objects, including a reference to its parent pathing</returns>
		public string ToXPathPredicate(string prependValue) {
			StringBuilder sb = new StringBuilder();
	
			// An empty box adds no condition; whitespace-only text still builds a predicate.
			if (! this.Text.Equals("")) {
				// the value of the control has been set, we should query for it
				sb.Append(prependValue);
				sb.Append(PATH_SEPARATOR);
				sb.Append(this.ID);
				sb.Append("=");
				sb.Append(QuoteLiteral(this.Text));
			}

			return sb.ToString();
		}

		/// <summary>
		/// XPath 1.0 strings have no escapes, so the quote style depends on the content; text
		/// holding both quote kinds goes through concat.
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
