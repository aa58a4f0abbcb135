/*
 * Categories attached to logger messages, including performance entries.
 */
namespace FdiTestApp.Model.FdiServiceModel.LoggerModel
{
    public enum MessageTypes
    {
        Info,
        Warn,
        Error,
        Performance
    }
}
