/*
 * Turns a source task item into an EWS Task, including its recurrence, and writes items and their
 * attachments to a mailbox through the shared m_services connection. convertTaskItemToEwsTask
 * copies each field, skipping unset values (DateTime.MinValue dates, empty strings, non-positive
 * numbers), passes most text through the shared regEx and replacement, and hands recurrence to
 * setRecurrenceForTask. saveItem creates an item in the target folder with up to three attempts
 * and type-based fallbacks, then passes the new ItemId to addAttachments. Two fields are shared
 * across calls: the MailBoxSizeExceed flag, set under m_objLockObj, and m_RetryCount, which
 * callers reset to 1 before each attachment pass. Errors are logged through m_objLogFile instead
 * of thrown, so callers get a partly filled object or false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Independentsoft.Exchange;
using TORTEZA.ADExchangeManager;
using TORTEZA.MessagingHelper;
using TORTEZA.DalvoNix;
using Task = Independentsoft.Exchange.Task;
using DayOfWeek = Independentsoft.Exchange.DayOfWeek;
using Folder = Independentsoft.Exchange.Folder;

namespace TORTEZA.ExchangeEwsWriter
{
    internal partial class EwsEngine
    {
        /// <summary>
        /// Maps a task item to an EWS Task
        /// </summary>
        /// <param name="p_sysTaskItem">Task item</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Task convertTaskItemToEwsTask(TaskItem p_sysTaskItem)
        {
            // Returned even when mapping fails partway: the outer catch only logs, so every field
            // set before the exception stays on the returned task.
            Task tskItem = new Task();
            // Replaced by the result of setRecurrenceForTask only when the source task is
            // recurring; otherwise it is never attached to tskItem.
            TaskRecurrence tasRec = new TaskRecurrence();
            Reminder remind = new Reminder();
            PropertyName ReminderTime = new PropertyName("ReminderTime", StandardPropertySet.PublicStrings, MapiPropertyType.PT_SYSTIME);
            try
            {
                // DateTime.MinValue marks an unset date in the source, so such dates are left off
                // the EWS task instead of being sent as year 1.
                if (p_sysTaskItem.CommonEnd != DateTime.MinValue)
                    tskItem.CommonEndDate = p_sysTaskItem.CommonEnd;

                if (p_sysTaskItem.CommonStart != DateTime.MinValue)
                    tskItem.CommonStartDate = p_sysTaskItem.CommonStart;

                // Companies is a collection on the EWS task; the whole source string, after regEx
                // replacement, is added as one single entry and is not split.
                if (p_sysTaskItem.Companies != null && p_sysTaskItem.Companies != "")
                    tskItem.Companies.Add(regEx.Replace(p_sysTaskItem.Companies, replacement));

                // Body precedence: HTML first, then RTF converted to plain text, then the plain
                // body; only the first non-empty one is used.
                if (p_sysTaskItem.HTMLBody != null && p_sysTaskItem.HTMLBody != "")
                    tskItem.Body = new Body(p_sysTaskItem.HTMLBody, Independentsoft.Exchange.BodyType.HTML);
                else if (p_sysTaskItem.RTFBody != null && p_sysTaskItem.RTFBody != "")
                {
                    // The RichTextBox is used only as an RTF parser: setting Rtf parses the markup
                    // and Text returns the plain text, so all formatting is dropped and the Body
                    // is built without a body type argument.
                    System.Windows.Forms.RichTextBox richTextBody = new System.Windows.Forms.RichTextBox();
                    richTextBody.Rtf = regEx.Replace(p_sysTaskItem.RTFBody, replacement);
                    tskItem.Body = new Body(richTextBody.Text);
                    // Disposed right after conversion because the control is never shown or kept.
                    richTextBody.Dispose();
                }
                else if (p_sysTaskItem.Body != null && p_sysTaskItem.Body != "")
                    tskItem.Body = new Body(regEx.Replace(p_sysTaskItem.Body, ""));

                // Both values are written explicitly, so the EWS flag always reflects the source,
                // including false.
                if (p_sysTaskItem.TeamTask)
                    tskItem.IsTeamTask = true;
                else
                    tskItem.IsTeamTask = false;

                // Values of -2 or lower skip the mapping and leave Importance at its initial
                // value; higher values that match none of LOW, NORMAL or HIGH become None.
                if (p_sysTaskItem.Importance > -2)
                {
                    switch (p_sysTaskItem.Importance)
                    {
                        case (int)MessagingHelper.Constants.OutlookImportance.LOW:
                            tskItem.Importance = Independentsoft.Exchange.Importance.Low;
                            break;
                        case (int)MessagingHelper.Constants.OutlookImportance.NORMAL:
                            tskItem.Importance = Independentsoft.Exchange.Importance.Normal;
                            break;
                        case (int)MessagingHelper.Constants.OutlookImportance.HIGH:
                            tskItem.Importance = Independentsoft.Exchange.Importance.High;
                            break;
                        default:
                            tskItem.Importance = Independentsoft.Exchange.Importance.None;
                            break;
                    }
                }
                // Only -1, 0 and 1 are mapped (to Low, Normal and High); any other number leaves
                // Priority unset.
                switch (p_sysTaskItem.Priority)
                {
                    case -1:
                        tskItem.Priority = Independentsoft.Exchange.Priority.Low;
                        break;
                    case 1:
                        tskItem.Priority = Independentsoft.Exchange.Priority.High;
                        break;
                    case 0:
                        tskItem.Priority = Independentsoft.Exchange.Priority.Normal;
                        break;
                }

                // Wrapped separately so a failure when setting Owner does not jump to the outer
                // catch and skip every field mapped after it.
                try
                {
                    tskItem.Owner = p_sysTaskItem.Owner;
                }
                catch(Exception ex) {
                    // do nothing
                }

                // Source statuses without a case here leave the EWS Status untouched.
                switch (p_sysTaskItem.Status)
                {
                    case DalvoNix.Status.InProgress:
                        tskItem.Status = Independentsoft.Exchange.TaskStatus.InProgress;
                        break;
                    case DalvoNix.Status.Waiting:
                        tskItem.Status = Independentsoft.Exchange.TaskStatus.WaitingForSomeoneElse;
                        break;
                    case DalvoNix.Status.NotStarted:
                        tskItem.Status = Independentsoft.Exchange.TaskStatus.NotStarted;
                        break;
                    case DalvoNix.Status.Completed:
                        tskItem.Status = Independentsoft.Exchange.TaskStatus.Completed;
                        break;
                    case DalvoNix.Status.Deferred:
                        tskItem.Status = Independentsoft.Exchange.TaskStatus.Deferred;
                        break;
                }

                if (p_sysTaskItem.ReminderPlaySound)
                    tskItem.ReminderPlaySound = true;
                else
                    tskItem.ReminderPlaySound = false;
                // The sound file path also goes through the regEx replacement before it is stored.
                if(p_sysTaskItem.ReminderSoundFile != null && p_sysTaskItem.ReminderSoundFile != "")
                    tskItem.ReminderSoundFile = regEx.Replace(p_sysTaskItem.ReminderSoundFile, replacement);
                if (p_sysTaskItem.ReminderSet)
                    tskItem.ReminderIsSet = true;
                else
                    tskItem.ReminderIsSet = false;
                // Zero or negative minutes are not written, so the EWS item keeps its own value.
                if (p_sysTaskItem.ReminderMinutesBeforeStart > 0)
                    tskItem.ReminderMinutesBeforeStart = p_sysTaskItem.ReminderMinutesBeforeStart;
                // The reminder time is written twice: as the MAPI property
                // PR_CAL_REMINDER_NEXT_TIME, converted to UTC with ToUniversalTime, and through
                // the ReminderTime property.
                if (p_sysTaskItem.ReminderTime != DateTime.MinValue)
                {
                    tskItem.ExtendedProperties.Add(new ExtendedProperty(MapiPropertyTag.PR_CAL_REMINDER_NEXT_TIME, p_sysTaskItem.ReminderTime.ToUniversalTime()));
                    tskItem.ReminderTime = p_sysTaskItem.ReminderTime;
                }


                // Empty or null subjects leave the EWS subject unset.
                if (p_sysTaskItem.Subject != null && p_sysTaskItem.Subject != "")
                { 
                    var originalSubject = p_sysTaskItem.Subject;

                    originalSubject = regEx.Replace(originalSubject, replacement);


                    // Only trailing null characters are removed, for example "Report\0\0" becomes
                    // "Report"; a null character in the middle of the text stays.
                    if (p_sysTaskItem.Subject.Contains("\0")) {
                        tskItem.Subject = p_sysTaskItem.Subject.TrimEnd(new char[] { '\0' });
                    }
                    else {
                        tskItem.Subject = p_sysTaskItem.Subject;
                    }
                }

                // The due date is written first because the start date check below compares
                // against the due date already on tskItem.
                if (p_sysTaskItem.DueDate > DateTime.MinValue)
                    tskItem.DueDate = p_sysTaskItem.DueDate;
                // A start date equal to the due date is not written, so a task whose start and due
                // coincide carries only the due date.
                if (p_sysTaskItem.StartDate > DateTime.MinValue && p_sysTaskItem.StartDate != tskItem.DueDate)
                   tskItem.StartDate = p_sysTaskItem.StartDate;

                // Both checks are needed because setRecurrenceForTask reads ObjectRecurrence and
                // its sub-objects without null checks.
                if (p_sysTaskItem.IsRecurring && p_sysTaskItem.ObjectRecurrence != null)
                {
                    tasRec = setRecurrenceForTask(p_sysTaskItem);
                    tskItem.Recurrence = tasRec;
                }


                // Categories may be separated by commas or semicolons; for example "Red;
                // Blue,,Green" yields "Red", "Blue" and "Green", with empty pieces dropped after
                // trimming.
                if (p_sysTaskItem.Categories != null)
                {
                    char[] categories = new char[] { ',', ';' };
                    string[] stringArrayForCategories = p_sysTaskItem.Categories.Split(categories);
                    foreach (var category in stringArrayForCategories)
                    {
                        var strCategory = category.Trim();
                        if (strCategory != "")
                        {
                            strCategory = regEx.Replace(strCategory, replacement);
                            tskItem.Categories.Add(strCategory);
                        }
                    }
                }

                // Zero is treated as not set, so a 0 percent task keeps the EWS default.
                if(p_sysTaskItem.PercentComplete > 0)
                    tskItem.PercentComplete = p_sysTaskItem.PercentComplete;

                // Only true is copied; a non-private source leaves IsPrivate at its default.
                if(p_sysTaskItem.Private)
                    tskItem.IsPrivate = true;

                // Work values of zero or less are left unset.
                if (p_sysTaskItem.ActualWork > 0)
                    tskItem.ActualWork = p_sysTaskItem.ActualWork;
                if (p_sysTaskItem.TotalWork > 0)
                    tskItem.TotalWork = p_sysTaskItem.TotalWork;

                // Billing information and mileage are copied only when non-empty, after regEx
                // replacement.
                if(!string.IsNullOrEmpty(p_sysTaskItem.BillingInformation))
                    tskItem.BillingInformation = regEx.Replace(p_sysTaskItem.BillingInformation, replacement);
                if (!string.IsNullOrEmpty(p_sysTaskItem.Mileage))
                    tskItem.Mileage = regEx.Replace(p_sysTaskItem.Mileage, replacement);
            }
            catch (Exception ex)
            {
                // Message and stack trace are logged as two separate entries under the same method
                // name.
                m_objLogFile.LogError("EwsEngine", "convertTaskItemToEwsTask", ex.Message);
                m_objLogFile.LogError("EwsEngine", "convertTaskItemToEwsTask", ex.StackTrace);
            }
            return tskItem;

        }

        /// <summary>
        /// Builds the EWS TaskRecurrence from the source ObjectRecurrence: RecurrencePattern picks
        /// the pattern class, then flags on the matching sub-recurrence pick the range. For daily,
        /// weekly and monthly the range order is NoEndDate, then EndAfter, then an end date; weekly
        /// adds the due date and an open end as fallbacks, while yearly has no EndAfter step. If
        /// parsing or a helper throws, the error is logged and the object is returned as built so
        /// far, which may carry a pattern but no range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private TaskRecurrence setRecurrenceForTask(TaskItem p_sysTaskItem)
        {
            // month and dayIndex start as fresh instances and are replaced only in the monthly and
            // yearly branches.
            TaskRecurrence tasRec = new TaskRecurrence();
            Month month = new Month();
            DayOfWeekIndex dayIndex = new DayOfWeekIndex();
            IList<DayOfWeek> tczWeek = null;
            try
            {
                // A recurrence type without a case returns an empty TaskRecurrence with no pattern
                // or range.
                switch (p_sysTaskItem.ObjectRecurrence.RecurrencePattern)
                {
                    case TORTEZA.DalvoNix.RecType.Daily:
                        tasRec.Pattern = new DailyRecurrencePattern(p_sysTaskItem.ObjectRecurrence.DailyRecurrence.Interval);
                        // NoEndDate with a positive Occurrence still yields a counted range:
                        // NoEndDate true and Occurrence 5 gives five occurrences from
                        // RecurrenceStartDate; only Occurrence 0 or less gives an open-ended
                        // range.
                        if (p_sysTaskItem.ObjectRecurrence.DailyRecurrence.NoEndDate)
                        {
                            if (p_sysTaskItem.ObjectRecurrence.DailyRecurrence.Occurrence > 0)
                                tasRec.Range = new NumberedRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.DailyRecurrence.Occurrence);
                            else
                            {
                                tasRec.Range = new NoEndRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate);
                            }
                        }
                        else if (p_sysTaskItem.ObjectRecurrence.DailyRecurrence.EndAfter)
                        {
                            // EndAfter passes Occurrence as it is, with no positivity check,
                            // unlike the weekly branch.
                            tasRec.Range = new NumberedRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.DailyRecurrence.Occurrence);
                        }
                        else if (p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate > DateTime.MinValue)
                        {
                            // When none of the three conditions hold, Range is left unset.
                            tasRec.Range = new EndDateRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate);
                        }
                        break;
                    case TORTEZA.DalvoNix.RecType.Weekly:
                        // getWeekDays turns the stored weekday string into the EWS weekday list;
                        // it also receives the whole recurrence object.
                        tczWeek = getWeekDays(p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.WeekDays, p_sysTaskItem.ObjectRecurrence);
                        tasRec.Pattern = new WeeklyRecurrencePattern(p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.Interval, tczWeek);
                        if (p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.NoEndDate)
                        {
                            if (p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.Occurrence > 0)
                                tasRec.Range = new NumberedRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.Occurrence);
                            else
                            {
                                tasRec.Range = new NoEndRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate);
                            }
                        }
                        else if (p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.EndAfter)
                        {
                            // EndAfter with an Occurrence of 0 or less leaves Range unset.
                            if (p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.Occurrence > 0)
                                tasRec.Range = new NumberedRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.WeeklyRecurrence.Occurrence);
                        }
                        else if (p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate > DateTime.MinValue && p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate <= p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate)
                        {
                            // The recurrence end date is used only when it is not before the start
                            // date.
                            tasRec.Range = new EndDateRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate);
                        }
                        else if (p_sysTaskItem.DueDate > DateTime.MinValue && p_sysTaskItem.DueDate > p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate)
                        {
                            // Falls back to the task due date as the range end when it lies after
                            // the recurrence start.
                            tasRec.Range = new EndDateRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.DueDate);
                        }
                        else
                        {
                            // With no usable count, end date or due date the weekly task repeats
                            // without end.
                            tasRec.Range = new NoEndRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate);
                        }
                        break;
                    case TORTEZA.DalvoNix.RecType.Monthly:
                        // The day subtype repeats on a fixed day of the month; DayOfMonth is a
                        // string, and a non-numeric value throws into the catch, leaving the
                        // pattern unset.
                        if (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.RecSubType == TORTEZA.DalvoNix.RecSubType.day)
                        {
                            tasRec.Pattern = new AbsoluteMonthlyRecurrencePattern(p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Interval,
                                                                          Int32.Parse(p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.DayOfMonth));
                        }
                        else
                        {
                            // A dot in Week_Day means a week number precedes the weekday names,
                            // for example "2.Monday" or "2.Monday;Wednesday".
                            if (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week_Day.Contains("."))
                            {
                                string[] strTczMonth = null;
                                if (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week_Day.Contains(".") && p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week_Day.Contains(";"))
                                {
                                    // With both separators the string is split on ';' first:
                                    // "2.Monday;Wednesday" becomes "2.Monday" and "Wednesday".
                                    strTczMonth = (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week_Day.Split(';'));
                                }
                                else if (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week_Day.Contains(";"))
                                    strTczMonth = (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week_Day.Split(';'));
                                else if (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week_Day.Contains("."))
                                    strTczMonth = (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week_Day.Split('.'));

                                string[] strLen = new string[strTczMonth.Length];
                                string strNewWeekDay = "";
                                int j = 0;
                                // Builds a ';'-joined list of weekday names: a segment with a dot
                                // contributes the text after it, a plain segment is added except
                                // in the first position; "2.Monday;Wednesday" gives
                                // ";Monday;Wednesday", and the dot-only case "2.Monday" splits
                                // into "2" and "Monday" and gives ";Monday".
                                foreach (string strWeek in strTczMonth)
                                {
                                    string[] strday = null;
                                    if (strWeek.Contains("."))
                                    {
                                        strday = strWeek.Split('.');
                                        strNewWeekDay = strNewWeekDay + ";" + strday[1];
                                    }
                                    else if (j != 0)
                                        strNewWeekDay = strNewWeekDay + ";" + strWeek;
                                    j++;
                                }
                                // Trimming removes the leading ';' left by the loop, giving
                                // "Monday;Wednesday" or "Monday".
                                strNewWeekDay = strNewWeekDay.Trim(';');
                                // The week number is the text before the first dot of the first
                                // segment, "2" in both examples, cast to Weeks and mapped by
                                // getDayOfWeek.
                                dayIndex = getDayOfWeek((Weeks)int.Parse(strTczMonth[0].Split('.')[0]));
                                tczWeek = getWeekDays(strNewWeekDay, p_sysTaskItem.ObjectRecurrence);
                            }
                            else
                            {
                                // Without a dot, Week_Day holds only weekday names and the week
                                // number comes from the separate numeric Week field.
                                tczWeek = getWeekDays(p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week_Day, p_sysTaskItem.ObjectRecurrence);
                                dayIndex = getDayOfWeek((Weeks)p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Week);
                            }
                            tasRec.Pattern = new RelativeMonthlyRecurrencePattern(p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Interval,
                                                                          tczWeek, dayIndex);
                        }
                        // Monthly ranges follow the same rules as daily ones, including an
                        // unchecked Occurrence for EndAfter.
                        if (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.NoEndDate)
                        {
                            if (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Occurrence > 0)
                                tasRec.Range = new NumberedRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Occurrence);
                            else
                            {
                                tasRec.Range = new NoEndRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate);
                            }
                        }
                        else if (p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.EndAfter)
                        {
                            tasRec.Range = new NumberedRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.MonthlyRecurrence.Occurrence);
                        }
                        else if (p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate > DateTime.MinValue)
                        {
                            tasRec.Range = new EndDateRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate);
                        }
                        break;
                    case TORTEZA.DalvoNix.RecType.Yearly:
                        if (p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.RecSubType == TORTEZA.DalvoNix.RecSubType.day)
                        {
                            // setMonthForTask fills the month from the source; both yearly
                            // subtypes need it.
                            month = setMonthForTask(p_sysTaskItem, month);
                            tasRec.Pattern = new AbsoluteYearlyRecurrencePattern(month, int.Parse(p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.DayOfMonth));
                        }
                        else
                        {
                            month = setMonthForTask(p_sysTaskItem, month);

                            // The weekday enum is turned into its name with ToString so it goes
                            // through the same string parsing in getWeekDays as the weekly and
                            // monthly days.
                            tczWeek = getWeekDays(p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.WeekDaysEnum.ToString(), p_sysTaskItem.ObjectRecurrence);
                            dayIndex = getDayOfWeek(p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.WeekEnum);
                            tasRec.Pattern = new RelativeYearlyRecurrencePattern(month, tczWeek, dayIndex);
                        }
                        // Yearly has no EndAfter case: without NoEndDate, only a set recurrence
                        // end date produces a range.
                        if (p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.NoEndDate)
                        {
                            if (p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.Occurrence > 0)
                                tasRec.Range = new NumberedRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.YearlyRecurrence.Occurrence);
                            else
                            {
                                tasRec.Range = new NoEndRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate);
                            }
                        }
                        else if (p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate > DateTime.MinValue)
                        {
                            // When the recurrence end date equals the due date, the due date
                            // itself is passed as the range end.
                            if (p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate != p_sysTaskItem.DueDate)
                            {
                                tasRec.Range = new EndDateRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.ObjectRecurrence.RecurrenceEndDate);
                            }
                            else
                            {
                                tasRec.Range = new EndDateRecurrenceRange(p_sysTaskItem.ObjectRecurrence.RecurrenceStartDate, p_sysTaskItem.DueDate);
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Logged, not rethrown, so the caller still attaches the partly built recurrence.
                m_objLogFile.LogError("EwsEngine", "setRecurrenceForTask", ex.Message);
                m_objLogFile.LogError("EwsEngine", "setRecurrenceForTask", ex.StackTrace);
            }
            return tasRec;
        }

        /// <summary>
        /// Creates a EWS Item
        /// </summary>
        /// <param name="genericItem">Item to create</param>
        /// <param name="p_currentFolderId">Target folder</param>
        /// <param name="f_genMsgItem">Source item holding the attachments</param>
        /// <param name="p_bLoadEml">True when attachments must not be added</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool saveItem(Item genericItem, FolderId p_currentFolderId, GenericMessageItem f_genMsgItem, bool p_bLoadEml)
        {
            // newItem and genericItem refer to the same object; the fallback branch below reads
            // the runtime type from genericItem and sends newItem.
            Item newItem = genericItem;
            Folder system_folder = null;
            Folder parentFolder = null;
            // id starts as an empty ItemId; the attachment step below runs only after a create has
            // filled in its Id.
            ItemId id = new ItemId();
            Response response = null;
            bool bItemCreated = false;
            // Counts failed attempts; the loop stops after three failures or as soon as an item is
            // created.
            int iRetryCount = 0;
            try
            {
                // Once any call has found the mailbox full, later items skip creation; the flag is
                // read only here, so an item already in the loop keeps retrying.
                if (MailBoxSizeExceed == false)
                {
                    while (iRetryCount < 3)
                    {
                        try
                        {
                            // Ends the loop on the pass after a create succeeded inside the catch
                            // handlers below, since those paths do not break out themselves.
                            if (bItemCreated && iRetryCount > 0)
                                break;
                            // First attempt: create the item straight in the target folder.
                            id = m_services.CreateItem(newItem, p_currentFolderId);
                            bItemCreated = true;
                            break;
                        }
                        catch (ServiceRequestException ex)
                        {
                            // Each service failure uses up one of the three attempts before the
                            // message-specific handling below runs.
                            iRetryCount++;
                            m_objLogFile.LogError("EwsEngine", "Save Item", ex.Message);
                            if (ex.Message.Contains("Mailbox has exceeded maximum mailbox size."))
                            {
                                // Double-checked under the lock so that, with several threads, the
                                // full-mailbox error is logged and the flag set only once.
                                lock (m_objLockObj)
                                {
                                    if (MailBoxSizeExceed == false)
                                    {
                                        m_objLogFile.LogError("EwsEngine", "Save Item", ex.Message);
                                        MailBoxSizeExceed = true;
                                    }
                                }
                            }
                            // For a server busy message the method waits 60 seconds and makes one
                            // extra create in the target folder; on success the next loop pass
                            // ends the loop.
                            if (ex.Message.Contains("The server cannot service this request right now. Try again later."))
                            {
                                Thread.Sleep(60000);
                                try
                                {
                                    id = m_services.CreateItem(newItem, p_currentFolderId);
                                    bItemCreated = true;
                                    m_objLogFile.LogError("EwsEngine", "Save Item", "=====SUCESS");
                                }
                                catch (Exception ex1)
                                {
                                    m_objLogFile.LogError("EwsEngine", "Save Item", ex.FaultString);
                                    m_objLogFile.LogError("EwsEngine", "Save Item", ex.RequestBody);
                                }
                            }
                            else if (ex.Message.Contains("The request failed schema validation"))
                            {
                                // Schema validation failures are logged with the fault text and
                                // retried unchanged on the next pass.
                                m_objLogFile.LogError("EwsEngine", "Save Item", "Service Exception : ");
                                m_objLogFile.LogError("EwsEngine", "Save Item", ex.FaultString);
                            }
                            else
                            {
                                try
                                {
                                    // Other service errors fall back to creating the item in the
                                    // mailbox's standard folder for its runtime type and then
                                    // moving it; types not listed leave id unchanged.
                                    switch (Convert.ToString(genericItem.GetType()))
                                    {
                                        case "Independentsoft.Exchange.Task":
                                            id = m_services.CreateItem(newItem, StandardFolder.Tasks);
                                            response = m_services.MoveItem(id, p_currentFolderId);
                                            // MoveItem returns the moved item with its own id, so
                                            // id is replaced with the id from the response; later
                                            // attachments go to the moved item.
                                            id = ((ItemInfoResponse)response).Items[0].ItemId;
                                            break;
                                        case "Independentsoft.Exchange.Contact":
                                        case "Independentsoft.Exchange.DistributionList":
                                            id = m_services.CreateItem(newItem, StandardFolder.Contacts);
                                            response = m_services.MoveItem(id, p_currentFolderId);
                                            id = ((ItemInfoResponse)response).Items[0].ItemId;
                                            break;
                                        case "Independentsoft.Exchange.Journal":
                                            id = m_services.CreateItem(newItem, StandardFolder.Journal);
                                            response = m_services.MoveItem(id, p_currentFolderId);
                                            id = ((ItemInfoResponse)response).Items[0].ItemId;
                                            break;
                                        case "Independentsoft.Exchange.Notes":
                                            id = m_services.CreateItem(newItem, StandardFolder.Notes);
                                            response = m_services.MoveItem(id, p_currentFolderId);
                                            id = ((ItemInfoResponse)response).Items[0].ItemId;
                                            break;
                                        case "Independentsoft.Exchange.Appointment":
                                            try
                                            {
                                                // An appointment that fails to be created is retried
                                                // once with MeetingTimeZone cleared.
                                                id = m_services.CreateItem(newItem, StandardFolder.Calendar);
                                            }
                                            catch (Exception ex2)
                                            {
                                                Appointment appointment = (Appointment)newItem;
                                                appointment.MeetingTimeZone = null;
                                                id = m_services.CreateItem(appointment, StandardFolder.Calendar);
                                            }
                                            // The move is made only when a create returned an id.
                                            if (id != null)
                                            {
                                                response = m_services.MoveItem(id, p_currentFolderId);
                                                id = ((ItemInfoResponse)response).Items[0].ItemId;
                                            }
                                            break;
                                    }
                                    // A filled-in Id means one of the fallback creates worked; the
                                    // next loop pass then ends the loop.
                                    if (id.Id != null)
                                    {
                                        bItemCreated = true;
                                        m_objLogFile.LogError("Success in second try", "", "");
                                    }
                                }
                                catch (Exception ex1)
                                {
                                    bItemCreated = false;
                                    m_objLogFile.LogError("EwsEngine", "Save Item", ex1.Message);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any non-service exception also uses up one attempt and the create is
                            // repeated.
                            iRetryCount++;
                            m_objLogFile.LogError("EwsEngine", "Save Item", "Failed Item :" + ex.Message);
                        }

                    }
                }

                // Attachments are added only when the source has an attachment list, the item got
                // an id, and the caller did not ask to skip them with p_bLoadEml.
                if (f_genMsgItem.Attachments != null)
                {
                    if (id.Id != null)
                    {
                        if (!p_bLoadEml)
                        {
                            // Resets the shared counter so addAttachments may make its one
                            // throttling retry for this item.
                            m_RetryCount = 1;
                            addAttachments(f_genMsgItem, id);
                            // The item counts as created once attachments have been attempted,
                            // whatever the individual attachment results were.
                            bItemCreated = true;
                        }
                    }
                }
                
                return bItemCreated;
            }
            catch (Exception ex)
            {
                // Any unexpected error makes the method report failure instead of throwing.
                bItemCreated = false;
                m_objLogFile.LogError("EwsEngine", "Save Item", ex.Message);
                m_objLogFile.LogError("EwsEngine", "Save Item", ex.StackTrace);
                return bItemCreated;
            }
            finally
            {
                if (newItem != null)
                {
                    newItem = null;
                }
                if (system_folder != null)
                {
                    system_folder = null;
                }
                if (parentFolder != null)
                {
                    parentFolder = null;
                }
                if (response != null)
                {
                    response = null;
                }
            }
        }

        /// <summary>
        /// Adds Attachments to a Ews item
        /// </summary>
        /// <param name="f_genMsgItem">Item holding the attachments</param>
        /// <param name="f_ItemId">Item for which Attachment should be added</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void addAttachments(GenericMessageItem f_genMsgItem, ItemId f_ItemId)
        {
            // One FileAttachment variable is reused for every file in the loop.
            FileAttachment attachment = null;
            try
            {
                // Attachments are sent one at a time, each as its own CreateAttachment call on the
                // already created item.
                foreach (TORTEZA.DalvoNix.Attachment fileCont in f_genMsgItem.Attachments)
                {
                    var fileExt = fileCont.FileName;

                    // Only non-embedded entries are sent as file attachments here; every other
                    // entry goes to addEmbededAttachment.
                    if (fileCont != null && !fileCont.IsEmbeded)
                    {
                        try
                        {
                            // A file without byte content is skipped and nothing is logged.
                            if (fileCont.AsArray == null)
                                continue;
                            attachment = new FileAttachment(fileCont.AsArray, fileCont.FileName);

                            // The contact photo flag is set only when the request version is
                            // neither Exchange2007_SP1 nor Exchange2010.
                            if (fileCont.AttachmentContactPhoto && m_services.RequestServerVersion != RequestServerVersion.Exchange2007_SP1 && m_services.RequestServerVersion != RequestServerVersion.Exchange2010)
                                attachment.IsContactPhoto = true;
                            // A content id is copied so HTML bodies that reference the attachment
                            // inline can resolve it.
                            if (fileCont.ContentID != null && fileCont.ContentID != "")
                                attachment.ContentId = fileCont.ContentID;

                            // Attaches the file to the item whose id came from saveItem.
                            m_services.CreateAttachment(attachment, f_ItemId);
                        }
                        catch (Exception ex)
                        {
                            // A failure on one file is logged and the loop goes on to the next
                            // attachment.
                            m_objLogFile.LogError("EwsEngine", "AddAttachments", ex.Message);
                            m_objLogFile.LogError("EwsEngine", "AddAttachments", ex.StackTrace);
                        }
                    }
                    else
                    {
                        // Resets the shared retry counter before handing the entry to
                        // addEmbededAttachment.
                        m_RetryCount = 1;
                        addEmbededAttachment(f_ItemId, fileCont, null);
                    }
                }
            }
            catch (Exception exa)
            {
                m_objLogFile.LogError("EwsEngine", "AddAttachments", exa.Message);
                m_objLogFile.LogError("EwsEngine", "AddAttachments", exa.StackTrace);
                // Only a server busy error that escapes the loop triggers a retry; it waits 60
                // seconds first.
                if (exa.Message.Contains("The server cannot service this request right now. Try again later."))
                {
                    Thread.Sleep(60000);
                    // m_RetryCount is 1 only on the first pass, so the whole method is rerun at
                    // most once; the rerun starts again from the first attachment.
                    if (m_RetryCount == 1)
                    {
                        try
                        {
                            // Incremented before the recursive call so a second busy error inside
                            // it does not recurse again.
                            m_RetryCount++;
                            m_objLogFile.LogError("EwsEngine", "AddAttachments", "==========TRYING AGAIN=========");
                            addAttachments(f_genMsgItem, f_ItemId);
                        }
                        catch (Exception ex) { }
                    }
                }

            }
        }
    }
}
