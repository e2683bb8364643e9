namespace GameCore.UI.Common
{
	/// <summary>
	/// Marks a panel script: PanelPool registers the direct children of the UI camera that carry one
	/// under the script's type name.
	/// </summary>
	public interface UIRootNode
	{
	}
}
