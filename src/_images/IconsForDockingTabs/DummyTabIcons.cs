namespace MasterOpc_Gui._images.IconsForDockingTabs
{
	/// <summary>
	/// Marks the namespace of the embedded tab icons and the default dock layout.
	/// </summary>
	public class DummyTabIcons
	{
	}
}
