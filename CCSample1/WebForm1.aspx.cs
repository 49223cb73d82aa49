/*
 * Runs an ASP.NET page that queries, stores, updates and deletes XML documents through a CalvaVo
 * XMS API object. OnInit reuses the connection and login kept in the session, or creates them from
 * the member panel's settings, before any button handler runs. Each button handler builds an XML
 * string or an XPath from the panel controls, sends it through neo, and appends the reply to
 * TextBox1 as a running log. Queries pick ND documents by the member panel's values, while update
 * and delete pick them by the MetaData panel's values.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using CalvaVo.PanelControl;

namespace CCSample1
{
	/// <summary>
	/// WebForm1 の概要の説明です。
	/// </summary>
	public class WebForm1 : System.Web.UI.Page
	{
		/// <summary>
		/// API connection shared by all handlers; OnInit sets it on every request, from the session
		/// or by connecting anew.
		/// </summary>
		protected CALVAVOXMSLib.CalvaVoAPI neo;
		protected bool init = false;
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected XMSPanelTextBox DocID;
		protected CalvaVo.PanelControl.XMSPanelControl MetaData;
		protected System.Web.UI.WebControls.Button QueryBtn;
		protected System.Web.UI.WebControls.Button ClearBtn;
		protected System.Web.UI.WebControls.Button StoreBtn;
		protected System.Web.UI.WebControls.Button UpdateBtn;
		protected System.Web.UI.WebControls.Button DeleteBtn;
		protected CalvaVo.PanelControl.XMSPanelControl memberlist;
		protected CalvaVo.PanelControl.XMSPanelControl member;
		protected System.Web.UI.WebControls.Label Label1;
		protected XMSPanelTextBox name;
		protected System.Web.UI.WebControls.Label Label2;
		protected XMSPanelTextBox tel;
		protected System.Web.UI.WebControls.Label Label3;
		protected XMSPanelTextBox company;
		protected System.Web.UI.WebControls.Label Label4;
		protected XMSPanelTextBox 部署;
		protected XMSPanelTextBox email;
		protected System.Web.UI.WebControls.Label Label5;
		protected XMSPanelTextBox fax;
		protected System.Web.UI.WebControls.Label Label6;

	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web フォーム デザイナで生成されたコード 
		protected override void OnInit(EventArgs e)
		{
			// Button handlers are attached here, before the page raises its postback events later
			// in the request.
			InitializeComponent();
			base.OnInit(e);
			// ASP.NET creates a new page object for every request, so the connection and its login
			// are kept in the session and made once for each user.
			neo = (CALVAVOXMSLib.CalvaVoAPI) Session["neo"];
			SID = (string) Session["SID"];
			init = neo != null;
			if(init==false)
			{
				neo = new CALVAVOXMSLib.CalvaVoAPIClass();
				// Connection settings are read from the member panel, so that panel must carry
				// them when a session's first request arrives.
				neo.connectToCalvaVoXMS(member.MachineName, member.Port, "ja", "UTF-8", "");
				// The login result is kept in the session next to the connection, so later
				// requests reuse both.
				SID = neo.login(member.UserName, member.Password);
				init = true;
				Session["neo"] = neo;
				Session["SID"] = SID;
			}
		}
		
		/// <summary>
		/// デザイン サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{    
			this.QueryBtn.Click += new System.EventHandler(this.QueryBtn_Click);
			this.ClearBtn.Click += new System.EventHandler(this.ClearBtn_Click);
			this.StoreBtn.Click += new System.EventHandler(this.StoreBtn_Click);
			this.UpdateBtn.Click += new System.EventHandler(this.UpdateBtn_Click);
			this.DeleteBtn.Click += new System.EventHandler(this.DeleteBtn_Click);
			this.部署.TextChanged += new System.EventHandler(this.XMSPanelTextBox1_TextChanged);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

	
		/// <summary>
		/// Login result, restored from the session in OnInit.
		/// </summary>
		protected string SID;

		private void QueryBtn_Click(object sender, System.EventArgs e)
		{
			string resultxml;
			string xpath1;
			// Matches documents whose memberlist holds a member fitting the values now in the
			// member panel; with every field empty, every document with a memberlist.
			string predicate = member.ToXPathPredicate("");
			xpath1 = "/ND[memberlist" + (predicate.Length > 0 ? "[" + predicate + "]" : "") + "]";
			resultxml = neo.queryXML(xpath1);
			// Appending rather than replacing keeps earlier replies visible in the log.
			TextBox1.Text = TextBox1.Text + resultxml + "\r\n";
			// Both panels are filled from the same reply, so the member and metadata fields show
			// the matched result.
			member.setData(resultxml, 0);
			MetaData.setData(resultxml, 0);
		}

		private void ClearBtn_Click(object sender, System.EventArgs e)
		{
			member.Clear(member);
			MetaData.Clear(MetaData);
			TextBox1.Text="";
		}

		private void StoreBtn_Click(object sender, System.EventArgs e)
		{
			// The whole memberlist panel is serialized and stored as a new document.
			string doc1xml = memberlist.ToXML();
			string resultxml = neo.storeXML(doc1xml, "", "");
			TextBox1.Text = TextBox1.Text + resultxml + "\r\n";
		}

		private void UpdateBtn_Click(object sender, System.EventArgs e)
		{
			string xpath2;
			// With a MetaData predicate P, built relative to /ND/MetaData, the path is
			// /ND[P]/memberlist/member. The brackets are written even when P is empty, so MetaData
			// must hold values that give a predicate.
			xpath2 = "/ND[" + MetaData.ToXPathPredicate("/ND/MetaData") + "]/memberlist/member";
			TextBox1.Text = TextBox1.Text + xpath2 + "\r\n";
			// The replacement is wrapped in ND, the same root element the path starts from.
			string doc2xml = "<ND>" + memberlist.ToXML() + "</ND>";
			string resultxml2 = neo.modifyXML(xpath2, doc2xml);
			TextBox1.Text = TextBox1.Text + resultxml2 + "\r\n";
		}

		private void DeleteBtn_Click(object sender, System.EventArgs e)
		{
			string deletepath;
			// Uses the same predicate as the update, but targets whole ND documents rather than
			// their members.
			deletepath = "/ND[" + MetaData.ToXPathPredicate("/ND/MetaData") + "]";
			string resultdelxml = neo.deleteXML(deletepath);
			TextBox1.Text = TextBox1.Text + resultdelxml + "\r\n";
		}

		private void XMSPanelTextBox1_TextChanged(object sender, System.EventArgs e)
		{
		
		}

	}
}
