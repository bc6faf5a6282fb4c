using System;

namespace MasterOpc_Gui
{
	/// <summary>
	/// A page on the right that shows the selected tree object (values, messages, frames).
	/// </summary>
	public interface IRightPage
	{
		object SelectedObject { get; set; }
		string HelpTopicPath { get; }
		Guid Id { get; }
		string PageName { get; }
	}
}
