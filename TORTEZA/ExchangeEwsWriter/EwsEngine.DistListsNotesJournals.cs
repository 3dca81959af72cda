/*
 * Converts source mailbox records into Independentsoft Exchange objects for writing over EWS:
 * distribution lists become contact groups, note items become notes and journal items become
 * journal entries. Small helpers translate a task's yearly month and a weekday string into EWS
 * enums, and look up a server time zone by name. The three item converters share one body
 * strategy: take HTML as it is, or turn RTF into HTML through ConvertRtfToHtml, then a helper
 * converter, then plain text pulled out by a RichTextBox. Text fields pass through the shared
 * regEx field, replaced with either replacement or an empty string, before they are assigned. Each
 * converter logs failures through m_objLogFile and returns whatever it had filled in so far
 * instead of throwing.
 */
using System;
using System.Security;
using System.Windows.Forms;

using TORTEZA.DalvoNix;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Itenso.Rtf;
using Independentsoft.Exchange;
using DayOfWeek = Independentsoft.Exchange.DayOfWeek;
using Recurrence = TORTEZA.DalvoNix.Recurrence;
using TORTEZA.MessagingHelper;

namespace TORTEZA.ExchangeEwsWriter
{
    internal partial class EwsEngine
    {
        #region recurrence-days-of-week
        /// <summary>
        /// Maps a task's yearly recurrence month onto the EWS Month enum. A month with no matching
        /// case returns p_month unchanged, so the value the caller passes in is the result for it.
        /// The item, its ObjectRecurrence and its YearlyRecurrence must be non-null, because
        /// nothing here catches the dereference. NoInlining stops the JIT from inlining the method,
        /// so it keeps its own frame in stack traces.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static global::Independentsoft.Exchange.Month setMonthForTask(TaskItem p_sysAppointmentItem, global::Independentsoft.Exchange.Month p_month)
        {
            switch (p_sysAppointmentItem.ObjectRecurrence.YearlyRecurrence.MonthOfYearEnum)
            {
                case Months.April:
                    p_month = global::Independentsoft.Exchange.Month.April;
                    break;
                case Months.August:
                    p_month = global::Independentsoft.Exchange.Month.August;
                    break;
                case Months.December:
                    p_month = global::Independentsoft.Exchange.Month.December;
                    break;
                case Months.February:
                    p_month = global::Independentsoft.Exchange.Month.February;
                    break;
                case Months.January:
                    p_month = global::Independentsoft.Exchange.Month.January;
                    break;
                case Months.July:
                    p_month = global::Independentsoft.Exchange.Month.July;
                    break;
                case Months.June:
                    p_month = global::Independentsoft.Exchange.Month.June;
                    break;
                case Months.March:
                    p_month = global::Independentsoft.Exchange.Month.March;
                    break;
                case Months.May:
                    p_month = global::Independentsoft.Exchange.Month.May;
                    break;
                case Months.November:
                    p_month = global::Independentsoft.Exchange.Month.November;
                    break;
                case Months.October:
                    p_month = global::Independentsoft.Exchange.Month.October;
                    break;
                case Months.September:
                    p_month = global::Independentsoft.Exchange.Month.September;
                    break;
            }
            return p_month;
        }

