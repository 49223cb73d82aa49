using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;

namespace CalvaVo.PanelControl {
	/// <summary>
	/// A data grid specific for use with XMS messages.
	/// </summary>
	[DefaultProperty("Text"), ToolboxData("<{0}:XMSPanelDataGrid runat=server></{0}:XMSPanelDataGrid>")]
	public class XMSPanelDataGrid : DataGrid, XMSControl
	{
		private string rowName = "DataRow";
		private string datasetName = "NewDataSet";

		/// <summary>
		/// The name of the DataRow, which contains all data for a single row response
		/// </summary>
		[Category("Text"), Description("The name of the DataRow element.")]
		public string RowName {
			get {
				return rowName;
			}
			set {
				rowName = value;
			}
		}

		/// <summary>
		/// The name of the DataSet
		/// </summary>
		[Category("Text"), Description("The name of the DataSet.")]
		public string DataSetName {
			get {
				return datasetName;
			}
			set {
				datasetName = value;
			}
		}

		/// <summary>
		/// Returns the to xml.
		/// </summary>
		/// <returns>The to xml.</returns>
		public string ToXML() {
			StringBuilder sb = new StringBuilder();
			DataSet ds = (DataSet) this.DataSource;
			// Throws if DataSource is not a DataSet; Clear sets it to null, so call SetData before
			// ToXML.
			XmlDataDocument xdoc = new XmlDataDocument(ds);
			XmlNode table = xdoc.FirstChild;

			if (table != null) {
				sb.Append("<" + this.ID + ">");
				// Only the inner XML of the first node goes out, so the DataSet's own root element
				// is swapped for the grid ID.
				sb.Append(table.InnerXml);
				sb.Append("</" + this.ID + ">");
			}

			return sb.ToString();
		}
		
		/// <summary>
		/// Sets up the display for this panel.
		/// </summary>
		/// <param name="data">a string of XML messages which define a record</param>
		public void SetData(string data) {
			DataSet ds = new DataSet(DataSetName);
			StringReader xmlReader;
		
			string dataStart = "<" + DataSetName + ">";
			string dataEnd = "</" + DataSetName + ">";
			// The record fragment can have many sibling rows and no single root, so it is wrapped
			// in a DataSetName element to give ReadXml a well-formed document.
			xmlReader = new StringReader(dataStart + data + dataEnd);
			XmlTextReader reader = new XmlTextReader(xmlReader);
			reader.XmlResolver = null;
			ds.ReadXml(reader);

			this.DataSource = ds;
			this.DataBind();
		}

		/// <summary>
		/// Returns a fully represented XPath to this objects location
		/// </summary>
		/// <returns>a String object containing a full XPath to this objects, including a reference to its parent pathing</returns>
		public string ToXPathPredicate(string prependValue) {
			return "";
		}

		/// <summary>
		/// Clears the display fields.
		/// </summary>
		public void Clear() {
			this.DataSource = null;
			this.DataBind();
		}
	}
}
