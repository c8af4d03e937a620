/*
 * Carries the text, button captions and completion callback for an alert or confirmation request,
 * with defaults for the title and accept caption.
 */
using System;
namespace MelmeLor.Training.App.Common
{
    public class DisplayAlertArgs
    {
        public DisplayAlertArgs(string message)
        {
            Message = message;
        }
        public DisplayAlertArgs(string message, Action<bool> action) : this(message)
        {
            this.OnCompleted = action;
        }

        /// <summary>
        /// Chains through the two-argument constructor, so Message and OnCompleted are already set
        /// before the captions are assigned.
        /// </summary>
        public DisplayAlertArgs(string message, string ok, string cancel, Action<bool> action) : this(message, action)
        {
            this.ButtonAccept = ok;
            this.ButtonCancel = cancel;
            this.OnCompleted = action;
        }
        public string Title { get; set; } = "提示";
        public string Message { get; set; }
        public string ButtonAccept { get; set; } = "确定";
        /// <summary>
        /// Empty by default, so only the four-argument constructor or a setter supplies a cancel
        /// caption.
        /// </summary>
        public string ButtonCancel { get; set; } = string.Empty;

        public Action<bool> OnCompleted { get; set; }
    }
}
