/*
 * Plain data record for one log entry: its type, text and originating component.
 */
namespace FdiTestApp.Model.FdiServiceModel.LoggerModel
{
    public class LogMessage
    {
        public MessageTypes MessageType { get; set; }
        public string Message { get; set; }

        public string Originator { get; set; }
    }
}
