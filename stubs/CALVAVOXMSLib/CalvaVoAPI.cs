// Stand-in for CALVAVOXMSLib, the client library of the XML document server, which can't be had here.
// It does the server's work in-process with System.Xml: the stored documents live as long as the
// process and are shared by every client; connecting and logging in check nothing.
using System;
using System.Collections.Generic;
using System.Security;
using System.Xml;
using System.Xml.XPath;

namespace CALVAVOXMSLib {
	public interface CalvaVoAPI {
		void connectToCalvaVoXMS(string machineName, int port, string language, string encoding, string x);
		string login(string userName, string password);
		string storeXML(string xml, string a, string b);
		string queryXML(string xpath);
		string modifyXML(string xpath, string xml);
		string deleteXML(string xpath);
	}

	public class CalvaVoAPIClass : CalvaVoAPI {
		private static List<XmlDocument> documents = new List<XmlDocument>();
		private static int lastDocID = 0;

		public void connectToCalvaVoXMS(string machineName, int port, string language, string encoding, string x) {
			// The documents are held in this process, so there is nothing to connect to.
		}

		public string login(string userName, string password) {
			return Guid.NewGuid().ToString();
		}

		public string storeXML(string xml, string a, string b) {
			lock (documents) {
				try {
					XmlDocument doc = Load("<ND><MetaData><DocID>" + (lastDocID + 1) + "</DocID></MetaData>" + xml + "</ND>");
					documents.Add(doc);
					lastDocID++;
					return Answer("<DocID>" + lastDocID + "</DocID>");
				} catch (XmlException e) {
					return Error(e);
				}
			}
		}

		public string queryXML(string xpath) {
			lock (documents) {
				try {
					string found = "";
					foreach (XmlDocument doc in documents) {
						foreach (XmlNode node in doc.SelectNodes(xpath)) {
							found += node.OuterXml;
						}
					}
					return Answer(found);
				} catch (XPathException e) {
					return Error(e);
				}
			}
		}

		public string modifyXML(string xpath, string xml) {
			lock (documents) {
				try {
					XmlDocument source = Load(xml);
					int count = 0;
					foreach (XmlDocument doc in documents) {
						foreach (XmlNode node in Select(doc, xpath)) {
							XmlNode replacement = SamePath(node, source);
							if (replacement != null && node.ParentNode != null) {
								node.ParentNode.ReplaceChild(doc.ImportNode(replacement, true), node);
								count++;
							}
						}
					}
					return Answer("<count>" + count + "</count>");
				} catch (Exception e) when (e is XmlException || e is XPathException) {
					return Error(e);
				}
			}
		}

		public string deleteXML(string xpath) {
			lock (documents) {
				try {
					int count = 0;
					foreach (XmlDocument doc in documents.ToArray()) {
						foreach (XmlNode node in Select(doc, xpath)) {
							if (node == doc.DocumentElement) {
								documents.Remove(doc);
							} else if (node.ParentNode != null) {
								node.ParentNode.RemoveChild(node);
							} else {
								continue;
							}
							count++;
						}
					}
					return Answer("<count>" + count + "</count>");
				} catch (XPathException e) {
					return Error(e);
				}
			}
		}

		// The nodes are read before any is changed, as the list that SelectNodes gives is read lazily.
		private static List<XmlNode> Select(XmlDocument doc, string xpath) {
			List<XmlNode> nodes = new List<XmlNode>();
			foreach (XmlNode node in doc.SelectNodes(xpath)) {
				nodes.Add(node);
			}
			return nodes;
		}

		// Finds in source the first element whose path of element names from the root is that of node.
		private static XmlNode SamePath(XmlNode node, XmlDocument source) {
			if (node.ParentNode is XmlDocument) {
				return source.DocumentElement != null && source.DocumentElement.Name == node.Name ? source.DocumentElement : null;
			}
			XmlNode parent = node.ParentNode == null ? null : SamePath(node.ParentNode, source);
			return parent == null ? null : parent[node.Name];
		}

		private static XmlDocument Load(string xml) {
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(xml);
			return doc;
		}

		private static string Answer(string body) {
			return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><result>" + body + "</result>";
		}

		// A bad request is answered inside the result, as the server does; the message is wrapped
		// in an element of its own so that a panel filled from the answer finds no control for it.
		private static string Error(Exception e) {
			return Answer("<error><message>" + SecurityElement.Escape(e.Message) + "</message></error>");
		}
	}
}
