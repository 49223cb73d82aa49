/*
 * These tests build panel trees on a bare Page so that page.FindControl reaches nested controls by
 * ID. They check each direction of the panel's XML handling: ToXML and the XPath query builders
 * turn control values into XML, while setData, populatePanel and Clear write values back into the
 * controls. A new Page is made for each test instance, so trees from different tests never meet.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using CalvaVo.PanelControl;
using Xunit;

namespace Tests {
	public class PanelTests {
		private Page page = new Page();

		// Panel P as a page holds it: every kind of control, a nested panel and a text box inside
		// a plain container.
		private XMSPanelControl Fill() {
			XMSPanelControl panel = Add(page, new XMSPanelControl { ID = "P" });
			Add(panel, new XMSPanelTextBox { ID = "name", Text = "A&B" });
			Add(panel, new XMSPanelCheckBox { ID = "ok", Checked = true });
			XMSPanelDropDownList dept = Add(panel, new XMSPanelDropDownList { ID = "dept" });
			dept.Items.Add("");
			dept.Items.Add("Sales");
			dept.SelectedIndex = 1;
			XMSPanelRadioButtonList rank = Add(panel, new XMSPanelRadioButtonList { ID = "rank" });
			rank.Items.Add("");
			rank.Items.Add("High");
			rank.SelectedIndex = 1;
			Add(panel, new XMSPanelDataGrid { ID = "rows" }).SetData("<DataRow><a>1</a></DataRow>");
			// Sub is a panel of its own, so it becomes a nested element holding note.
			Add(Add(panel, new XMSPanelControl { ID = "sub" }), new XMSPanelTextBox { ID = "note", Text = "n" });
			// Box is a plain Panel and adds no element; its text box inner appears directly under
			// P.
			Add(Add(panel, new Panel { ID = "box" }), new XMSPanelTextBox { ID = "inner", Text = "in" });
			return panel;
		}

		private static T Add<T>(Control parent, T child) where T : Control {
			parent.Controls.Add(child);
			return child;
		}

		private string Text(string id) {
			return ((TextBox) page.FindControl(id)).Text;
		}

		[Fact]
		public void ToXML_turns_every_control_into_an_element() {
			// Text is escaped (A&B becomes A&amp;B), a checked box gives TRUE and a list gives its
			// selected item's text. Each panel element starts with a newline and is followed by
			// one.
			Assert.Equal("<P>\n<name>A&amp;B</name><ok>TRUE</ok><dept>Sales</dept><rank>High</rank>"
				+ "<rows><DataRow><a>1</a></DataRow></rows><sub>\n<note>n</note></sub>\n<inner>in</inner></P>\n", Fill().ToXML());
		}

		[Fact]
		public void ToXPathPredicate_skips_empty_fields_and_quotes_both_quote_kinds_through_concat() {
			XMSPanelControl panel = Add(page, new XMSPanelControl { ID = "P" });
			Add(panel, new XMSPanelTextBox { ID = "tel", Text = "" });
			Add(panel, new XMSPanelCheckBox { ID = "ok" });
			Add(panel, new XMSPanelRadioButtonList { ID = "rank" }).Items.Add("High");
			Add(panel, new XMSPanelTextBox { ID = "name", Text = "a\"b'c" });
			// The empty tel, the unchecked box and the list with no selection are all left out, so
			// only name is in the predicate.
			string predicate = panel.ToXPathPredicate("");
			// A value that holds both quote kinds fits in no single XPath literal, so it is split
			// at the double quote and rejoined with concat.
			Assert.Equal("P/name=concat(\"a\", '\"', \"b'c\")", predicate);
			Assert.Contains("<rank></rank>", panel.ToXML());
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<ND><P><name>a\"b'c</name></P></ND>");
			// Evaluating the predicate with System.Xml shows that the quoting really matches the
			// stored text.
			Assert.Single(doc.SelectNodes("/ND[" + predicate + "]"));
		}

		/// <summary>
		/// The result holds two records, so index 1 picks the second ND.
		/// </summary>
		private const string Result = "<?xml version=\"1.0\"?><R><ND><P><name>N0</name></P></ND>"
			+ "<ND><P><name>N1</name><ok>FALSE</ok><dept>Sales</dept><rank>High</rank><sub><note>N</note></sub><inner>I1</inner></P></ND></R>";

		[Fact]
		public void setData_fills_each_control_by_its_ID_from_the_chosen_record() {
			XMSPanelControl panel = Fill();
			((ListControl) page.FindControl("dept")).SelectedIndex = 0;
			((ListControl) page.FindControl("rank")).SelectedIndex = 0;
			panel.setData(Result, 1);
			Assert.Equal("N1", Text("name"));
			Assert.False(((CheckBox) page.FindControl("ok")).Checked);
			Assert.Equal("Sales", ((ListControl) page.FindControl("dept")).SelectedItem.Text);
			Assert.Equal("High", ((ListControl) page.FindControl("rank")).SelectedItem.Text);
			Assert.Equal("N", Text("note"));
			Assert.Equal("I1", Text("inner"));
		}

		[Fact]
		public void populatePanel_takes_the_record_after_the_XML_declaration() {
			XMSPanelControl panel = Fill();
			panel.populatePanel(Result, 1, panel);
			Assert.Equal("N1", Text("name"));
		}

		[Fact]
		public void Clear_empties_the_fields() {
			XMSPanelControl panel = Fill();
			panel.Clear();
			Assert.Equal("", Text("name"));
			Assert.False(((CheckBox) page.FindControl("ok")).Checked);
			Assert.Equal("", ((ListControl) page.FindControl("dept")).SelectedItem.Text);
			Assert.Equal("", Text("note"));
		}

		[Fact]
		public void Clear_reaches_controls_inside_a_plain_container() {
			Fill().Clear();
			Assert.Equal("", Text("inner"));
		}

		[Fact]
		public void buildQueryString_selects_the_panel_in_the_document_that_it_stored() {
			XMSPanelControl panel = Fill();
			XmlDocument doc = new XmlDocument();
			// The panel is wrapped in ND the way a stored document holds it; the query built from
			// the same values must select exactly one node there.
			doc.LoadXml("<ND>" + panel.ToXML() + "</ND>");
			Assert.Single(doc.SelectNodes(panel.buildQueryString("", panel)));
		}

		[Fact]
		public void DataGrid_shows_the_rows_of_its_XML_and_gives_them_back() {
			XMSPanelDataGrid grid = Add(page, new XMSPanelDataGrid { ID = "rows" });
			string rows = "<DataRow><a>1</a><b>x</b></DataRow><DataRow><a>2</a><b>y</b></DataRow>";
			// Each DataRow becomes one grid item, and ToXML wraps the rows again in an element
			// named by the grid's ID.
			grid.SetData(rows);
			Assert.Equal(2, grid.Items.Count);
			Assert.Equal("<rows>" + rows + "</rows>", grid.ToXML());
		}
	}
}
