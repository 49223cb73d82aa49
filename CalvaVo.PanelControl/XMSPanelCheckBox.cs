using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Text;

namespace CalvaVo.PanelControl {
	/// <summary>
	/// A panel check box designed to abstract away much of the portions of an XTS transaction.
	/// </summary>
	[DefaultProperty("Text"), ToolboxData("<{0}:XMSPanelCheckBox runat=server></{0}:XMSPanelCheckBox>")]
	public class XMSPanelCheckBox : CheckBox, XMSControl
	{
		private static string PATH_SEPARATOR = "/";

		/// <summary>
		/// Get the XML which represents the value(s) for this check box
		/// </summary>
		/// <returns>an XML snippet</returns>
		public string ToXML() {
			StringBuilder sb = new StringBuilder();

			// The element name is the control ID, so ToXML and SetData only round-trip when the
			// server uses the same name for this field.
			sb.Append("<" + this.ID + ">");
			if (this.Checked)
				sb.Append("TRUE");
			else
				sb.Append("FALSE");
			sb.Append("</" + this.ID + ">");

			return sb.ToString();
		}

		/// <summary>
		/// sets the value of this control to the provided data.
		/// </summary>
		/// <param name="data"></param>
		public void SetData(string data) {
			// Only the exact, case-sensitive text "TRUE" checks the box; "true", "1" or any other
			// value leaves it unchecked, and null data throws.
			Checked = data.Equals("TRUE");
		}

		/// <summary>
		/// Clears the control to have no value
		/// </summary>
		public void Clear() {
			Checked = false;
		}

		/// <summary>
		/// Returns a fully represented XPath to this objects location
		/// </summary>
		/// <returns>a String object containing a full XPath to this objects, including a reference to its parent pathing</returns>
		public string ToXPathPredicate(string prependValue) {
			StringBuilder sb = new StringBuilder();
	
			// An unchecked box adds no condition, so a search can never ask for FALSE values;
			// unchecked means "don't care".
			if (this.Checked) {
				// the value of the control has been set, we should query for it
				sb.Append(prependValue);
				sb.Append(PATH_SEPARATOR);
				sb.Append(this.ID);
				sb.Append("=\"TRUE\"");
			}

			return sb.ToString();
		}
	}
}
