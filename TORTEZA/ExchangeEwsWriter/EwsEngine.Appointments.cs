/*
 * Converts an appointment from the TORTEZA.DalvoNix model into an Independentsoft Exchange
 * Appointment. convertCalenderItemToEwsCalender copies the fields one by one: the body (HTML, RTF
 * converted to HTML, or plain text), subject, location, reminder, start and end (adjusted for
 * all-day events), time zones, busy status, importance, categories, sensitivity and attendees. For
 * a recurring item with a structured recurrence it calls setRecurrenceForAppointment, which builds
 * a pattern and a range for the daily, weekly, monthly or yearly type. That method uses
 * getDayOfWeek, setMonthForAppointment and getWeekDays, and in the relative monthly case it writes
 * the class fields m_days and m_repeatAppintment. Both builders catch their own exceptions, log
 * them to m_objLogFile and return whatever they had built so far. Text values pass through the
 * class's shared regEx and replacement pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TORTEZA.ADExchangeManager;
using Itenso.Rtf.Converter.Html;
using Chilkat;
using Independentsoft.Exchange;
using TORTEZA.DalvoNix;
using TORTEZA.MessagingHelper;
using Itenso.Rtf.Interpreter;
using Exception = System.Exception;
using System.Runtime.CompilerServices;
using ItemId = Independentsoft.Exchange.ItemId;
using ConflictResolution = Independentsoft.Exchange.ConflictResolution;
using DayOfWeek = Independentsoft.Exchange.DayOfWeek;
using DayOfWeekIndex = Independentsoft.Exchange.DayOfWeekIndex;
using Month = Independentsoft.Exchange.Month;
using Recurrence = Independentsoft.Exchange.Recurrence;
using RecurrencePattern = Independentsoft.Exchange.RecurrencePattern;
using SendMeetingRequestsAndCancellationsMode = Independentsoft.Exchange.SendMeetingRequestsAndCancellationsMode;
using Service = Independentsoft.Exchange.Service;
using TimeZone = Independentsoft.Exchange.TimeZone;
using Attendee = Independentsoft.Exchange.Attendee;
using AppointmentItem = TORTEZA.DalvoNix.AppointmentItem;
using FlagStatus = Independentsoft.Exchange.FlagStatus;

namespace TORTEZA.ExchangeEwsWriter
{
    internal partial class EwsEngine
    {
        /// <summary>
        /// Convert TORTEZA Calender item to EWS Calender item.
        /// </summary>
        /// <param name="p_sysAppointmentItem"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private global::Independentsoft.Exchange.Appointment convertCalenderItemToEwsCalender(TORTEZA.DalvoNix.AppointmentItem p_sysAppointmentItem)
        {
            // This result is returned even when a later step throws, so a caller can get an
            // appointment with only the fields set before the exception.
            global::Independentsoft.Exchange.Appointment objEwsCalender = new global::Independentsoft.Exchange.Appointment();
            // r is replaced only for a recurring item that has a RecurrenceObject, and it is
            // attached only when both its Pattern and Range are set.
            global::Independentsoft.Exchange.Recurrence r = new global::Independentsoft.Exchange.Recurrence();
            global::Independentsoft.Exchange.Flag flag = new Independentsoft.Exchange.Flag();
            // One variable is reused for each attendee created in the recipient loops below.
            global::Independentsoft.Exchange.Attendee attendeeRecipient = null;
            try
            {
                // The all-day flag must be set before the Start and End blocks, because they read
                // objEwsCalender.IsAllDayEvent rather than the source item to decide how to adjust
                // the times.
                objEwsCalender.IsAllDayEvent = p_sysAppointmentItem.AllDayEvent;

                // Body source precedence: a non-empty HTMLBody wins, then a non-empty RTFBody,
                // then a non-empty plain Body. If all three are null or empty, no body is set.
                if (p_sysAppointmentItem.HTMLBody != null && p_sysAppointmentItem.HTMLBody != "" && objEwsCalender.Body == null)
                {
                    objEwsCalender.Body = new global::Independentsoft.Exchange.Body(p_sysAppointmentItem.HTMLBody,
                        global::Independentsoft.Exchange.BodyType.HTML);
                }
                else if (p_sysAppointmentItem.RTFBody != null && p_sysAppointmentItem.RTFBody != "" && objEwsCalender.Body == null)
                {
                    // Two values decide the outcome: the error flag and the converted text.
                    // Converted HTML is used only if no error is flagged and the text is
                    // non-empty. Otherwise the plain-text fallback runs.
                    bool errrorInCoverstion = false;
                    string convertedString = null;
                    try
                    {
                        // Exceptions from the first converter are swallowed. A throw leaves
                        // convertedString null, which routes the RTF to the Aspose-based helper
                        // below.
                        convertedString = ConvertRtfToHtml(p_sysAppointmentItem.RTFBody, out errrorInCoverstion);
                    }
                    catch (Exception)
                    {
                        //ignored
                    }

                    // The second converter runs only when the first one threw or returned null. An
                    // empty string from the first converter skips this block and goes straight to
                    // the plain-text fallback.
                    if (convertedString == null)
                    {
                        // The error flag is reset so that only the Aspose result decides whether
                        // conversion failed.
                        errrorInCoverstion = false;
                        convertedString = f_objHelper.Convert_RTF_to_HTML_UsingAspose(p_sysAppointmentItem.RTFBody);
                        if (string.IsNullOrEmpty(convertedString))
                        {
                            // Empty or null output from the Aspose helper counts as a failure and
                            // sends the body to the RichTextBox fallback.
                            errrorInCoverstion = true;
                        }
                    }
                    // Example: if the first converter returns HTML and reports no error, that HTML
                    // becomes the body. If it returns null and the Aspose helper returns "", the
                    // fallback runs instead.
                    if (!errrorInCoverstion && !string.IsNullOrEmpty(convertedString))
                    {
                        objEwsCalender.Body = new global::Independentsoft.Exchange.Body(convertedString,
                            global::Independentsoft.Exchange.BodyType.HTML);
                    }
                    else
                    {
                        // Fallback: the RTF is loaded into a WinForms RichTextBox to extract its
                        // plain text. If the Rtf setter throws on malformed RTF, the outer catch
                        // logs the error and the fields after the body are left unset.
                        var richTextBox = new RichTextBox();
                        richTextBox.Rtf = p_sysAppointmentItem.RTFBody;
                        {
                            // The extracted plain text is stored with BodyType.HTML, the same type
                            // used by the other RTF paths.
                            objEwsCalender.Body = new global::Independentsoft.Exchange.Body(richTextBox.Text,
                                global::Independentsoft.Exchange.BodyType.HTML);
                        }
                        richTextBox.Dispose();
                    }
                }
                else if (p_sysAppointmentItem.Body != null && p_sysAppointmentItem.Body != "")
                {
                    // The plain body uses the Body constructor without an explicit body type.
                    objEwsCalender.Body = new global::Independentsoft.Exchange.Body(p_sysAppointmentItem.Body);
                }

                // Whichever source produced the body, its text goes through the regEx replacement
                // once here. The RTF-to-HTML paths are not filtered separately.
                if (objEwsCalender.Body != null &&
                    !string.IsNullOrEmpty(objEwsCalender.Body.Text))
                {
                    objEwsCalender.Body.Text = regEx.Replace(objEwsCalender.Body.Text, replacement);
                }

                if (p_sysAppointmentItem.Subject != null && p_sysAppointmentItem.Subject != "")
                {
                    // Only trailing NUL characters are removed here. A NUL in the middle of the
                    // subject stays, because TrimEnd works only at the end of the string.
                    if (p_sysAppointmentItem.Subject.Contains("\0"))
                        objEwsCalender.Subject = p_sysAppointmentItem.Subject.TrimEnd('\0');
                    else
                        objEwsCalender.Subject = p_sysAppointmentItem.Subject;

                    objEwsCalender.Subject = regEx.Replace(objEwsCalender.Subject, replacement);
                }

                // Location is copied only when non-empty and is then filtered through the same
                // regEx replacement as the other text fields.
                if (p_sysAppointmentItem.Location != null && p_sysAppointmentItem.Location != "")
                {
                    objEwsCalender.Location = p_sysAppointmentItem.Location;
                    objEwsCalender.Location = regEx.Replace(objEwsCalender.Location, replacement);
                }

                // ReminderIsSet is always copied. The detail fields are copied only when a
                // reminder is set, so an unset reminder leaves them at the library defaults.
                objEwsCalender.ReminderIsSet = p_sysAppointmentItem.ReminderSet;
                if (p_sysAppointmentItem.ReminderSet)
                {
                    objEwsCalender.ReminderMinutesBeforeStart = p_sysAppointmentItem.ReminderMinutesBeforeStart;
                    objEwsCalender.ReminderOverrideDefault = p_sysAppointmentItem.ReminderOverrideDefault;
                    objEwsCalender.ReminderPlaySound = p_sysAppointmentItem.ReminderPlaySound;
                    objEwsCalender.ReminderSoundFile = p_sysAppointmentItem.ReminderSoundFile;

                    // DateTime.MinValue and DateTime.MaxValue both count as "no reminder time", so
                    // ReminderDueBy is left unset for either.
                    if (DateTime.MinValue != p_sysAppointmentItem.ReminderTime && DateTime.MaxValue != p_sysAppointmentItem.ReminderTime)
                    {
                        objEwsCalender.ReminderDueBy = p_sysAppointmentItem.ReminderTime;
                    }
                }

                // A start of exactly DateTime.MinValue or DateTime.MaxValue counts as missing and
                // is replaced by DateTime.Now below.
                if (p_sysAppointmentItem.Start > DateTime.MinValue && p_sysAppointmentItem.Start < DateTime.MaxValue)
                {
                    if (objEwsCalender.IsAllDayEvent)
                    {
                        // For an all-day event the hour, minute and second are subtracted, so
                        // 09:30:15 becomes midnight of the same day. Milliseconds are not part of
                        // this TimeSpan and remain.
                        var timeSpan = new TimeSpan(p_sysAppointmentItem.Start.Hour, p_sysAppointmentItem.Start.Minute,
                            p_sysAppointmentItem.Start.Second);
                        // The caller's item is modified as well: its Start keeps the truncated
                        // value after this method returns.
                        p_sysAppointmentItem.Start = p_sysAppointmentItem.Start.Subtract(timeSpan);
                        objEwsCalender.StartTime = p_sysAppointmentItem.Start;
                    }
                    else
                    {
                        objEwsCalender.StartTime = p_sysAppointmentItem.Start;
                    }
                }
                else
                {
                    // With an invalid start the appointment starts at the current local time.
                    objEwsCalender.StartTime = DateTime.Now;
                }

                // End uses the same open-range check as Start. If both are invalid, start and end
                // are both set to DateTime.Now, at two slightly different moments.
                if (p_sysAppointmentItem.End > DateTime.MinValue && p_sysAppointmentItem.End < DateTime.MaxValue)
                {
                    if (objEwsCalender.IsAllDayEvent)
                    {
                        // All-day events end at the next midnight, so End 23:59 on a given day
                        // becomes 00:00 the following day. An end already at midnight is kept.
                        objEwsCalender.EndTime = p_sysAppointmentItem.End.TimeOfDay > TimeSpan.Zero
                            ? p_sysAppointmentItem.End.Date.AddDays(1)
                            : p_sysAppointmentItem.End;
                    }
                    else
                    {
                        objEwsCalender.EndTime = p_sysAppointmentItem.End;
                    }
                }
                else
                {
                    // With an invalid end the appointment ends at the current local time, whatever
                    // the start is.
                    objEwsCalender.EndTime = DateTime.Now;
                }

                // One variable serves both the start and the end time-zone lookups. The end lookup
                // below overwrites it after StartTimeZone has been assigned.
                Independentsoft.Exchange.TimeZoneDefinition timeZoneObj = null;
                // The TimeZone string takes priority. StartTimeZone is used only when the string
                // is null or empty. Both paths resolve through GetTimeZone with m_services.
                if (p_sysAppointmentItem.StartTimeZone != null || !string.IsNullOrEmpty(p_sysAppointmentItem.TimeZone))
                {
                    if (string.IsNullOrEmpty(p_sysAppointmentItem.TimeZone))
                    {
                        timeZoneObj = GetTimeZone(m_services, p_sysAppointmentItem.StartTimeZone);
                    }
                    else
                    {
                        timeZoneObj = GetTimeZone(m_services, p_sysAppointmentItem.TimeZone); ;
                    }

                    objEwsCalender.StartTimeZone = timeZoneObj;
                }
                else
                {
                    // When the item has no time-zone information at all, MeetingTimeZone is given
                    // a TimeZone built from the default StandardTimeZone value.
                    if (m_services.RequestServerVersion != RequestServerVersion.Exchange2007_SP1 || m_services.RequestServerVersion != RequestServerVersion.Exchange2010)
                    {
                        objEwsCalender.MeetingTimeZone = new Independentsoft.Exchange.TimeZone(default(Independentsoft.Exchange.StandardTimeZone));
                    }
                }

                // End time zone follows the same precedence as the start. With a TimeZone string,
                // both StartTimeZone and EndTimeZone come from lookups of the same name.
                if (p_sysAppointmentItem.EndTimeZone != null || !string.IsNullOrEmpty(p_sysAppointmentItem.TimeZone))
                {
                    if (string.IsNullOrEmpty(p_sysAppointmentItem.TimeZone))
                    {
                        timeZoneObj = GetTimeZone(m_services, p_sysAppointmentItem.EndTimeZone);
                    }
                    else
                    {
                        timeZoneObj = GetTimeZone(m_services, p_sysAppointmentItem.TimeZone); ;
                    }
                    objEwsCalender.EndTimeZone = timeZoneObj;
                }

                // Zero or negative BusyStatus leaves the library default. 1 maps to Busy, 2 to
                // Free, and any other positive value, such as 3 or 4, maps to Tentative.
                if (p_sysAppointmentItem.BusyStatus > 0)
                {
                    switch (p_sysAppointmentItem.BusyStatus)
                    {
                        case 1:
                            objEwsCalender.BusyStatus = global::Independentsoft.Exchange.BusyStatus.Busy;
                            break;
                        case 2:
                            objEwsCalender.BusyStatus = global::Independentsoft.Exchange.BusyStatus.Free;
                            break;
                        default:
                            objEwsCalender.BusyStatus = global::Independentsoft.Exchange.BusyStatus.Tentative;
                            break;
                    }
                }

                // Only values 0 to 2 are mapped. A value in that range that matches none of the
                // three importance constants gives None. Values outside it leave Importance unset.
                if (p_sysAppointmentItem.Importance >= 0 && p_sysAppointmentItem.Importance < 3)
                {
                    switch (p_sysAppointmentItem.Importance)
                    {
                        case (int)MessagingHelper.Constants.OutlookImportance.HIGH:
                            objEwsCalender.Importance = global::Independentsoft.Exchange.Importance.High;
                            break;
                        case (int)MessagingHelper.Constants.OutlookImportance.NORMAL:
                            objEwsCalender.Importance = global::Independentsoft.Exchange.Importance.Normal;
                            break;
                        case (int)MessagingHelper.Constants.OutlookImportance.LOW:
                            objEwsCalender.Importance = global::Independentsoft.Exchange.Importance.Low;
                            break;

                        default:
                            objEwsCalender.Importance = global::Independentsoft.Exchange.Importance.None;
                            break;
                    }
                }

                if (p_sysAppointmentItem.Categories != null)
                {
                    // Categories may be separated by ';' or ','. For "Red; Blue,,Green" the split
                    // gives "Red", " Blue", "" and "Green". After trimming, the empty entry is
                    // skipped and Red, Blue and Green are added, each after regEx replacement.
                    var categories = p_sysAppointmentItem.Categories.Split(new[] { ';', ',' });
                    foreach (var category in categories)
                    {
                        string categoryName = category.Trim();
                        if (!string.IsNullOrEmpty(categoryName))
                        {
                            categoryName = regEx.Replace(categoryName, replacement);
                            objEwsCalender.Categories.Add(categoryName);
                        }
                    }
                }

                // There is no default branch. A Sensitivity value matching none of the four
                // constants leaves the property at the library default.
                switch (p_sysAppointmentItem.Sensitivity)
                {
                    case (int)MessagingHelper.Constants.OutlookSensitivity.NORMAL:
                        objEwsCalender.Sensitivity = global::Independentsoft.Exchange.Sensitivity.Normal;
                        break;
                    case (int)MessagingHelper.Constants.OutlookSensitivity.PERSONAL:
                        objEwsCalender.Sensitivity = global::Independentsoft.Exchange.Sensitivity.Personal;
                        break;
                    case (int)MessagingHelper.Constants.OutlookSensitivity.PRIVATE:
                        objEwsCalender.Sensitivity = global::Independentsoft.Exchange.Sensitivity.Private;
                        break;
                    case (int)MessagingHelper.Constants.OutlookSensitivity.CONFIDENTIAL:
                        objEwsCalender.Sensitivity = global::Independentsoft.Exchange.Sensitivity.Confidential;
                        break;
                }

                // Only a true value is copied. False leaves IsResponseRequested at its default.
                if (p_sysAppointmentItem.ResponseRequested)
                {
                    objEwsCalender.IsResponseRequested = true;
                }
                // A recurring item can carry two recurrence forms. The raw RecurrenceString is
                // copied into RecurrencePattern, and the structured RecurrenceObject is converted
                // into a Recurrence. Both are applied when present.
                if (p_sysAppointmentItem.IsRecurring)
                {
                    /* for recurring Appointment and Outlook MS resource Appointment*/
                    if (!string.IsNullOrEmpty(p_sysAppointmentItem.RecurrenceString))
                    {
                        objEwsCalender.RecurrencePattern = regEx.Replace(p_sysAppointmentItem.RecurrenceString, replacement);
                        if (objEwsCalender.RecurrencePattern.Contains("\0"))
                        {
                            // All NUL characters are removed from the recurrence string, wherever
                            // they occur. The subject, by contrast, only has trailing NULs
                            // trimmed.
                            objEwsCalender.RecurrencePattern = objEwsCalender.RecurrencePattern.Replace("\0", "");
                        }
                    }
                    if (p_sysAppointmentItem.RecurrenceObject != null)
                    {
                        // setRecurrenceForAppointment catches its own exceptions and can return a
                        // Recurrence missing its Pattern or Range. The check below keeps such an
                        // incomplete recurrence off the appointment.
                        r = setRecurrenceForAppointment(p_sysAppointmentItem);
                        if (r.Pattern != null && r.Range != null)
                        {
                            objEwsCalender.Recurrence = r;
                        }
                    }
                }
                // FlagStatus values above zero are mapped into the local flag. COMPLETE gives
                // Complete, MARKED gives Flagged, and any other positive value gives None.
                if (p_sysAppointmentItem.FlagStatus > 0)
                {
                    switch (p_sysAppointmentItem.FlagStatus)
                    {
                        case (int)MessagingHelper.Constants.FlagStatus.COMPLETE:
                            flag.Status = FlagStatus.Complete;
                            break;
                        case (int)MessagingHelper.Constants.FlagStatus.MARKED:
                            flag.Status = FlagStatus.Flagged;
                            break;
                        default:
                            flag.Status = FlagStatus.None;
                            break;
                    }

                }

                // Required attendees come from To whenever To is non-null, even if it is empty. In
                // that case splitting gives only empty entries, nothing is added, and
                // RequiredAttendees on the source item is not consulted.
                if (p_sysAppointmentItem.To != null && objEwsCalender.RequiredAttendees.Count == 0)
                {
                    // Addresses are split on ';' only and are not trimmed, unlike categories. An
                    // entry such as " a@b" keeps its leading space unless regEx removes it.
                    foreach (var toRecipientAddress in p_sysAppointmentItem.To.Split(new[] { ';' }))
                    {
                        if (!string.IsNullOrEmpty(toRecipientAddress))
                        {
                            attendeeRecipient = new Independentsoft.Exchange.Attendee(regEx.Replace(toRecipientAddress, replacement));
                            objEwsCalender.RequiredAttendees.Add(attendeeRecipient);
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(p_sysAppointmentItem.RequiredAttendees))
                {
                    foreach (var toRecipientAddress in p_sysAppointmentItem.RequiredAttendees.Split(new[] { ';' })
                         )
                    {
                        if (!string.IsNullOrEmpty(toRecipientAddress))
                        {
                            attendeeRecipient = new Independentsoft.Exchange.Attendee(regEx.Replace(toRecipientAddress, replacement));
                            objEwsCalender.RequiredAttendees.Add(attendeeRecipient);
                        }
                    }
                }
                // CC takes priority over OptionalAttendees. Here, unlike To, an empty CC string
                // falls through to OptionalAttendees.
                if (!string.IsNullOrEmpty(p_sysAppointmentItem.CC))
                {
                    foreach (var ccRecipientAddress in p_sysAppointmentItem.CC.Split(new[] { ';' }))
                    {
                        if (!string.IsNullOrEmpty(ccRecipientAddress))
                        {
                            attendeeRecipient = new Independentsoft.Exchange.Attendee(regEx.Replace(ccRecipientAddress, replacement));
                            objEwsCalender.OptionalAttendees.Add(attendeeRecipient);
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(p_sysAppointmentItem.OptionalAttendees))
                {
                    foreach (var ccRecipientAddress in p_sysAppointmentItem.OptionalAttendees.Split(new[] { ';' }))
                    {
                        if (!string.IsNullOrEmpty(ccRecipientAddress))
                        {
                            attendeeRecipient = new Attendee(regEx.Replace(ccRecipientAddress, replacement));
                            objEwsCalender.OptionalAttendees.Add(attendeeRecipient);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Both the message and the stack trace are logged. The exception is not rethrown,
                // so the partly built appointment is still returned.
                m_objLogFile.LogError("EwsEngine", "convertCalenderItemToEwsCalender", ex.Message);
                m_objLogFile.LogError("EwsEngine", "convertCalenderItemToEwsCalender", ex.StackTrace);
            }
            finally
            {
                if (attendeeRecipient != null)
                {
                    attendeeRecipient = null;
                }
                if (r != null)
                {
                    r = null;
                }
                if (flag != null)
                {
                    flag = null;
                }
            }
            // The result is never null: at worst it is the empty Appointment created at the start.
            return objEwsCalender;
        }

        /// <summary>
        /// Set Recurrence For Appointment List
        /// </summary>
        /// <param name="p_sysAppointmentItem"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Recurrence setRecurrenceForAppointment(AppointmentItem p_sysAppointmentItem)
        {
            // The Recurrence is returned even after an exception, possibly with Pattern or Range
            // unset. The caller attaches it only when both are present.
            global::Independentsoft.Exchange.Recurrence r = new Recurrence();

            // month and weeks start at default values. setMonthForAppointment and the relative
            // patterns use them unchanged when no case matches.
            global::Independentsoft.Exchange.Month month = new Month();
            global::Independentsoft.Exchange.DayOfWeekIndex weeks = new DayOfWeekIndex();
            // This list collects the weekdays for the relative monthly pattern, copied from
            // m_days.
            IList<global::Independentsoft.Exchange.DayOfWeek> appointmentWeeks = new List<global::Independentsoft.Exchange.DayOfWeek>();

            try
            {
                IList<global::Independentsoft.Exchange.DayOfWeek> weekDaysString;
                // A RecurrencePattern value other than the four handled types leaves r with
                // neither a pattern nor a range.
                switch (p_sysAppointmentItem.RecurrenceObject.RecurrencePattern)
                {
                    #region Daily Recurrence

                    case RecType.Daily:

                        // A daily interval of zero or less is replaced by 1, so the pattern always
                        // repeats at least every day.
                        if (p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.Interval > 0)
                        {
                            r.Pattern =
                                new DailyRecurrencePattern(p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.Interval);
                        }
                        else
                        {
                            r.Pattern = new DailyRecurrencePattern(1);
                        }

                        // Daily range precedence: NoEndDate first. A start date later than the end
                        // date is treated like a missing end date: the occurrence count is used if
                        // positive, otherwise no range is set. For example, a start after the end
                        // with Occurrence 5 gives a numbered range of 5.
                        if (p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.NoEndDate ||
                            p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate >
                            p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate)
                        {
                            if (p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.NoEndDate)
                            {
                                r.Range =
                                     new NoEndRecurrenceRange(
                                        p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate);
                            }
                            else if (p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.Occurrence > 0)
                            {
                                r.Range =
                                    new NumberedRecurrenceRange(
                                        p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate,
                                        p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.Occurrence);
                            }
                        }
                        else if (p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.EndAfter)
                        {
                            // EndAfter uses Occurrence as given. Unlike the branch above, there is
                            // no check that it is positive.
                            r.Range =
                                new NumberedRecurrenceRange(p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate,
                                    p_sysAppointmentItem.RecurrenceObject.DailyRecurrence.Occurrence);
                        }
                        else if (p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate > DateTime.MinValue &&
                            p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate <= p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate)
                        {
                            // An end-date range requires an end date after DateTime.MinValue and
                            // not before the start. If neither condition chain matches, Range
                            // stays null.
                            r.Range =
                                new EndDateRecurrenceRange(p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate,
                                    p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate);
                        }
                        break;

                    #endregion

                    #region Weekly Recurrence

                    case RecType.Weekly:

                        // getWeekDays turns the WeekDays value into the list of EWS days for the
                        // weekly pattern.
                        weekDaysString = getWeekDays(p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.WeekDays,
                            p_sysAppointmentItem.RecurrenceObject);

                        // The weekly interval is passed as given. Unlike the daily case, there is
                        // no fallback to 1.
                        r.Pattern =
                          new WeeklyRecurrencePattern(p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.Interval,
                               weekDaysString);

                        // Weekly range precedence: NoEndDate, then EndAfter with a positive
                        // occurrence count, then an end date that is set and not before the start.
                        // Otherwise Range stays null.
                        if (p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.NoEndDate)
                        {
                            if (p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.NoEndDate)
                            {
                                r.Range =
                                     new NoEndRecurrenceRange(
                                         p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate);
                            }
                        }
                        else if (p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.EndAfter)
                        {
                            if (p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.Occurrence > 0)
                            {
                                r.Range =
                                    new NumberedRecurrenceRange(
                                        p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate,
                                        p_sysAppointmentItem.RecurrenceObject.WeeklyRecurrence.Occurrence);
                            }
                        }

                        else if (p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate > DateTime.MinValue && p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate
                                 <= p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate)
                        {
                            r.Range =
                                new EndDateRecurrenceRange(p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate,
                                    p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate);
                        }
                        break;

                    #endregion

                    #region Monthly Recurrence

                    case RecType.Monthly:
                        // RecSubType.day builds an absolute monthly pattern. If DayOfMonth cannot
                        // be parsed as an int, int.Parse throws, the catch logs it, and r is
                        // returned without a pattern.
                        if (p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.RecSubType == RecSubType.day)
                        {
                            r.Pattern =
                                new AbsoluteMonthlyRecurrencePattern(p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Interval,
                                    int.Parse(p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.DayOfMonth));
                        }
                        else
                        {
                            // Otherwise a relative monthly pattern is built. Week_Day either
                            // contains '.', holding the week number before the first '.', or is
                            // passed directly to getWeekDays.
                            string[] weekDays;
                            if (p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Week_Day.Contains(".")
                                )
                            {
                                weekDays = null;
                                if (p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Week_Day.Contains(".")
                                    &&
                                    p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Week_Day.Contains(";"))
                                {
                                    // For Week_Day "2.A;B", weekDays becomes ["2.A","B"].
                                    weekDays =
                                        p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Week_Day.Split(';');
                                }
                                else if (p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Week_Day.Contains(";")
                                )
                                {
                                    weekDays =
                                        p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Week_Day.Split(';');
                                }
                                else if (p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Week_Day.Contains(
                                    ".")
                                )
                                {
                                    // For Week_Day "2.A" without ';', splitting on '.' gives
                                    // ["2","A"].
                                    weekDays =
                                        p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Week_Day.Split('.');
                                }

                                // weekDayShortNames collects the day parts with a leading ';' on
                                // each and is trimmed afterwards.
                                string weekDayShortNames = "";

                                int splitCount = 0;

                                // Trace for ["2.A","B"]: "2.A" contains '.', so its second piece
                                // gives ";A". "B" is not the first entry, giving ";A;B". Trimming
                                // then yields "A;B".
                                foreach (var weekDay in weekDays)
                                {
                                    string[] week = null;
                                    if (weekDay.Contains(
                                        "."))
                                    {
                                        week =
                                            weekDay.Split(
                                                '.');

                                        weekDayShortNames =
                                            weekDayShortNames + ";" + week[1];
                                    }
                                    else if (splitCount != 0)
                                    {
                                        weekDayShortNames =
                                   weekDayShortNames + ";" + weekDay;
                                    }
                                    // splitCount counts every entry, including those that contain
                                    // '.', so only the very first entry can be skipped by the
                                    // check above.
                                    ++splitCount;
                                }

                                string weekDayShortNames_final =
                                    weekDayShortNames.Trim(';');

                                // The week index comes from the text before the first '.' in the
                                // first entry. "2" is parsed and cast to Weeks, so a non-numeric
                                // prefix throws and is logged by the catch.
                                weeks = getDayOfWeek(
                                    (Weeks)
                                        int.Parse(weekDays[0].Split(
                                            '.')[0]));

                                // The resulting days are stored in the class field m_days, which
                                // is read again just below and may be read elsewhere.
                                m_days = getWeekDays(weekDayShortNames_final,
                                    p_sysAppointmentItem.RecurrenceObject);
                            }
                            else
                            {
                                // Without a '.', Week_Day goes straight to getWeekDays. The week
                                // index comes from MonthlyRecurrence.Week instead of the string.
                                m_days = getWeekDays(p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Week_Day,
                                    p_sysAppointmentItem.RecurrenceObject);
                                int weekNumber = p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.WeekDaysInNumber;
                                weekDaysString = getWeekDays(weekNumber.ToString(),
                                    p_sysAppointmentItem.RecurrenceObject);

                                weeks = getDayOfWeek((Weeks)p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Week);
                            }


                            // Each day in m_days is copied into the pattern's day list.
                            // m_repeatAppintment is set to true only when at least one day was
                            // found.
                            if (m_days.Count > 0)
                            {
                                foreach (var day in m_days)
                                {
                                    appointmentWeeks.Add(day);
                                    m_repeatAppintment = true;
                                }
                            }

                            // The relative monthly pattern combines the interval, the collected
                            // days and the week index.
                            r.Pattern =
                                new RelativeMonthlyRecurrencePattern(
                                    p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Interval, appointmentWeeks,
                                    weeks);
                        }

                        // Monthly range precedence: NoEndDate, then EndAfter with a positive
                        // count, then any end date after MinValue. Unlike the daily and weekly
                        // cases, there is no check here that the end is not before the start.
                        if (p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.NoEndDate)
                        {
                            if (p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.NoEndDate)
                            {
                                r.Range =
                                  new NoEndRecurrenceRange(
                                      p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate);
                            }
                        }
                        else if (p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.EndAfter)
                        {
                            if (p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Occurrence > 0)
                            {
                                r.Range =
                                    new NumberedRecurrenceRange(
                                        p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate,
                                        p_sysAppointmentItem.RecurrenceObject.MonthlyRecurrence.Occurrence);
                            }
                        }
                        else if (p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate > DateTime.MinValue
                            )
                        {
                            r.Range =
                                new EndDateRecurrenceRange(p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate,
                                    p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate);
                        }
                        break;

                    #endregion

                    #region Yearly Recurrence

                    case RecType.Yearly:

                        // Both yearly subtypes take their month from setMonthForAppointment. An
                        // unmatched month keeps the default value created at the top.
                        if (p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.RecSubType == RecSubType.day)
                        {
                            month = setMonthForAppointment(p_sysAppointmentItem, month);

                            // The absolute yearly day is parsed with int.Parse. Bad input throws,
                            // is logged, and leaves r without a pattern.
                            r.Pattern =
                                new AbsoluteYearlyRecurrencePattern(month,
                                    int.Parse(p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.DayOfMonth));
                        }
                        else
                        {
                            month = setMonthForAppointment(p_sysAppointmentItem, month);

                            // For the relative yearly form, the WeekDaysEnum name is converted to
                            // a day list by getWeekDays, and WeekEnum gives the week index.
                            weekDaysString = getWeekDays(p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.WeekDaysEnum.ToString(),
                                p_sysAppointmentItem.RecurrenceObject);

                            weeks = getDayOfWeek(p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.WeekEnum);


                            r.Pattern =
                                new RelativeYearlyRecurrencePattern(month, weekDaysString,
                                    weeks);
                        }


                        // Yearly range precedence: NoEndDate, then EndAfter with a positive count,
                        // then EndBy with an end date after MinValue. If none of these flags is
                        // set, the fallback below always sets some range.
                        if (p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.NoEndDate)
                        {
                            if (p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.NoEndDate)
                            {
                                r.Range =
                                    new NoEndRecurrenceRange(
                                        (p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate));
                            }
                        }
                        else if (p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.EndAfter)
                        {
                            if (p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.Occurrence > 0)
                            {
                                r.Range =
                                    new NumberedRecurrenceRange(
                                        (p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate),
                                        (p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.Occurrence));
                            }
                        }
                        else if (p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.EndBy)
                        {
                            if (p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate > DateTime.MinValue)
                            {
                                r.Range =
                                    new EndDateRecurrenceRange(
                                        (p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate),
                                        (p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate));
                            }
                        }
                        else
                        {
                            // Fallback with no range flags: when both dates are set and the end is
                            // no later than maxEndDate, an end-date range is used. A set start
                            // alone gives an open-ended range from the start, for example when the
                            // end lies beyond maxEndDate. Otherwise the range is open-ended from
                            // DateTime.Now.
                            var maxEndDate = new DateTime(4500, 8, 31);
                            if (p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate != DateTime.MinValue &&
                                p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate != DateTime.MinValue &&
                                p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate <= maxEndDate)
                            {
                                r.Range =
                                    new EndDateRecurrenceRange(
                                        (p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate),
                                        (p_sysAppointmentItem.RecurrenceObject.RecurrenceEndDate));
                            }
                            else if (p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate != DateTime.MinValue)
                            {
                                r.Range =
                                    new NoEndRecurrenceRange(
                                        (p_sysAppointmentItem.RecurrenceObject.RecurrenceStartDate));
                            }
                            else
                            {
                                r.Range = new NoEndRecurrenceRange(DateTime.Now);
                            }
                        }
                        break;
                        #endregion
                }
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so the caller receives r with whatever
                // pattern and range were assigned before the failure.
                m_objLogFile.LogError("EwsEngine", "setRecurrenceForAppointment", ex.Message);
                m_objLogFile.LogError("EwsEngine", "setRecurrenceForAppointment", ex.StackTrace);
            }

            return r;
        }

        /// <summary>
        /// Set sht Week for Appointment.
        /// </summary>
        /// <param name="weeks"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DayOfWeekIndex getDayOfWeek(Weeks weeks)
        {
            // The result starts at the enum's zero value, which is returned for any Weeks value
            // other than First, Second, Third, Fourth or Last.
            DayOfWeekIndex p_eEwsWeek = 0;
            switch (weeks)
            {
                case Weeks.First:
                    p_eEwsWeek = DayOfWeekIndex.First;
                    break;
                case Weeks.Second:
                    p_eEwsWeek = DayOfWeekIndex.Second;
                    break;
                case Weeks.Third:
                    p_eEwsWeek = DayOfWeekIndex.Third;
                    break;
                case Weeks.Fourth:
                    p_eEwsWeek = DayOfWeekIndex.Fourth;
                    break;

                case Weeks.Last:
                    p_eEwsWeek = DayOfWeekIndex.Last;
                    break;
            }

            return p_eEwsWeek;
        }

        /// <summary>
        /// Set Month for appointment
        /// </summary>
        /// <param name="p_sysAppointmentItem"></param>
        /// <param name="p_month"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static global::Independentsoft.Exchange.Month setMonthForAppointment(AppointmentItem p_sysAppointmentItem, Month p_month)
        {
            // Maps the yearly MonthOfYearEnum to the EWS Month by name. A value matching none of
            // the twelve cases returns p_month unchanged, which callers pass in as their default
            // Month.
            switch (p_sysAppointmentItem.RecurrenceObject.YearlyRecurrence.MonthOfYearEnum)
            {
                #region Month Recurrence

                case Months.April:
                    p_month = Month.April;
                    break;

                case Months.August:
                    p_month = Month.August;
                    break;

                case Months.December:
                    p_month = Month.December;
                    break;

                case Months.February:
                    p_month = Month.February;
                    break;

                case Months.January:
                    p_month = Month.January;
                    break;

                case Months.July:
                    p_month = Month.July;
                    break;

                case Months.June:
                    p_month = Month.June;
                    break;

                case Months.March:
                    p_month = Month.March;
                    break;

                case Months.May:
                    p_month = Month.May;
                    break;

                case Months.November:
                    p_month = Month.November;
                    break;

                case Months.October:
                    p_month = Month.October;
                    break;

                case Months.September:
                    p_month = Month.September;
                    break;
                    #endregion
            }
            return p_month;

        }
    }
}
