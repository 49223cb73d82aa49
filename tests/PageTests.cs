/*
 * Each test gets a fresh copy of the page, because the constructor downloads it again for every
 * test. Click then posts that copy back, and html keeps the newest response, which Field and Log
 * read. The random name gives every test its own stored member. That way, a query by name finds
 * only the document that the same test stored, not one left by another test.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests {
	// Drives WebForm1 on the running site (site.sh starts it) as a browser does: each click posts
	// the form back with its hidden fields, the typed fields and the clicked button's name.
	public class PageTests {
		private static readonly string Url = Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080/WebForm1.aspx";
		// A text field as the page renders it, its value group first; the field's name follows.
		private const string TextInput = "<input type=\"text\"(?: value=\"([^\"]*)\")? name=\"";
		private string html;
		private string name = "member-" + Guid.NewGuid().ToString("N");

		public PageTests() {
			using (WebClient client = new WebClient { Encoding = Encoding.UTF8 }) {
				html = client.DownloadString(Url);
			}
		}

		/// <summary>
		/// Hidden fields such as view state and the rendered text fields are copied first. The
		/// caller's pairs then override them, so fieldsAndValues must alternate names and values
		/// and have an even length. TextBox1 is a textarea, not an input, so its text is copied
		/// from Log.
		/// </summary>
		private void Click(string button, params string[] fieldsAndValues) {
			NameValueCollection form = new NameValueCollection();
			foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\"")) {
				form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
			}
			foreach (Match m in Regex.Matches(html, TextInput + "([^\"]+)\"")) {
				form[m.Groups[2].Value] = WebUtility.HtmlDecode(m.Groups[1].Value);
			}
			form["TextBox1"] = Log();
			for (int i = 0; i < fieldsAndValues.Length; i += 2) {
				form[fieldsAndValues[i]] = fieldsAndValues[i + 1];
			}
			// The clicked button's name is sent with itself as its value; this marks which button
			// the postback came from.
			form[button] = button;
			using (WebClient client = new WebClient()) {
				html = Encoding.UTF8.GetString(client.UploadValues(Url, form));
			}
		}

		private string Field(string id) {
			// A field rendered with no value attribute leaves group 1 empty, so it reads as "".
			Match m = Regex.Match(html, TextInput + id + "\"");
			Assert.True(m.Success, id + " is not on the page");
			return WebUtility.HtmlDecode(m.Groups[1].Value);
		}

		private string Log() {
			// A newline right after the opening textarea tag is dropped, as browsers do.
			return WebUtility.HtmlDecode(Regex.Match(html, "<textarea[^>]*name=\"TextBox1\"[^>]*>\r?\n?(.*?)</textarea>", RegexOptions.Singleline).Groups[1].Value);
		}

		private void StoreAndFind() {
			Click("StoreBtn", "name", name, "tel", "1", "company", "Acme", "部署", "営業");
			Click("ClearBtn");
			// The query matches by name and tel and fills the remaining fields and DocID from the
			// stored document.
			Click("QueryBtn", "name", name, "tel", "1");
		}

		[Fact]
		public void Store_then_Query_by_name_and_tel_fills_the_fields_and_DocID() {
			StoreAndFind();
			Assert.Equal("Acme", Field("company"));
			Assert.Equal("営業", Field("部署"));
			Assert.NotEqual("", Field("DocID"));
		}

		[Fact]
		public void Update_changes_the_stored_member_of_that_DocID() {
			StoreAndFind();
			// The page still holds the DocID from the query, so the update acts on that document.
			Click("UpdateBtn", "company", "Other");
			Click("ClearBtn");
			Click("QueryBtn", "name", name);
			Assert.Equal("Other", Field("company"));
		}

		[Fact]
		public void Delete_removes_the_document_of_that_DocID() {
			StoreAndFind();
			Click("DeleteBtn");
			Click("ClearBtn");
			Click("QueryBtn", "name", name);
			Assert.Equal("", Field("DocID"));
			Assert.Equal("", Field("company"));
		}

		[Fact]
		public void Clear_empties_the_fields_and_the_log() {
			// Storing writes to the log, which makes the later check of an emptied log meaningful.
			Click("StoreBtn", "name", name, "DocID", "7");
			Assert.NotEqual("", Log());
			Click("ClearBtn");
			Assert.Equal("", Field("name"));
			Assert.Equal("", Field("DocID"));
			Assert.Equal("", Log());
		}

		[Fact]
		public void Query_with_every_field_empty_fills_the_fields_from_a_stored_document() {
			Click("StoreBtn", "name", name);
			Click("ClearBtn");
			// With no field filled the query has no conditions; it must not return an error, and
			// this test's own stored document guarantees there is a match.
			Click("QueryBtn");
			Assert.DoesNotContain("<error>", Log());
			Assert.NotEqual("", Field("DocID"));
		}
	}
}
