/*
 * String constants, each equal to its own name, usable as message keys.
 */
namespace MelmeLor.Training.App.Common
{
    public class MessagingCenterNames
    {
        public const string GLOBAL_MESSAGE_FLAG = "GLOBAL_MESSAGE_FLAG";
        public const string COUNT_DOWN_TIME_FLAG = "COUNT_DOWN_TIME_FLAG";
    }
}
