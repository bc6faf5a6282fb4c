/*
 * Holds help topic file names for tree items and pages as static strings.
 */
namespace MasterOpc_Gui
{
	/// <summary>
	/// Summary description for HelpIDs.
	/// </summary>
	public class HelpIDs
	{
		/// <summary>
		/// The fields are static and not readonly, so any code can reassign a topic at run time for
		/// every user of the class; the empty constructor adds nothing.
		/// </summary>
		public static string treeItemHost = "device.htm";
		public static string centerPageMessages = "massage.htm";
		public static string treeItemGroup = "group.htm";
		public static string rightPageRoot = "svoystva_OPC_servera.htm";
		public static string rightPageItem = "svoystva_peremennyh.htm";
		public static string centerPageVariables = "zak_peremennye.htm";
		public static string rightPageGroup = "Svoystva_gr_per.htm";
		public static string rightPageHost = "svoystva_ustroystv.htm";
		public static string treeItemRoot = "intro.htm";
		public static string centerPageDebugInfo = "zak_kadry.htm";

		#region HelpIDs() Constructor 
		public HelpIDs()
		{
		} 
		#endregion HelpIDs() Constructor
	}
}
