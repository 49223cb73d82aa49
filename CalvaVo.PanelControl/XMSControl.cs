namespace CalvaVo.PanelControl {
	/// <summary>
	/// This is the interface to follow if you want to create a new Web Control for use with XMS and with this panel framework.
	/// </summary>
	public interface XMSControl
	{
		/// <summary>
		/// The element name should be the control ID so that populating can find the control by
		/// name.
		/// </summary>
		string ToXML();

		void SetData(string data);

		/// <summary>
		/// Return an empty string when the control's value should not filter the search.
		/// </summary>
		string ToXPathPredicate(string prependValue);
		
		void Clear();
	}
}
