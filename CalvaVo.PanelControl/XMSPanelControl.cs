using System;
using System.Xml;
using System.Text;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CalvaVo.PanelControl {
	/// <summary>
	/// A panel control which is designed to be a minor adjustment to the ASP.NET component Panel.
	/// 
	/// This was designed to work in conjunction with XMS. It is intended to show where it is receiving data
	/// </summary>
	[ToolboxData("<{0}:XMSPanelControl runat=server></{0}:XMSPanelControl>"),
	 DefaultProperty("TabIndex")]
	public class XMSPanelControl : Panel, XMSControl {
		private static string PATH_SEPARATOR = "/";
		private string machineName;
		private int port;
		private string userName;
		private string password;

		/// <summary>
		/// An attribute specifying which machine to connect to.
		/// </summary>
		[Category("Text"), Description("The Machine Name of the XMS instance to connect to")]
		public string MachineName {
			get {
				return machineName;
			}
			set {
				machineName = value;
			}
		}

		/// <summary>
		/// An attribute specifying which port number to connect to.
		/// </summary>
		[Category("int"), Description("The port number of the XMS instance to connect to")]
		public int Port {
			get {
				return port;
			}
			set {
				port = value;
			}
		}

		/// <summary>
		/// An attribute specifying which user name to use.
		/// </summary>
		[Category("Text"), Description("The User Name for the XMS instance to connect to")]
		public string UserName {
			get {
				return userName;
			}
			set {
				userName = value;
			}
		}

		/// <summary>
		/// An attribute specifying which password to use.
		/// </summary>
		[Category("Text"), Description("The Password for the XMS instance to connect to")]
		public string Password {
			get {
				return password;
			}
			set {
				password = value;
			}
		}

		public void populatePanel(string results, int record, XMSPanelControl panel) {
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(results);

			// The record is taken from the second child of the document, as in the private overload
			// below, which skips a leading node such as an XML declaration.
			XmlNode recordNode = doc.ChildNodes[1].ChildNodes[record];
			populateFields(recordNode, panel);
		}

		private void populatePanel(XmlDocument doc, int recordNumber) {
			// The index counts every child node, text and comments included, and an index past the
			// end gives null, which populateFields then ignores.
			XmlNode recordNode = doc.ChildNodes[1].ChildNodes[recordNumber];
			populateFields(recordNode, this);
		}

		private void populateFields(XmlNode thisNode, Control parentControl) {
			// A grid takes the whole record subtree as raw XML and builds its own DataSet, so
			// recursion stops here.
			if (parentControl is XMSPanelDataGrid) {
				populateControl(parentControl, thisNode.InnerXml);
			} else if (thisNode != null && thisNode.HasChildNodes) {
				foreach (XmlNode n in thisNode.ChildNodes) {
					// we should never need to find our own ID (check it), so skip this overhead
					populateFields(n, (((parentControl != null) && (parentControl.ID.Equals(n.Name))) ? parentControl : findControl(parentControl, n.Name)));
				}
			} else if (thisNode != null && parentControl != null) {
				// Leaf nodes, mostly text nodes, hand their Value to the control matched for their
				// parent element.
				populateControl(parentControl, thisNode.Value);
			}			
		}

		private Control findControl(Control parentControl, string name) {
			Control foundControl = null;

			if (parentControl != null) {

				foundControl = parentControl.FindControl(name);
				// Names beginning with "#" are node names such as "#text", which match no control
				// ID; the parent is returned so the text lands in the control found for the
				// enclosing element.
				if ( ! name.StartsWith("#") ) {
					// do not descend any non-buildable controls
					if (foundControl == null) {
						foreach (Control control in parentControl.Controls) {
							// Depth-first search through controls that are not naming containers;
							// the first match wins, so duplicate IDs in sibling branches resolve
							// to the earlier one.
							foundControl = findControl(control,name);
							if (foundControl != null) {
								break;
							}
						}
					}
				} else {
					// use the cloned implementation
					foundControl = parentControl;
				}
			}

			return foundControl;
		}

		private void populateControl(Control thisControl, string data) {
			if (thisControl is XMSControl) {
				((XMSControl)thisControl).SetData(data);
			}
		}
		
		/// <summary>
		/// This method traverses the controls children collection and builds a query string to send to XMS.
		/// </summary>
		/// <param name="query">the current query as built by the pervious traversals</param>
		/// <param name="panel">the panel object on which to traverse up from</param>
		/// <returns>the built query string</returns>
		public string buildQueryString(string query, XMSPanelControl panel) {
			return buildQueryString(query, panel, 0);
		}

		/// <summary>
		/// This method traverses the controls children collection and builds a query string to send to XMS.
		/// </summary>
		/// <param name="query">the current query as built by the pervious traversals</param>
		/// <param name="panel">the panel object on which to traverse up from</param>
		/// <param name="depth">the current depth of the XML traversal</param>
		/// <returns>the built query string</returns>
		public string buildQueryString(string query, XMSPanelControl panel, int depth) {
			// The query is always rooted at /ND/<panel ID>; the incoming query and depth are not
			// used, so nested panel calls do not add to each other.
			StringBuilder sb = new StringBuilder("/ND/");
			sb.Append(panel.ID);
			sb.Append("[");
			// Passing "root" gives child predicates the prefix ".", so they begin with "./"
			// relative to the panel element.
			sb.Append(panel.ToXPathPredicate("root"));
			sb.Append("]");

			return sb.ToString();
		}

		private string traverseQueryControl(string query, Control parentControl, int depth) {

			foreach (Control control in parentControl.Controls) {
				if (control is XMSPanelControl) {
					query = buildQueryString(query, (XMSPanelControl) control, depth + 1);
				} else {
					query = traverseQueryControl(query, control, depth);
				}
			}
			return query;
		}

		private void traverseClearControl(Control parentControl) {
			foreach (Control control in parentControl.Controls) {
				if (control is XMSControl) {
					((XMSControl) control).Clear();
				} else {
					this.traverseClearControl(control);
				}
			}			
		}

		/// <summary>
		/// Clears the display fields of this panel recursively.
		///
		/// Also clears the display fields of child XMSPanelControls 
		/// </summary>
		public void Clear() {
			this.Clear(this);
		}

		/// <summary>
		/// Clears the display fields of this panel and all XMSControl implementing child controls recursively.
		/// 
		/// Also clears the display fields of child XMS controls
		/// </summary>
		/// <param name="panel">the panel to clear</param>
		public void Clear(XMSPanelControl panel) {
			foreach (Control control in panel.Controls) {
				// XMSControl children, nested panels included, clear themselves; other controls
				// are searched for XMSControls deeper down.
				if (control is XMSControl) {
					((XMSControl) control).Clear();
				} else if (control.HasControls()){
					this.traverseClearControl(control);
				} // end if-else
			} //end for-each child
		}

		/// <summary>
		/// This method traverses the controls children collection, and converts XMSControls
		/// </summary>
		/// <returns>a stringbuilder representation of all controls traversed</returns>
		public string ToXML() {
			StringBuilder sb = new StringBuilder();

			sb.Append("<");
			sb.Append(this.ID);
			// Children follow with no wrapper element for plain containers, so only XMSControls
			// shape the output tree.
			sb.Append(">\n");
			foreach (Control control in this.Controls) {
				if (control is XMSControl) {
					sb.Append(((XMSControl) control).ToXML());
				} else {
					sb.Append(traverseNonXMSControl(control));
				}
			}
			sb.Append("</" + this.ID + ">\n");

			return sb.ToString();
		}

		private string traverseNonXMSControl(Control parentControl) {
			StringBuilder sb = new StringBuilder();

			foreach (Control control in parentControl.Controls) {
				if (control is XMSControl) {
					sb.Append(((XMSControl) control).ToXML());
				} else {
					sb.Append(traverseNonXMSControl(control));
				}
			}			

			return sb.ToString();
		}


		/// <summary>
		/// Sets up the display for this panel.
		/// </summary>
		/// <param name="data">a string of XML messages send from XMS</param>
		public void SetData(string data) {
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			// With null data the document stays empty and populatePanel then fails at
			// ChildNodes[1], so callers should pass real XML.
			if (data != null) {
				doc.LoadXml(data);
			}
				setData(doc);
		}

		/// <summary>
		/// Sets up the display for this panel.
		/// </summary>
		/// <param name="doc">an XmlDocument containing the nodes to fill this panel with</param>
		public void setData(XmlDocument doc) {
			populatePanel(doc, 0);
		}

		/// <summary>
		/// Sets up the display for this panel.
		/// </summary>
		/// <param name="data">a string of XML messages send from XMS</param>
		/// <param name="recordNumber">the record number to fill the panel with</param>
		public void setData(string data, int recordNumber) {
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			if (data != null) {
				doc.LoadXml(data);
			}
			setData(doc, recordNumber);
		}

		/// <summary>
		/// Sets up the display for this panel.
		/// </summary>
		/// <param name="doc">an XmlDocument containing the nodes to fill this panel with</param>
		/// <param name="recordNumber">the record number to fill the panel with</param>
		public void setData(XmlDocument doc, int recordNumber) {
			populatePanel(doc, recordNumber);
		}
		
		/// <summary>
		/// Returns a fully represented XPath to this objects location
		/// </summary>
		/// <returns>a String object containing a full XPath to this objects, including a reference to its parent pathing</returns>
		public string ToXPathPredicate(string prependValue) {
			string predicate = "";
			StringBuilder result = new StringBuilder();
			// A nested panel prefixes its children's paths with its own ID, so a text box inside
			// panel P yields "P/Field=..." under the outer panel.
			prependValue = (prependValue.Equals("root") ? ".": this.ID);
			
			foreach (Control child in this.Controls) {
				if (child is XMSControl) {
					predicate = ((XMSControl) child).ToXPathPredicate(prependValue);		
					// " and " is added only when both sides are non-empty, so empty fields add no
					// dangling connectors.
					if (predicate.Length > 0 && result.Length > 0) {
						result.Append(" and ");
					}
					result.Append(predicate);
				} else {
					predicate = this.traverseNonXMSControlForXPath(child, prependValue);
					if (predicate.Length > 0 && result.Length > 0) {
						result.Append(" and ");
					}
					result.Append(predicate);
				}
			}
			
			return result.ToString();
		}
		
		private string traverseNonXMSControlForXPath(Control parentControl, string prependValue) {
			string predicate;
			StringBuilder result = new StringBuilder();

			foreach (Control child in parentControl.Controls) {
				if (child is XMSControl) {
					// When a root prefix reaches a non-XMSControl container, each child uses its
					// own ID as the prefix instead.
					predicate = ((XMSControl) child).ToXPathPredicate(prependValue.Equals("root") ? child.ID : prependValue);
				} else {
					predicate = traverseNonXMSControlForXPath(child, prependValue);
				}
				if (predicate.Length > 0 && result.Length > 0) {
					result.Append(" and ");
				}
				result.Append(predicate);
			}
			return result.ToString();
		}
		
	}
}
