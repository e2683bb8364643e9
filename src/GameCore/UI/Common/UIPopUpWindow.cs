namespace GameCore.UI.Common
{
	/// <summary>
	/// Marks a popup window script: PanelPool keeps such panels in its popup map.
	/// </summary>
	public interface UIPopUpWindow
	{
	}
}
