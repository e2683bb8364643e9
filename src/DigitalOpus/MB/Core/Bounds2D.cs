namespace DigitalOpus.MB.Core
{
}
