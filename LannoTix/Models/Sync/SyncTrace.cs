/*
 * GlobalSettings.AddSyncTrace creates each trace with its Type and StartDate and keeps it in the
 * JSON settings file, so changes reach disk only with the next GlobalSettings.Save. A pass can
 * restart the clock, append time-stamped steps, stop the clock, and record its outcome as a
 * message or as an error with its exception text.
 */
using System;
using System.Collections.Generic;
using Mobile.Core.Models.Api;

namespace LannoTix.Models.Sync
{
    /// <summary>
    /// The record of one background pass, kept in GlobalSettings: start and end, timed steps, and
    /// the final message or error.
    /// </summary>
    public class SyncTrace
    {
        public SyncType Type { get; set; }

        public DateTime StartDate { get; set; }

        /// <summary>
        /// Null until StopTimer runs, so a null value marks a pass that did not finish.
        /// </summary>
        public DateTime? EndDate { get; set; }

        public List<string> Steps { get; set; } = new List<string>();

        public MessageType? MessageType { get; set; }

        public string Message { get; set; }

        public string ExceptionInfo { get; set; }

        public void StartTimer()
        {
            StartDate = DateTime.Now;
        }

        public void StopTimer()
        {
            EndDate = DateTime.Now;
        }

        public void AddStep(string step)
        {
            // Time of day only, e.g. "14:05:09 Upload"; the date comes from StartDate.
            Steps.Add($"{DateTime.Now:HH:mm:ss} {step}");
        }

        public void SetMessage(MessageType type, string message)
        {
            MessageType = type;
            Message = message;
        }

        public void SetExceptionInfo(Exception ex, string message)
        {
            SetMessage(Mobile.Core.Models.Api.MessageType.Error, message);
            ExceptionInfo = ex.ToString();
        }
    }

    public enum SyncType
    {
        SmsBackground,
        Trace
    }
}
