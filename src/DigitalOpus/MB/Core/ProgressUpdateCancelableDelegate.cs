/*
 * Progress callback taking a message and a float progress value and returning a bool.
 */
namespace DigitalOpus.MB.Core
{
    public delegate bool ProgressUpdateCancelableDelegate(string msg, float progress);
}
