/*
 * Progress callback taking a status message and a float progress value, returning nothing.
 */
namespace DigitalOpus.MB.Core
{
	public delegate void ProgressUpdateDelegate(string msg, float progress);
}