        /// <summary>
        /// Turns a semicolon-separated day list into EWS DayOfWeek values. A token may be a digit,
        /// with 0 for Sunday through 6 for Saturday and 8 for the all-day value, or an English day
        /// name. Unknown tokens are dropped without notice. Any exception, including one from a
        /// null p_WeekDays, is logged, and the list built so far is returned, possibly empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private IList<global::Independentsoft.Exchange.DayOfWeek> getWeekDays(string p_WeekDays, Recurrence p_recurrence)
        {
            IList<global::Independentsoft.Exchange.DayOfWeek> objCollDaysOfWeek = new List<global::Independentsoft.Exchange.DayOfWeek>();
            try
            {
                // RemoveEmptyEntries makes "1;;3" yield two tokens, so doubled or trailing
                // separators do not change the day count that the yearly branch depends on.
                string[] saDayOfWeek = p_WeekDays.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                if (saDayOfWeek != null)
                {
                    int iNoOfDays = saDayOfWeek.Length;

                    // Yearly patterns collapse by count alone: seven tokens become Day, five
                    // become Weekday and two become WeekendDay, without checking which days were
                    // given. For example, "1;2;3;4;5" gives a single Weekday entry, and any two
                    // tokens, such as "1;3", give WeekendDay. Any other count maps each token on
                    // its own.
                    if (p_recurrence.RecurrencePattern == RecType.Yearly)
                    {
                        if (iNoOfDays == 7)
                        {
                            objCollDaysOfWeek.Add(global::Independentsoft.Exchange.DayOfWeek.Day);
                        }
                        else if (iNoOfDays == 5)
                        {
                            objCollDaysOfWeek.Add(global::Independentsoft.Exchange.DayOfWeek.Weekday);
                        }
                        else if (iNoOfDays == 2)
                        {
                            objCollDaysOfWeek.Add(global::Independentsoft.Exchange.DayOfWeek.WeekendDay);
                        }
                        else
                        {
                            // Here tokens are matched exactly as split, with no dot handling, so
                            // each recognised token adds one entry.
                            for (int i = 0; i < iNoOfDays; i++)
                            {
                                string DayOfWeek = saDayOfWeek[i].ToString();
                                switch (DayOfWeek)
                                {
                                    case "1":
                                    case "Monday":
                                        objCollDaysOfWeek.Add(global::Independentsoft.Exchange.DayOfWeek.Monday);
                                        break;
                                    case "2":
                                    case "Tuesday":
                                        objCollDaysOfWeek.Add(global::Independentsoft.Exchange.DayOfWeek.Tuesday);
                                        break;
                                    case "3":
                                    case "Wednesday":
                                        objCollDaysOfWeek.Add(global::Independentsoft.Exchange.DayOfWeek.Wednesday);
                                        break;
                                    case "4":
                                    case "Thursday":
                                        objCollDaysOfWeek.Add(global::Independentsoft.Exchange.DayOfWeek.Thursday);
                                        break;
                                    case "5":
                                    case "Friday":
                                        objCollDaysOfWeek.Add(global::Independentsoft.Exchange.DayOfWeek.Friday);
                                        break;
                                    case "6":
                                    case "Saturday":
                                        objCollDaysOfWeek.Add(global::Independentsoft.Exchange.DayOfWeek.Saturday);
                                        break;
                                    case "0":
                                    case "Sunday":
                                        objCollDaysOfWeek.Add(global::Independentsoft.Exchange.DayOfWeek.Sunday);
                                        break;
                                    case "8":
                                    case "AllDay":
                                        objCollDaysOfWeek.Add(global::Independentsoft.Exchange.DayOfWeek.Day);
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Non-yearly patterns map every token, so the result holds one entry per
                        // recognised token, duplicates included.
                        for (int i = 0; i < iNoOfDays; i++)
                        {
                            string DayOfWeek = saDayOfWeek[i].ToString();
                            // A token containing a dot keeps only the text after its first dot, so
                            // "2.Tuesday" is matched as "Tuesday". A trailing dot leaves an empty
                            // string, which matches no case.
                            if (DayOfWeek.Contains("."))
                            {
                                DayOfWeek = DayOfWeek.Substring(DayOfWeek.IndexOf(".") + 1);
                            }
                            switch (DayOfWeek)
                            {
                                case "1":
                                case "Monday":
                                    objCollDaysOfWeek.Add(global::Independentsoft.Exchange.DayOfWeek.Monday);
                                    break;
                                case "2":
                                case "Tuesday":
                                    objCollDaysOfWeek.Add(global::Independentsoft.Exchange.DayOfWeek.Tuesday);
                                    break;
                                case "3":
                                case "Wednesday":
                                    objCollDaysOfWeek.Add(global::Independentsoft.Exchange.DayOfWeek.Wednesday);
                                    break;
                                case "4":
                                case "Thursday":
                                    objCollDaysOfWeek.Add(global::Independentsoft.Exchange.DayOfWeek.Thursday);
                                    break;
                                case "5":
                                case "Friday":
                                    objCollDaysOfWeek.Add(global::Independentsoft.Exchange.DayOfWeek.Friday);
                                    break;
                                case "6":
                                case "Saturday":
                                    objCollDaysOfWeek.Add(global::Independentsoft.Exchange.DayOfWeek.Saturday);
                                    break;
                                case "0":
                                case "Sunday":
                                    objCollDaysOfWeek.Add(global::Independentsoft.Exchange.DayOfWeek.Sunday);
                                    break;
                                case "8":
                                case "AllDay":
                                    objCollDaysOfWeek.Add(global::Independentsoft.Exchange.DayOfWeek.Day);
                                    break;
                                // Only this branch recognises "WeekendDays" as a token. In the
                                // yearly branch it is dropped.
                                case "WeekendDays":
                                    objCollDaysOfWeek.Add(global::Independentsoft.Exchange.DayOfWeek.WeekendDay);
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message and the stack trace are logged as separate entries. The caller still
                // receives the collection, so a failure shows up only as fewer days or none.
                m_objLogFile.LogError("EwsEngine", "getWeekDays", "ConvertToICS  -> getBodyData() : " + ex.Message);
                m_objLogFile.LogError("EwsEngine", "getWeekDays", " Stack Strace : " + ex.StackTrace);
            }
            return objCollDaysOfWeek;
        }

        #endregion

        #region exchange-ews-convert-to-exchange-formatted-items
        /// <summary>
        /// Finds a server time zone whose name contains the cleaned-up name. The name is passed
        /// through regEx and trimmed, and any name containing "Greenwich" is searched for as
        /// "Chennai". The first definition in server order whose Name contains the search text
        /// wins. Returns null when nothing matches or the server call keeps failing. name must not
        /// be null, because the replacement runs before any try.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private TimeZoneDefinition GetTimeZone(global::Independentsoft.Exchange.Service service, string name)
        {
            name = regEx.Replace(name, replacement);
            name = name.Trim();
            if (name.Contains("Greenwich"))
            {
                name = "Chennai";
            }
            try
            {
                int retryCount = 0;
                // Up to three attempts are made: each exception from GetServerTimeZones or its
                // enumeration raises retryCount, and after the third failure the loop ends with
                // null. A pass that finishes without a match breaks out at once instead of
                // retrying, since the list was fetched.
                while (retryCount < 3)
                {
                    try
                    {
                        foreach (TimeZoneDefinition def in service.GetServerTimeZones().TimeZoneDefinitions)
                        {
                            // Every definition examined is logged at debug level, so a successful
                            // lookup logs the zones up to and including the match.
                            m_objLogFile.LogDebug("EwsEngine Time zone : " + def.Name);
                            if (def.Name.Contains(name))
                            {
                                return def;
                            }
                        }
                        break;
                    }
                    catch (global::System.Exception)
                    {
                        retryCount++;
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Builds an Itenso RTF document and converts it to HTML. On success, p_Exception stays
        /// false and the HTML is returned. On any exception, the error is logged, p_Exception is
        /// set to true and null is returned. The item converters treat a null result as the cue to
        /// try the helper converter.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal string ConvertRtfToHtml(string RtfScript, out bool p_Exception)
        {
            p_Exception = false;
            Itenso.Rtf.Converter.Html.RtfHtmlConvertSettings oSettings = null;
            string sRes = null;
            try
            {
                if (!String.IsNullOrEmpty(RtfScript))
                {
                    // Embedded NUL characters are stripped before parsing. Null or empty input
                    // skips this step and goes straight to BuildDoc, where any failure is caught
                    // below.
                    RtfScript = RtfScript.Replace("\0", "");
                }
                IRtfDocument oDoc = Itenso.Rtf.Support.RtfInterpreterTool.BuildDoc(RtfScript);
                oSettings = new Itenso.Rtf.Converter.Html.RtfHtmlConvertSettings();
                // ConvertScope All asks the converter for every part of its output, not a subset.
                oSettings.ConvertScope = Itenso.Rtf.Converter.Html.RtfHtmlConvertScope.All;
                Itenso.Rtf.Converter.Html.RtfHtmlConverter oConv = new Itenso.Rtf.Converter.Html.RtfHtmlConverter(oDoc, oSettings);
                sRes = oConv.Convert();
            }
            catch (Exception ex)
            {
                p_Exception = true;
                m_objLogFile.LogError("EwsEngine->", "ConvertRtfToHtml :: ", ex.Message.ToString());
                m_objLogFile.LogError("EwsEngine", "ConvertRtfToHtml", " Stack Strace : " + ex.StackTrace);
            }
            finally
            {
                oSettings = null;
                RtfScript = null;
            }
            return sRes;
        }



        /// <summary>
        /// Builds an EWS DistributionList from a source list: display name, one body, subject,
        /// members and categories. Source fields that are null or empty are left unset. Any
        /// exception is logged and the partly filled group is returned, so members added before the
        /// failure are kept.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private global::Independentsoft.Exchange.DistributionList convertDistListItemToEwsContactGroup(DistListItem p_sysDistListItem)
        {
            global::Independentsoft.Exchange.DistributionList objEwsContactGroup = new global::Independentsoft.Exchange.DistributionList();
            try
            {
                // DisplayName is cleaned with replacement, while the subject, plain body, members
                // and categories below use an empty string. Matched text is therefore substituted
                // here but removed there.
                if (p_sysDistListItem.DLName != null && p_sysDistListItem.DLName != "")
                {
                    objEwsContactGroup.DisplayName = regEx.Replace(p_sysDistListItem.DLName, replacement);
                }
                // Body precedence is HTML, then RTF, then plain text. The else-if chain sets only
                // the first non-empty source.
                if (p_sysDistListItem.HTMLBody != null && p_sysDistListItem.HTMLBody != "")
                {
                    objEwsContactGroup.Body = new global::Independentsoft.Exchange.Body(p_sysDistListItem.HTMLBody, global::Independentsoft.Exchange.BodyType.HTML);
                }
                else if (p_sysDistListItem.RTFBody != null && p_sysDistListItem.RTFBody != "")
                {
                    bool isException = false;
                    string sTemp = null;
                    try
                    {
                        // The rethrow hands any error to the outer catch, which abandons the rest
                        // of the conversion. ConvertRtfToHtml catches its own exceptions, so this
                        // call normally returns null instead of throwing.
                        sTemp = ConvertRtfToHtml(p_sysDistListItem.RTFBody, out isException);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    // A null from the first converter triggers the helper's converter, and
                    // isException is reset for it. An empty result there marks the attempt as
                    // failed, so both converters failing leaves isException true.
                    if (sTemp == null)
                    {
                        isException = false;
                        sTemp = f_objHelper.Convert_RTF_to_HTML_UsingAspose(p_sysDistListItem.RTFBody);
                        if (string.IsNullOrEmpty(sTemp))
                        {
                            isException = true;
                        }
                    }
                    // HTML is used only when the last attempt succeeded and produced text. An
                    // empty, non-null string from the first converter also falls through to the
                    // RichTextBox path.
                    if (!isException && !string.IsNullOrEmpty(sTemp))
                    {
                        objEwsContactGroup.Body = new global::Independentsoft.Exchange.Body(sTemp, global::Independentsoft.Exchange.BodyType.HTML);
                    }
                    else
                    {
                        // As a last resort, the RTF is loaded into a RichTextBox and its plain
                        // Text is sent with an HTML body type. If the control rejects the RTF, it
                        // throws, and the outer catch ends the conversion before members and
                        // categories are added.
                        RichTextBox r = new RichTextBox();
                        r.Rtf = p_sysDistListItem.RTFBody;
                        objEwsContactGroup.Body = new global::Independentsoft.Exchange.Body(r.Text, global::Independentsoft.Exchange.BodyType.HTML);
                        r.Dispose();
                    }
                }
                else if (p_sysDistListItem.Body != null && p_sysDistListItem.Body != "")
                {
                    // Plain text has matches removed, and it is passed without an explicit body
                    // type.
                    objEwsContactGroup.Body = new global::Independentsoft.Exchange.Body(regEx.Replace(p_sysDistListItem.Body, ""));
                }
                if (p_sysDistListItem.Subject != null && p_sysDistListItem.Subject != "")
                {
                    objEwsContactGroup.Subject = regEx.Replace(p_sysDistListItem.Subject, "");
                }
                // A member is copied only when it has both a name and an address, and the address
                // matches the pattern. The pattern requires a local part of letters, digits or the
                // listed symbols, an @, and dot-separated domain labels that start and end with a
                // letter or digit. Letter case is ignored.
                if (p_sysDistListItem.Members != null)
                {
                    foreach (DistListEntry member in p_sysDistListItem.Members)
                    {
                        global::Independentsoft.Exchange.DistributionListMember objMember = null;

                        if (!String.IsNullOrEmpty(member.Name) && !String.IsNullOrEmpty(member.EmailID))
                        {
                            if (Regex.IsMatch(member.EmailID, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z",
                               RegexOptions.IgnoreCase))
                            {
                                objMember = new global::Independentsoft.Exchange.DistributionListMember(new global::Independentsoft.Exchange.Mailbox(regEx.Replace(member.EmailID, ""), regEx.Replace(member.Name, "")));
                            }
                            else
                            {
                                // An address that fails the pattern is logged, and the member is
                                // dropped, so the group can hold fewer members than the source. An
                                // address whose domain has no dot, such as a bare host name,
                                // fails, because the pattern needs at least one dotted label.
                                m_objLogFile.LogError("EwsEngine", "convertDistListItemToEwsContactGroup", "Member email address not valid : " + member.EmailID);
                            }
                        }
                        else
                        {
                            // A member missing its name or its address is not skipped. It is
                            // replaced by a fixed mailbox address with no display name, so the
                            // source's member count is kept.
                            objMember = new global::Independentsoft.Exchange.DistributionListMember(new global::Independentsoft.Exchange.Mailbox("default@default.com"));
                        }
                        if (objMember != null)
                        {
                            objEwsContactGroup.Members.Add(objMember);
                        }
                    }
                }
                // Categories are split on commas and semicolons, with empty pieces dropped and
                // each piece trimmed, so "Work, Home;" yields "Work" and "Home".
                if (p_sysDistListItem.Categories != null)
                {
                    char[] delimiters = new char[] { ',', ';' };
                    string[] sCategories = p_sysDistListItem.Categories.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string sCat in sCategories)
                    {
                        if (!String.IsNullOrEmpty(sCat))
                        {
                            string sFinalCat = sCat.Trim();
                            objEwsContactGroup.Categories.Add(regEx.Replace(sFinalCat, ""));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("EwsEngine", "convertDistListItemToEwsContactGroup", ex.Message);
                m_objLogFile.LogError("EwsEngine", "convertDistListItemToEwsContactGroup", ex.StackTrace);
            }
            return objEwsContactGroup;
        }

        /// <summary>
        /// Builds an EWS Note from a source note: body, subject, importance, categories, color and
        /// flag values. Exceptions are logged, and the note built so far is returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private global::Independentsoft.Exchange.Note convertNoteItemToEwsNotes(NoteItem p_sysNoteItem)
        {
            global::Independentsoft.Exchange.Note objEwsNotes = new global::Independentsoft.Exchange.Note();
            global::Independentsoft.Exchange.Flag objEwsFlag = new global::Independentsoft.Exchange.Flag();
            try
            {
                // Unlike the other converters, these body checks are separate ifs, so each later
                // non-empty source overwrites the earlier one: RTF wins over HTML, which wins over
                // plain text. An item with both a plain and an HTML body ends up with the cleaned
                // HTML.
                if (p_sysNoteItem.Body != null && p_sysNoteItem.Body != "")
                {
                    objEwsNotes.Body = new global::Independentsoft.Exchange.Body(regEx.Replace(p_sysNoteItem.Body, ""));
                }
                if (p_sysNoteItem.HTMLBody != null && p_sysNoteItem.HTMLBody != "")
                {
                    objEwsNotes.Body = new global::Independentsoft.Exchange.Body(regEx.Replace(p_sysNoteItem.HTMLBody, ""), global::Independentsoft.Exchange.BodyType.HTML);
                }
                // This uses the same converter chain as the contact group, except that an
                // exception from ConvertRtfToHtml is swallowed and treated like a null result.
                if (p_sysNoteItem.RTFBody != null && p_sysNoteItem.RTFBody != "")
                {
                    bool isException = false;
                    string sTemp = null;
                    try
                    {
                        sTemp = ConvertRtfToHtml(p_sysNoteItem.RTFBody, out isException);
                    }
                    catch (Exception)
                    {
                    }
                    if (sTemp == null)
                    {
                        isException = false;
                        sTemp = f_objHelper.Convert_RTF_to_HTML_UsingAspose(p_sysNoteItem.RTFBody);
                        if (String.IsNullOrEmpty(sTemp))
                        {
                            isException = true;
                        }
                    }
                    if (!isException && !string.IsNullOrEmpty(sTemp))
                    {
                        objEwsNotes.Body = new global::Independentsoft.Exchange.Body(sTemp, global::Independentsoft.Exchange.BodyType.HTML);
                    }
                    else
                    {
                        RichTextBox r = new RichTextBox();
                        r.Rtf = p_sysNoteItem.RTFBody;
                        objEwsNotes.Body = new global::Independentsoft.Exchange.Body(r.Text, global::Independentsoft.Exchange.BodyType.HTML); 
                        r.Dispose();
					}
                }
                if (p_sysNoteItem.Subject != null && p_sysNoteItem.Subject != "")
                {
                    if(p_sysNoteItem.Subject.Contains("\0"))
                        objEwsNotes.Subject = p_sysNoteItem.Subject.Replace("\0", "");
					
                    objEwsNotes.Subject = regEx.Replace(p_sysNoteItem.Subject, "");
                }
                // Only 1, 0 and -1 are mapped. Any other value above -2, such as 2, leaves the
                // note's importance at its default.
                if (p_sysNoteItem.Importance > -2) // -2 or less indicate ommitted value
                {
                    switch (p_sysNoteItem.Importance)
                    {
                        case 1:
                            objEwsNotes.Importance = global::Independentsoft.Exchange.Importance.High;
                            break;
                        case 0:
                            objEwsNotes.Importance = global::Independentsoft.Exchange.Importance.Normal;
                            break;
                        case -1:
                            objEwsNotes.Importance = global::Independentsoft.Exchange.Importance.Low;
                            break;
                    }
                }
                // Note categories are split on semicolons only, so "A,B" stays one category.
                // Pieces are trimmed and blank ones skipped before cleaning.
                if (p_sysNoteItem.Categories != null)
                {
                    string[] categories = p_sysNoteItem.Categories.Split(';');
                    foreach (string cat in categories)
                    {
                        string finalCat = cat.Trim();
                        if (finalCat != "")
                        {
                            objEwsNotes.Categories.Add(regEx.Replace(finalCat, ""));
                        }
                    }
                }
                // A color value with no case leaves the note's default color.
                switch (p_sysNoteItem.Color)
                {
                    case (int)NoteColors.Blue:
                        objEwsNotes.Color = global::Independentsoft.Exchange.NoteColor.Blue;
                        break;
                    case (int)NoteColors.Green:
                        objEwsNotes.Color = global::Independentsoft.Exchange.NoteColor.Green;
                        break;
                    case (int)NoteColors.Pink:
                        objEwsNotes.Color = global::Independentsoft.Exchange.NoteColor.Pink;
                        break;
                    case (int)NoteColors.White:
                        objEwsNotes.Color = global::Independentsoft.Exchange.NoteColor.White;
                        break;
                    case (int)NoteColors.Yellow:
                        objEwsNotes.Color = global::Independentsoft.Exchange.NoteColor.Yellow;
                        break;
                    case (int)NoteColors.Red:
                        objEwsNotes.Color = global::Independentsoft.Exchange.NoteColor.White;
                        break;
                }
                // Positive FlagStatus values map COMPLETE to Complete and MARKED to Flagged, and
                // any other positive value to NotFlagged. Zero or a negative value leaves the flag
                // status untouched.
                if (p_sysNoteItem.FlagStatus > 0)
                {
                    switch (p_sysNoteItem.FlagStatus)
                    {
                        case (int)MessagingHelper.Constants.FlagStatus.COMPLETE:
                            objEwsFlag.Status = global::Independentsoft.Exchange.FlagStatus.Complete;
                            break;
                        case (int)MessagingHelper.Constants.FlagStatus.MARKED:
                            objEwsFlag.Status = global::Independentsoft.Exchange.FlagStatus.Flagged;
                            break;
                        default:
                            objEwsFlag.Status = global::Independentsoft.Exchange.FlagStatus.NotFlagged;
                            break;
                    }
                }
                // A due date is copied only when it is later than DateTime.MinValue, which serves
                // here as the not-set value.
                if (p_sysNoteItem.FlagDueBy > DateTime.MinValue)
                {
                    objEwsFlag.DueDate = p_sysNoteItem.FlagDueBy;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("EwsEngine", "convertNoteItemToEwsNotes", ex.Message);
                m_objLogFile.LogError("EwsEngine", "convertNoteItemToEwsNotes", ex.StackTrace);
            }
            return objEwsNotes;
        }

        /// <summary>
        /// Builds an EWS Journal from a source journal item: body, type, companies, subject,
        /// timing, privacy, reminder, flag values, contacts and categories. Exceptions are logged,
        /// and the partly built journal is returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private global::Independentsoft.Exchange.Journal convertJournalItemToEwsJournal(JournalItem p_sysJournalItem)
        {
            global::Independentsoft.Exchange.Journal objEwsJournal = new global::Independentsoft.Exchange.Journal();
            global::Independentsoft.Exchange.Flag objEwsFlag = new global::Independentsoft.Exchange.Flag();
            try
            {
                // As with the contact group, the body comes from HTML, then RTF, then plain text,
                // and only the first non-empty source is used.
                if (p_sysJournalItem.HTMLBody != null && p_sysJournalItem.HTMLBody != "")
                {
                    objEwsJournal.Body = new global::Independentsoft.Exchange.Body(p_sysJournalItem.HTMLBody, global::Independentsoft.Exchange.BodyType.HTML);
                }
                else if (p_sysJournalItem.RTFBody != null && p_sysJournalItem.RTFBody != "")
                {
                    // This is the same three-step RTF chain, with exceptions from the first
                    // converter swallowed and handled like a null result.
                    bool isException = false;
                    string sTemp = null;
                    try
                    {
                        sTemp = ConvertRtfToHtml(p_sysJournalItem.RTFBody, out isException);
                    }
                    catch (Exception)
                    {
                    }
                    if (sTemp == null)
                    {
                        isException = false;
                        sTemp = f_objHelper.Convert_RTF_to_HTML_UsingAspose(p_sysJournalItem.RTFBody);
                        if (String.IsNullOrEmpty(sTemp))
                        {
                            isException = true;
                        }
                    }
                    if (!isException && !String.IsNullOrEmpty(sTemp))
                    {
                        objEwsJournal.Body = new global::Independentsoft.Exchange.Body(sTemp, global::Independentsoft.Exchange.BodyType.HTML);
                    }
                    else
                    {
                        RichTextBox r = new RichTextBox();
                        r.Rtf = p_sysJournalItem.RTFBody;
                        objEwsJournal.Body = new global::Independentsoft.Exchange.Body(r.Text, global::Independentsoft.Exchange.BodyType.HTML); 
                        r.Dispose();
                    }
                }
                else if (p_sysJournalItem.Body != null && p_sysJournalItem.Body != "")
                {
                    objEwsJournal.Body = new global::Independentsoft.Exchange.Body(regEx.Replace(p_sysJournalItem.Body, ""));
                }
                if (p_sysJournalItem.Type != null && p_sysJournalItem.Type != "")
                {
                    objEwsJournal.Type = regEx.Replace(p_sysJournalItem.Type, replacement);
                }
                if (p_sysJournalItem.Companies != null && p_sysJournalItem.Companies != "")
                {
                    // Companies are split on colons and spaces, and each piece is cleaned with
                    // replacement, so "A:B" gives two entries.
                    string[] Companies = p_sysJournalItem.Companies.Split(new char[] { ':', ' ' });
                    foreach (string Company in Companies)
                    {
                        objEwsJournal.Companies.Add(regEx.Replace(Company, replacement));
                    }
                }
                if (p_sysJournalItem.Subject != null && p_sysJournalItem.Subject != "")
                {
                    objEwsJournal.Subject = p_sysJournalItem.Subject;
                    objEwsJournal.Subject = regEx.Replace(objEwsJournal.Subject, replacement);
                }
                // A zero duration is copied. A negative duration leaves the journal's default.
                if (p_sysJournalItem.Duration >= 0)
                {
                    objEwsJournal.Duration = p_sysJournalItem.Duration;
                }
                // The start is copied only when it is later than DateTime.MinValue.
                if (p_sysJournalItem.Start > DateTime.MinValue)
                {
                    objEwsJournal.StartTime = p_sysJournalItem.Start;
                }
                // Without a source end, the end is derived from the journal's StartTime plus
                // Duration minutes: a start of 10:00 with a duration of 45 gives 10:45.
                if (p_sysJournalItem.End > DateTime.MinValue)
                {
                    objEwsJournal.EndTime = p_sysJournalItem.End;
                }
                else
                {
                    objEwsJournal.EndTime = objEwsJournal.StartTime.AddMinutes(p_sysJournalItem.Duration);
                }
                if (p_sysJournalItem.Private)
                {
                    objEwsJournal.IsPrivate = true;
                }
                else
                {
                    objEwsJournal.IsPrivate = false;
                }
                // ReminderIsSet follows the source flag. Minutes are copied only when positive, so
                // a zero-minute reminder keeps the default lead time.
                if (p_sysJournalItem.ReminderSet)
                {
                    objEwsJournal.ReminderIsSet = true;
                    if (p_sysJournalItem.ReminderMinutesBeforeStart > 0)
                    {
                        objEwsJournal.ReminderMinutesBeforeStart = p_sysJournalItem.ReminderMinutesBeforeStart;
                    }
                }
                if (p_sysJournalItem.FlagStatus > 0)
                {
                    switch (p_sysJournalItem.FlagStatus)
                    {
                        case (int)MessagingHelper.Constants.FlagStatus.COMPLETE:
                            objEwsFlag.Status = global::Independentsoft.Exchange.FlagStatus.Complete;
                            break;
                        case (int)MessagingHelper.Constants.FlagStatus.MARKED:
                            objEwsFlag.Status = global::Independentsoft.Exchange.FlagStatus.Flagged;
                            break;
                        default:
                            objEwsFlag.Status = global::Independentsoft.Exchange.FlagStatus.NotFlagged;
                            break;
                    }
                }
                if (p_sysJournalItem.FlagDueBy > DateTime.MinValue)
                {
                    objEwsFlag.DueDate = p_sysJournalItem.FlagDueBy;
                }
                if (p_sysJournalItem.Type != null && p_sysJournalItem.Type != "")
                {
                    objEwsJournal.Type = regEx.Replace(p_sysJournalItem.Type, replacement);
                }
                // The source TypeDescription is assigned here, but whenever Type is non-empty the
                // block below overwrites it with the cleaned Type. The source value therefore
                // survives only when Type is empty.
                if (p_sysJournalItem.TypeDescription != null && p_sysJournalItem.TypeDescription != "")
                {
                    objEwsJournal.TypeDescription = p_sysJournalItem.TypeDescription;
                }
                // Contacts is added as a single entry only when it holds no semicolon. A
                // semicolon-separated list is not added at all.
                if (p_sysJournalItem.Contacts != null && !p_sysJournalItem.Contacts.Contains(";"))
                {
                    objEwsJournal.Contacts.Add(p_sysJournalItem.Contacts);
                }
                if (p_sysJournalItem.Type != null && p_sysJournalItem.Type != "")
                {
                    objEwsJournal.Type = regEx.Replace(p_sysJournalItem.Type, replacement);
                    objEwsJournal.TypeDescription = objEwsJournal.Type;
                }
                // Categories are split on commas and semicolons, trimmed, and blank ones skipped.
                // They are then cleaned with replacement rather than the empty string used for
                // notes and contact groups.
                if (p_sysJournalItem.Categories != null)
                {
                    char[] delimiters = new char[] { ',', ';' };
                    string[] journalCategories = p_sysJournalItem.Categories.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string jCat in journalCategories)
                    {
                        string finalCat = jCat.Trim();
                        if (finalCat != "")
                        {
                            finalCat = regEx.Replace(finalCat, replacement);
                            objEwsJournal.Categories.Add(finalCat);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The journal is still returned after logging, with only the fields set before the
                // failure.
                m_objLogFile.LogError("EwsEngine", "convertJournalItemToEwsJournal", ex.Message);
                m_objLogFile.LogError("EwsEngine", "convertJournalItemToEwsJournal", ex.StackTrace);
            }
            return objEwsJournal;
        }

        #endregion
    }
}
