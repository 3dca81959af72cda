/*
 * Decodes the recurrence data of tasks and appointments into Recurrence objects, filters items by
 * date range, reshapes appointment time-zone text, builds scan flags from the user's item-type
 * choice and writes an appointment to an ICS file. setRecuurence picks recTask or recCalender by
 * the item's runtime type. Each takes the recurrence blob from the caller or from the item's
 * RecurrenceState hex text, picks a pattern from RecurrenceType, and passes the bytes to a pattern
 * reader (setDailyRec, setWeeklyRec, setMonthlyRec or setYearlyRec) and then to an end-date
 * reader. The pattern readers walk the blob at fixed offsets and classify the end by a four-byte
 * marker of 0x2021, 0x2022 or 0x2023. The end-date readers turn minute counts into dates. The
 * static m_EndBy flag is shared: setWeeklyRec sets it for an end-by pattern and the end-date
 * readers clear it after reading an end date, so call order decides its final value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORTEZA.DalvoNix;
using TORTEZA.ICSWriter;
using System.IO;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Logger;
using TORTEZA.MailExaminerCommon;
namespace TORTEZA.SysReader2Helper
{
    /// <summary>
    /// This class provides methods/Functions that are commmon to Major Outlook fies i.e. .nst, .pst, otl, .pab
    /// </summary>
    public class SysReader2CommanMethods
    {
        #region -----------------Class Varibales Declaration--------------

        /// <summary>
        /// One logger is shared by every instance because it is static. The catch blocks of
        /// applyFilter, setRecuurence, recTask and recCalender report through it; the other catch
        /// blocks in this class discard their exceptions.
        /// </summary>
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("");
        /// <summary>
        /// Passed as the class label to every LogError call, so it must be set by the constructor
        /// before any logging method runs.
        /// </summary>
        private string CLASS_NAME;
        /// <summary>
        /// Used to verify which option is used by the user for TaskItem report endBy and endafter case
        /// </summary>
        public static bool m_EndBy = false;
        
        #endregion


        #region --------------- Default Constructor ------------------
        /// <summary>
        /// Default Constructor
        /// </summary>
        public SysReader2CommanMethods()
        {
            // This is the only place CLASS_NAME is assigned; an instance made any other way would
            // log a null class label.
            CLASS_NAME = "SysReader2CommanMethods";
        }
        #endregion

        #region ------------ Common Methods ------------------------

        /// <summary>
        /// Makes sure the target folder exists, has ConvertToICS write the appointment's ICS text
        /// there, and records the returned path on the appointment. Any exception is swallowed, so
        /// on failure ICSPath keeps whatever value it had and the caller gets no signal.
        /// </summary>
        public void CreateIcsFile(ref AppointmentItem p_oCalendar, string p_sFolderPath)
        {
            

            string sICSPath = null;
            try
            {
                // Creation happens only when the folder is missing, so repeated calls for many
                // appointments in one folder do not fail on the existing directory.
                if (!Directory.Exists(p_sFolderPath))
                {
                    Directory.CreateDirectory(p_sFolderPath);
                }
                ConvertToICS oICSWriter = new ConvertToICS(p_oCalendar);
                sICSPath = oICSWriter.str_CreateICSText(p_sFolderPath);
                // The path returned by the writer is stored on the same appointment the caller
                // passed by ref, so the caller sees it without any return value.
                p_oCalendar.ICSPath = sICSPath;
                sICSPath = null;

            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// This function is used to ready the scan object to find out what to scan by checkItemtype
        /// </summary>
        /// <param name="p_oChkItemType">User selected item type to scan/export</param>
        /// <param name="p_scanObj">Scan Object</param>
        /// <remarks></remarks>
        public void GetScanObject(CheckItemType p_oChkItemType, ref scanObject p_scanObj)
        {
            // A fresh scanObject always replaces the caller's object, so flags from an earlier
            // scan never carry over. A null choice yields mail-only scanning; otherwise each user
            // flag is copied one by one.
            p_scanObj = new scanObject();
            //if user selects scan only email boxes
            if (p_oChkItemType != null)
            {
                //If user selects to scan all, set all to true
                if (p_oChkItemType.bChkAll)
                {
                    // Choosing "all" sets all seven kinds and returns at once, so the individual
                    // flags below are not consulted.
                    p_scanObj.m_bMail = true;
                    p_scanObj.m_bCalendar = true;
                    p_scanObj.m_bContact = true;
                    p_scanObj.m_bTask = true;
                    p_scanObj.m_bJournal = true;
                    p_scanObj.m_bNote = true;
                    p_scanObj.m_bDistList = true;
                    return;
                }

                //if user has selected any option, then set it to true in scan object
                if (p_oChkItemType.bCkhMail)
                {
                    // Flags are only ever switched on here; kinds the user did not pick keep the
                    // value the new scanObject starts with.
                    p_scanObj.m_bMail = true;
                }

                if (p_oChkItemType.bCkhCalendar)
                {
                    p_scanObj.m_bCalendar = true;
                }

                if (p_oChkItemType.bCkhContact)
                {
                    p_scanObj.m_bContact = true;
                }

                if (p_oChkItemType.bCkhJournal)
                {
                    p_scanObj.m_bJournal = true;
                }

                if (p_oChkItemType.bCkhNote)
                {
                    p_scanObj.m_bNote = true;
                }

                if (p_oChkItemType.bCkhDistList)
                {
                    p_scanObj.m_bDistList = true;
                }

                if (p_oChkItemType.bCkhTask)
                {
                    p_scanObj.m_bTask = true;

                }
            }
            else
            {
                //scan by default if nothing is passed.
                p_scanObj.m_bMail = true;
            }
        }
        #endregion

        #region ------------- Date Filter functions -------------------



        /// <summary>
        /// Writes through p_bRetVal whether the item falls inside the date range configured for its
        /// kind. Note, appointment, task and journal items are cast to their concrete types and
        /// compared with inclusive From/To bounds. For DistList, StickyNote or any other kind, and
        /// when an exception is caught and logged (for example a failed cast), p_bRetVal keeps the
        /// value the caller passed in.
        /// </summary>
        public void applyFilter(ref bool p_bRetVal, GetParams p_objGetParams, object p_obj, MailItemType p_objMailItemType)
        {
            // A new DateTime equals DateTime.MinValue. It stays that way when an item has no
            // usable date, which decides the comparisons below.
            DateTime msgDate = new DateTime();//stores the msg date for verifiaction

            try
            {
                switch (p_objMailItemType)
                {
                    case MailItemType.Note:
                        {
                            // The Note kind is handled as a Mail item; if the object is not a
                            // Mail, the cast throws and the catch below logs it.
                            Mail item = (Mail)p_obj;

                            //CReating date filter for mail
                            msgDate = item.ReceivedDateTime;
                            // This assignment replaces the received time, so the range test uses
                            // SentOn only.
                            msgDate = item.SentOn;
                            // Both bounds are inclusive. Unlike the other cases, there is no early
                            // pass when a bound is MinValue, so unset mail bounds go straight into
                            // this comparison.
                            if (p_objGetParams.ObjectFilter.ObjDateMailFrom <= msgDate & msgDate <= p_objGetParams.ObjectFilter.ObjDateMailTo)
                            {
                                p_bRetVal = true;
                            }
                            else
                            {
                                p_bRetVal = false;
                            }
                            break;
                        }

                    case MailItemType.Appointment:
                        {
                            AppointmentItem item = (AppointmentItem)p_obj;
                            // An unset bound on either side means no calendar filter, so every
                            // appointment passes.
                            if (p_objGetParams.ObjectFilter.ObjDateCalFrom == DateTime.MinValue || p_objGetParams.ObjectFilter.ObjDateCalTo == DateTime.MinValue)
                            {
                                p_bRetVal = true;
                                return;
                            }
                            // msgDate takes Start only when it is neither MinValue nor the parsed
                            // year-4500 constant; otherwise it stays MinValue.
                            if (item.Start != DateTime.MinValue)
                            {
                                if (item.Start != DateTime.Parse("1/1/4500 12:00:00 AM"))
                                    msgDate = item.Start;
                            }

                            item = null;
                            // Because the early return above guarantees From is later than
                            // MinValue, an appointment whose start was skipped (msgDate still
                            // MinValue) always fails. For example, From 1 March, To 31 March and a
                            // start on 5 March gives true.
                            if (p_objGetParams.ObjectFilter.ObjDateCalFrom <= msgDate & msgDate <= p_objGetParams.ObjectFilter.ObjDateCalTo)
                            {
                                p_bRetVal = true;
                            }
                            else
                            {
                                p_bRetVal = false;
                            }
                            break;
                        }

                    case MailItemType.Task:
                        {
                            TaskItem item = (TaskItem)p_obj;
                            // Same pattern as appointments: an unset task bound lets every task
                            // through.
                            if (p_objGetParams.ObjectFilter.ObjDateTaskFrom == DateTime.MinValue || p_objGetParams.ObjectFilter.ObjDateTaskTo == DateTime.MinValue)
                            {
                                p_bRetVal = true;
                                return;
                            }
                            if (item.StartDate != DateTime.MinValue)
                            {
                                if (item.StartDate != DateTime.Parse("1/1/4500 12:00:00 AM"))
                                    msgDate = item.StartDate;
                            }

                            item = null;
                            // A task whose StartDate was MinValue or the year-4500 constant keeps
                            // msgDate at MinValue and is therefore rejected whenever a range is
                            // set.
                            if (p_objGetParams.ObjectFilter.ObjDateTaskFrom <= msgDate & msgDate <= p_objGetParams.ObjectFilter.ObjDateTaskTo)
                            {
                                p_bRetVal = true;
                            }
                            else
                            {
                                p_bRetVal = false;
                            }
                            break;
                        }

                    case MailItemType.Journal:
                        {
                            JournalItem item = (JournalItem)p_obj;
                            // Journal bounds use their own From/To pair; either one unset means no
                            // filtering.
                            if (p_objGetParams.ObjectFilter.ObjJournalFrom == DateTime.MinValue || p_objGetParams.ObjectFilter.ObjJournalTo == DateTime.MinValue)
                            {
                                p_bRetVal = true;
                                return;
                            }
                            // Start is preferred. End is consulted only when Start is MinValue, so
                            // a Start equal to the year-4500 constant leaves msgDate at MinValue
                            // without looking at End.
                            if (item.Start != DateTime.MinValue)
                            {
                                if (item.Start != DateTime.Parse("1/1/4500 12:00:00 AM"))
                                    msgDate = item.Start;
                            }
                            else if (item.End != DateTime.MinValue)
                            {
                                if (item.End != DateTime.Parse("1/1/4500 12:00:00 AM"))
                                    msgDate = item.End;
                            }

                            item = null;
                            if (p_objGetParams.ObjectFilter.ObjJournalFrom <= msgDate & msgDate <= p_objGetParams.ObjectFilter.ObjJournalTo)
                            {
                                p_bRetVal = true;
                            }
                            else
                            {
                                p_bRetVal = false;
                            }
                            break;
                        }

                    // These items carry no date to compare, so the caller's current p_bRetVal
                    // stands.
                    case MailItemType.DistList:
                        {
                            // sncb not available nothing to apply date filter

                            break;
                        }

                    case MailItemType.StickyNote:
                        {
                            // sncb not available nothing to apply date filter

                            break;
                        }
                }
            }
            catch (Exception exp)
            {
                // Failures here include invalid casts and null filter objects; the result flag is
                // left untouched when this runs.
                m_objLogFile.LogError(CLASS_NAME, "applyFilter", exp);
            }
        }


        /// <summary>
        /// This function evaluates time from timezone and appends same in the stTimeZone of p_oCalander object
        /// </summary>
        /// <param name="p_oCalender">Appointment object</param>
        public void setTimeZone(ref AppointmentItem p_oCalendar)
        {
            // Splits the appointment's TimeZone text into a name part (after the first ')') and an
            // offset part (six characters from index 4), writing the name to TimeZone,
            // StartTimeZone and EndTimeZone and the offset to both offset fields. Every failure is
            // swallowed, so fields written before an exception keep their new values.
            try
            {
                string stTemp = null;
                string stTemp1 = null;
                string stTimeZone = null;
                if (!String.IsNullOrEmpty(p_oCalendar.TimeZone))
                {
                    try
                    {
                        int int_bracketIndex = -1;
                        stTimeZone = p_oCalendar.TimeZone;
                        // Only the first ')' counts; text with no ')' skips the name rewrite but
                        // still goes through the offset extraction.
                        if (stTimeZone.Contains(")"))
                        {
                            int_bracketIndex = stTimeZone.IndexOf(")");
                        }
                        if (int_bracketIndex != -1)
                        {
                            // Example: with "(UTC+05:30) Name", the name part becomes " Name",
                            // keeping its leading space because nothing trims it.
                            stTemp = stTimeZone.Substring(int_bracketIndex + 1);
                            p_oCalendar.TimeZone = stTemp;
                            p_oCalendar.StartTimeZone = stTemp;
                            p_oCalendar.EndTimeZone = stTemp;
                        }
                        // The offset is cut from the original text, not from the shortened name.
                        // In the example above, indexes 4 to 9 give "+05:30", and removing the
                        // colon gives "+0530". Text shorter than ten characters throws, and the
                        // offsets stay unset.
                        stTemp1 = stTimeZone.Substring(4, 6);
                        if (stTemp1.Contains(":"))
                        {
                            stTemp1 = stTemp1.Replace(":", "");
                        }

                        // The offsets are written only when the cut starts with a sign, so text of
                        // another layout changes the name fields but not the offsets.
                        if (stTemp1.StartsWith("+") || stTemp1.StartsWith("-"))
                        {
                            p_oCalendar.StartTimeZoneOffset = stTemp1;
                            p_oCalendar.EndTimeZoneOffset = stTemp1;
                        }
                    }
                    catch (Exception)
                    { }
                    finally { stTemp = null; stTimeZone = null; stTemp1 = null; }
                }
            }
            catch (Exception exp)
            { }
        }


        public void setRecuurence(GenericMessageItem p_oGeneric)
        {
            // Passing null makes the recurrence readers fall back to the item's RecurrenceState
            // hex text.
            setRecuurence(p_oGeneric, null);
        }

        public void setRecuurence(GenericMessageItem p_oGeneric, byte[] pRecurrenceBytes)
        {
            try
            {
                // Dispatch compares the lowercased full type name, so only these two exact types
                // are handled; any other GenericMessageItem, including a subclass with a different
                // name, is left unchanged.
                switch (p_oGeneric.GetType().ToString().ToLower())
                {
                    case "torteza.dalvonix.appointmentitem":
                        recCalender(p_oGeneric, pRecurrenceBytes);
                        break;

                    case "torteza.dalvonix.taskitem":
                        recTask(p_oGeneric, pRecurrenceBytes);
                        break;
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.LogError(CLASS_NAME, "setRecuurence", exp);
            }

        }


        /// <summary>
        /// Builds a Recurrence for a task and stores it in ObjectRecurrence. setTaskRecType first
        /// rewrites RecurrenceType from the blob. Then the start is taken from StartDate or
        /// DueDate, and the pattern and end-date readers run for task codes 0 to 3. Any other code,
        /// or an exception (logged), leaves ObjectRecurrence unassigned.
        /// </summary>
        private void recTask(GenericMessageItem p_oGeneric, byte[] pRecurrenceBytes)
        {
            Recurrence oRecurrence = null;
            byte[] bytes = null;
            TaskItem item = null;
            try
            {
                // This sub function evaluates recurrence from recurrence blob
                oRecurrence = new Recurrence();
                item = (TaskItem)p_oGeneric;

                // Caller-supplied bytes win over the item's stored hex text. If neither exists,
                // bytes stays null, the blob reads below fail, and each of those failures is
                // caught somewhere in the chain.
                if (pRecurrenceBytes != null)
                {
                    bytes = pRecurrenceBytes;
                }
                else if (!String.IsNullOrEmpty(item.RecurrenceState))
                {
                    // SoapHexBinary turns the stored hex text into raw bytes; text that is not
                    // valid hex throws and is logged by the catch below.
                    bytes = SoapHexBinary.Parse(item.RecurrenceState).Value;
                }

                // STP-55067
                setTaskRecType(bytes, ref item);
                // StartDate is used unless it holds the 0001-01-01 default, in which case
                // DueDate takes its place. Later blob reads may still overwrite this start.
                if (item.StartDate.Date != DateTime.MinValue)
                {
                    oRecurrence.RecurrenceStartDate = item.StartDate;
                }
                else
                {
                    oRecurrence.RecurrenceStartDate = item.DueDate;
                }

                // The string copy is taken after setTaskRecType, so it reflects the code decoded
                // from the blob rather than the item's original value.
                oRecurrence.RecurreneType = Convert.ToString(item.RecurrenceType);

                // Task codes run 0 to 3, one lower than the appointment codes in recCalender.
                switch (item.RecurrenceType)
                {
                    case 0://TaskRecursDaily
                        {
                            oRecurrence.RecurrencePattern = TORTEZA.DalvoNix.RecType.daily;
                            Daily oDaily = new Daily();
                            setDailyRec(bytes, ref oDaily);
                            oRecurrence.DailyRecurrence = oDaily;
                            // setDailyRecurrenceEndDate reads the EndBy and EndAfter flags from
                            // oRecurrence.DailyRecurrence, so the assignment just above must come
                            // first.
                            setDailyRecurrenceEndDate(ref oRecurrence, bytes);
                            bytes = null;
                            item.ObjectRecurrence = oRecurrence;
                            break;
                        }

                    case 1://TaskRecursWeekly
                        {

                            oRecurrence.RecurrencePattern = TORTEZA.DalvoNix.RecType.weekly;
                            Weekly oWeekly = new Weekly();
                            setWeeklyRec(bytes, ref oWeekly);
                            oRecurrence.WeeklyRecurrence = oWeekly;
                            // Weekly tasks take both start and end from the fixed offsets of the
                            // blob. When the start there is non-zero, it replaces the
                            // StartDate/DueDate value chosen above.
                            setRecurrenceStartAndEndDate(ref oRecurrence, bytes);
                            item.ObjectRecurrence = oRecurrence;
                            break;
                        }

                    case 2://TaskRecursMonthly
                        {
                            oRecurrence.RecurrencePattern = TORTEZA.DalvoNix.RecType.monthly;
                            Monthly oMonthly = new Monthly();
                            setMonthlyRec(bytes, ref oMonthly);
                            // Monthly tasks locate the dates by scanning for the end marker,
                            // because the monthly layout has a variable length before it.
                            setRecurrenceStartAndEndDateForMonthlyRecurrence(ref oRecurrence, bytes);                            
                            oRecurrence.MonthlyRecurrence = oMonthly;
                            item.ObjectRecurrence = oRecurrence;
                            break;
                        }

                    case 3://TaskRecursYearly
                        {
                            oRecurrence.RecurrencePattern = TORTEZA.DalvoNix.RecType.yearly;
                            Yearly oYearly = new Yearly();
                            // DueDate and EndDate are passed in as the clip dates; the yearly
                            // reader takes the month of the year from the first of them.
                            setYearlyRec(bytes, ref oYearly, item.DueDate, item.EndDate);
                            setRecurrenceStartAndEndDateForMonthlyRecurrence(ref oRecurrence, bytes);
                            oRecurrence.YearlyRecurrence = oYearly;
                            item.ObjectRecurrence = oRecurrence;
                            break;
                        }
                }

            }
            catch (Exception exp)
            {
                m_objLogFile.LogError(CLASS_NAME, "recTask", exp);
            }
            // The changes are already on the caller's object because item is that same object,
            // cast. This assignment only changes the local parameter.
            p_oGeneric = item;
            oRecurrence = null;
            bytes = null;
            item = null;
        }

        /// <summary>
        /// This function is used to set the start and End date for the recurring task/appointment
        /// </summary>
        /// <param name="f_oRecurrence">Recurrence object</param>
        /// <param name="f_oData">String Value</param>
        /// <remarks></remarks>
        private static void setRecurrenceStartAndEndDate(ref Recurrence f_oRecurrence , byte [] f_oData)
        {

            
                        // Reads the recurrence start as a minute count at offset 46 (30 plus 16)
                        // and the end at offset 50, each turned into whole days added to a
                        // year-1601 base. A blob shorter than 50 bytes throws at the first read,
                        // outside the try, so the exception reaches the calling recTask or
                        // recCalender.
                        int length = 30;
                        String startDateHex = BitConverter.ToString(f_oData).Replace("-", "");
                        DateTime oEndDate;
                        oEndDate = new DateTime(1601, 1, 1);

                        System.DateTime origStDate = new DateTime(1601, 1, 1);
                        length+=16;
                        // Example: a stored value of 2880 minutes is two days, so the start
                        // becomes two days after the base date.
                        TimeSpan span = TimeSpan.FromMinutes(BitConverter.ToInt32(f_oData, length));
                        DateTime newDate = new DateTime(1601, 1, 1);
                        // Only span.Days is used, so any leftover hours and minutes are dropped
                        // and the date always falls at midnight.
                        System.DateTime startDate = newDate.AddDays((double)span.Days);

                        try
                        {
                            // When the blob ends exactly four bytes after the start, the offset is
                            // not advanced, so the end is read from the same field and equals the
                            // start.
                            if (((length + 4) != f_oData.Length))
                            {
                                length = length + 4;
                            }
                            span = TimeSpan.FromMinutes(BitConverter.ToInt32(f_oData, length));
                            newDate = new DateTime(1601, 1, 1);
                            oEndDate = newDate.AddDays((double)span.Days);
                            // Runs only when the end read succeeds, clearing the end-by flag that
                            // setWeeklyRec may have raised for this item.
                            m_EndBy = false;
                        }
                        catch (Exception exp)
                        {
                        }
                        // A zero start field gives back the base date itself, and in that case the
                        // start chosen earlier by the caller is kept.
                        if (startDate != origStDate)
                        {
                            f_oRecurrence.RecurrenceStartDate = startDate;
                        }
                        // The end is always written; if its read threw, the base date is stored
                        // instead.
                        f_oRecurrence.RecurrenceEndDate = oEndDate;

                    
        }


        /// <summary>
        /// This function is used to set the start and End date for the recurring task/appointment
        /// </summary>
        /// <param name="f_oRecurrence">Recurrence object</param>
        /// <param name="f_oData">String Value</param>
        /// <remarks></remarks>
        private static void setRecurrenceStartAndEndDateForMonthlyRecurrence(ref Recurrence f_oRecurrence, byte[] f_oData)
        {


            // Same date decoding as setRecurrenceStartAndEndDate, but the offset is found by
            // scanning rather than fixed. That lets monthly and yearly blobs, whose fields before
            // the end marker vary in count, share one routine.
            int length = 0;           
            DateTime oEndDate;
            oEndDate = new DateTime(1601, 1, 1);

            System.DateTime origStDate = new DateTime(1601, 1, 1);

            // The reader is used only to find the marker position; the dates themselves are read
            // from the array with BitConverter.
            BinaryReader reader = new BinaryReader(new MemoryStream(f_oData));

            //read up to the end type marker; the start date follows 18 bytes after it.
            UInt16 BIN_HEADER_16 = 0;
            // Scans two bytes at a time from offset 0. A blob with no marker runs the reader past
            // its end, throwing EndOfStreamException to the caller.
            do
            {
                BIN_HEADER_16 = reader.ReadUInt16();
            } while (BIN_HEADER_16 != 0x2021 && BIN_HEADER_16 != 0x2022 && BIN_HEADER_16 != 0x2023);

            // Example: in a by-day monthly blob the marker sits at offset 26, the reader stops at
            // 28, and the start is read at 46. In a by-weekday blob the marker sits at 30, so the
            // start is read at 50.
            length = (int)reader.BaseStream.Position + 18;
            TimeSpan span = TimeSpan.FromMinutes(BitConverter.ToInt32(f_oData, length));
            DateTime newDate = new DateTime(1601, 1, 1);
            System.DateTime startDate = newDate.AddDays((double)span.Days);

            try
            {
                // As in the fixed-offset version, a blob ending right after the start field makes
                // the end a second read of the start.
                if (((length + 4) != f_oData.Length))
                {
                    length = length + 4;
                }
                span = TimeSpan.FromMinutes(BitConverter.ToInt32(f_oData, length));
                newDate = new DateTime(1601, 1, 1);
                oEndDate = newDate.AddDays((double)span.Days);
                m_EndBy = false;
            }
            catch (Exception exp)
            {
            }
            if (startDate != origStDate)
            {
                f_oRecurrence.RecurrenceStartDate = startDate;
            }
            f_oRecurrence.RecurrenceEndDate = oEndDate;


        }


        /// <summary>
        /// THis function is used to calculate EndDate for the Daily Recurence
        /// </summary>
        /// <param name="f_oRecurrence">Recurrence Object</param>
        /// <param name="f_oData">string bytes</param>
        /// <remarks></remarks>
        private static void setDailyRecurrenceEndDate(ref Recurrence f_oRecurrence, byte[] f_oData)
        {

                // Works out the daily end date. An end-by pattern takes the minute count at offset
                // 46 as days after the base date; an end-after pattern adds whole intervals to
                // RecurrenceStartDate. Any other end type leaves the base date.
                int length = 30;
                String startDateHex = BitConverter.ToString(f_oData).Replace("-", "");
                DateTime oEndDate;
                oEndDate = new DateTime(1601, 1, 1);

                length+=16;
                // This read happens outside the try, so a blob shorter than 50 bytes throws to the
                // caller even when the pattern is end-after.
                TimeSpan span = TimeSpan.FromMinutes(BitConverter.ToInt32(f_oData, length));
                DateTime newDate = new DateTime(1601, 1, 1);

                try
                {
                    // Only one of the two flags is expected to be set; a no-end pattern matches
                    // neither, and the base date remains the end.
                    if (f_oRecurrence.DailyRecurrence.EndBy)
                    {
                        oEndDate = newDate.AddDays((double)span.Days);
                    }
                    else if (f_oRecurrence.DailyRecurrence.EndAfter)
                    {
                        // The end is the start plus (Occurrence - 1) intervals in days.
                        // Example: a start of 10 January with Occurrence 5 and Interval 1 gives 14 January.
                        oEndDate = f_oRecurrence.RecurrenceStartDate.AddDays((double)(f_oRecurrence.DailyRecurrence.Occurrence - 1) * f_oRecurrence.DailyRecurrence.Interval);
                    }

                    // Cleared only if the branch above did not throw.
                    m_EndBy = false;
                }
                catch (Exception exp)
                {
                }

                // Written unconditionally, so a daily task always gets an end date, possibly the
                // base date.
                f_oRecurrence.RecurrenceEndDate = oEndDate;

        }
        /// <summary>
        /// Rewrites the task's RecurrenceType from the blob header. The 16-bit value at offset 6 is
        /// stored first, then replaced by a code 0 to 3 when the value at offset 4 is one of the
        /// four listed. Null or too-short data throws, and RecurrenceType keeps its earlier value.
        /// </summary>
        private void setTaskRecType(byte[] p_oData, ref TaskItem f_oTaskItem)
        {
            string sRecType = null;
            string frmTaskRange = null;
            try
            {
                String s = BitConverter.ToString(p_oData).Replace("-", "");
                int iLoopCnt = 0;
                // These reads only advance past the first two header fields; their values are
                // discarded.
                BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                iLoopCnt = iLoopCnt + 2;
                BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                iLoopCnt = iLoopCnt + 2;
                sRecType = BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                iLoopCnt = iLoopCnt + 2;
                frmTaskRange = BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                f_oTaskItem.RecurrenceType = Convert.ToInt32(frmTaskRange);
                // The comparison is on the decimal text of the signed 16-bit value, so these cases
                // match those decimal numbers exactly. Any other value keeps the number from
                // offset 6.
                switch (sRecType)
                {
                    case "8202":
                        f_oTaskItem.RecurrenceType = 0;
                        break;
                    case "8203":
                        f_oTaskItem.RecurrenceType = 1;//TaskRecursWeekly
                        break;
                    case "8204":
                        f_oTaskItem.RecurrenceType = 2;//TaskRecursMonthly
                        break;
                    case "8205":
                        f_oTaskItem.RecurrenceType = 3;//TaskRecursYearly
                        break;
                }
            }
            catch (Exception exp)
            {
            }
            sRecType = null;
            frmTaskRange = null;

        }

        /// <summary>
        /// Builds a Recurrence for an appointment and stores it in RecurrenceObject. Start and end
        /// come first from ClipStart and ClipEnd, then the pattern reader matching appointment
        /// codes 1 to 4 runs. Only the weekly case replaces those dates from the blob. Exceptions
        /// are logged and leave RecurrenceObject as it was.
        /// </summary>
        private void recCalender(GenericMessageItem p_oGeneric, byte[] pRecurrenceBytes)
        {
            //This sub function evaluates recurrence from appointment recurrence blob

            Recurrence oRecurrence = null;
            byte[] bytes = null;
            AppointmentItem item = null;
            try
            {
                oRecurrence = new Recurrence();
                item = (AppointmentItem)p_oGeneric;
                // The duration is copied directly from the appointment and never read from the
                // blob.
                oRecurrence.Duration = item.Duration;
                oRecurrence.RecurreneType = Convert.ToString(item.RecurrenceType);

                // The clip start is used only when it is neither the year-4500 constant nor
                // MinValue; otherwise RecurrenceStartDate keeps its default.
                if ((item.ClipStart != DateTime.Parse("1/1/4500 12:00:00 AM") && (item.ClipStart != DateTime.MinValue)))
                {
                    oRecurrence.RecurrenceStartDate = item.ClipStart;
                }
                // The end is set from ClipEnd when ClipEnd is not the year-4500 constant and
                // ClipStart is not MinValue.
                if (item.ClipEnd != DateTime.Parse("1/1/4500 12:00:00 AM") && (item.ClipStart != DateTime.MinValue) )
                {
                    oRecurrence.RecurrenceEndDate = item.ClipEnd;
                }

                if (pRecurrenceBytes != null)
                {
                    bytes = pRecurrenceBytes;
                }
                else if (!String.IsNullOrEmpty(item.RecurrenceState))
                {
                    bytes = SoapHexBinary.Parse(item.RecurrenceState).Value;
                }

                oRecurrence.RecurreneType = Convert.ToString(item.RecurrenceType);
                // Zero or negative codes skip pattern decoding, so the appointment gets no
                // RecurrenceObject from this call.
                if (item.RecurrenceType > 0)
                {

                    switch (item.RecurrenceType)
                    {
                        case 1://daily
                            {
                                oRecurrence.RecurrencePattern = TORTEZA.DalvoNix.RecType.daily;
                                Daily oDaily = new Daily();
                                setDailyRec(bytes, ref oDaily);
                                bytes = null;
                                oRecurrence.DailyRecurrence = oDaily;
                                item.RecurrenceObject = oRecurrence;
                                break;
                            }

                        case 2://weekly
                            {
                                oRecurrence.RecurrencePattern = TORTEZA.DalvoNix.RecType.weekly;
                                Weekly oWeekly = new Weekly();
                                setWeeklyRec(bytes, ref oWeekly);
                                // Weekly appointments take start and end from the blob's fixed
                                // offsets, overriding the clip dates set above when the blob's
                                // start is non-zero.
                                setRecurrenceStartAndEndDate(ref oRecurrence , bytes);

                                oRecurrence.WeeklyRecurrence = oWeekly;
                                item.RecurrenceObject = oRecurrence;
                                break;
                            }

                        case 3://monthly
                            {
                                oRecurrence.RecurrencePattern = TORTEZA.DalvoNix.RecType.monthly;
                                Monthly oMonthly = new Monthly();
                                // Monthly appointments keep the clip dates; no blob date reader
                                // runs here.
                                setMonthlyRec(bytes, ref oMonthly);
                                oRecurrence.MonthlyRecurrence = oMonthly;
                                item.RecurrenceObject = oRecurrence;
                                break;
                            }

                        case 4://yearly
                            {
                                oRecurrence.RecurrencePattern = TORTEZA.DalvoNix.RecType.yearly;
                                Yearly oYearly = new Yearly();
                                // ClipStart supplies the month for a yearly pattern, so a missing
                                // clip start leaves the month at its enum default.
                                setYearlyRec(bytes, ref oYearly, item.ClipStart, item.ClipEnd);
                                oRecurrence.YearlyRecurrence = oYearly;
                                item.RecurrenceObject = oRecurrence;
                                break;
                            }
                    }
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.LogError(CLASS_NAME, "recCalender", exp);
            }
            p_oGeneric = item;
            oRecurrence = null;
            bytes = null;
            item = null;
        }

        /// <summary>
        /// Maps a single-day bit (1 for Sunday through 64 for Saturday) or a listed combination to
        /// a WeekDays value. Any other number, such as 3, leaves p_oDay at whatever the caller
        /// passed in.
        /// </summary>
        private void setDayValue(int p_iDay, ref WeekDays p_oDay)
        {
            
            try
            {
                switch (p_iDay)
                {
                    case 1://Sunday
                        p_oDay = WeekDays.Sunday;
                        break;
                    case 2://Monday
                        p_oDay = WeekDays.Monday;
                        break;
                    case 4:
                        p_oDay = WeekDays.Tuesday;
                        break;
                    case 8:
                        p_oDay = WeekDays.Wednesday;
                        break;
                    case 16:
                        p_oDay = WeekDays.Thursday;
                        break;
                    case 32:
                        p_oDay = WeekDays.Friday;
                        break;
                    case 64:
                        p_oDay = WeekDays.Saturday;
                        break;
                    // 62 is 2+4+8+16+32, the Monday to Friday bits together.
                    case 62://Weekdays
                        p_oDay = WeekDays.Weekday;
                        break;
                    // 65 is 1+64, the Sunday and Saturday bits together.
                    case 65://Weekens
                        p_oDay = WeekDays.Weekend;
                        break;
                    // 127 is all seven day bits set.
                    case 127://Weekdays & weekend
                        p_oDay = WeekDays.Weekday_day;
                        break;
                }
            }
            catch (Exception exp)
            {
            }
        }
        /// <summary>
        /// Numbers 1 to 4 map to the first through fourth week, and 5 to the last; anything else
        /// leaves p_objWeek unchanged.
        /// </summary>
        private void setWeekValue(int p_iWeek, ref Weeks p_objWeek)
        {
            try
            {
                switch (p_iWeek)
                {
                    case 1:
                        p_objWeek = Weeks.First;
                        break;
                    case 2:
                        p_objWeek = Weeks.Second;
                        break;
                    case 3:
                        p_objWeek = Weeks.Third;
                        break;
                    case 4:
                        p_objWeek = Weeks.Fourth;
                        break;
                    case 5:
                        p_objWeek = Weeks.Last;
                        break;
                }
            }
            catch (Exception exp)
            {
            }
        }
        /// <summary>
        /// Takes the month as decimal text "1" to "12"; any other text, including "01", leaves
        /// p_oMonth unchanged.
        /// </summary>
        private void setMonthValue(string p_sMonth, ref Months p_oMonth)
        {

            try
            {
                switch (p_sMonth)
                {
                    case "1":
                        p_oMonth = Months.January;
                        break;
                    case "2":
                        p_oMonth = Months.February;
                        break;
                    case "3":
                        p_oMonth = Months.March;
                        break;
                    case "4":
                        p_oMonth = Months.April;
                        break;
                    case "5":
                        p_oMonth = Months.May;
                        break;
                    case "6":
                        p_oMonth = Months.June;
                        break;
                    case "7":
                        p_oMonth = Months.July;
                        break;
                    case "8":
                        p_oMonth = Months.August;
                        break;
                    case "9":
                        p_oMonth = Months.September;
                        break;
                    case "10":
                        p_oMonth = Months.October;
                        break;
                    case "11":
                        p_oMonth = Months.November;
                        break;
                    case "12":
                        p_oMonth = Months.December;
                        break;
                }
            }
            catch (Exception exp)
            {
            }

        }
        /// <summary>
        /// Returns a 32-character array where index i is '1' when bit i of p_iNum is set. The loop
        /// fills it from the high end, and the reverse then puts bit 0 at index 0.
        /// </summary>
        private char[] GetIntBinaryString(int p_iNum)
        {
            char[] b = new char[32];
            int pos = 31;
            int iLoopCnt = 0;

            try
            {
                for (iLoopCnt = 0; iLoopCnt < 32; iLoopCnt++)
                {
                    // Example: 62 has bits 1 to 5 set, so after the reverse, indexes 1 to 5 hold
                    // '1' and all others '0'.
                    if (((p_iNum & (1 << iLoopCnt))) != 0)
                    {
                        b[pos] = '1';
                    }
                    else
                    {
                        b[pos] = '0';
                    }
                    pos--;
                }
                // Without this reverse, index 0 would hold bit 31 and the day numbers produced by
                // setWeek_day would be wrong.
                Array.Reverse(b);
            }
            catch (Exception exp)
            {
            }
            return b;
        }
        /// <summary>
        /// Appends the index of every '1' in the array, each followed by ';', then removes the last
        /// separator. For example, bits 1 and 3 give "1;3".
        /// </summary>
        private void setWeek_day(char[] p_oArray, ref string p_sPattern)
        {
            try
            {
                for (int iLoopCnt = 0; iLoopCnt < p_oArray.Length; iLoopCnt++)
                {
                    if (p_oArray[iLoopCnt] == '1')
                    {
                        // Concatenating onto a null p_sPattern treats it as empty, so callers may
                        // start with null.
                        p_sPattern = p_sPattern + (iLoopCnt.ToString() + ";");
                    }
                }
                // With no '1' at all there is no separator; Remove(-1) throws, the exception is
                // swallowed, and p_sPattern keeps its starting value (null for the callers in this
                // class).
                int s = p_sPattern.LastIndexOf(";");
                p_sPattern = p_sPattern.Remove(s);
            }
            catch (Exception exp)
            {
            }
        }
        /// <summary>
        /// Turns a day bitmask into a semicolon-separated list of bit positions. For example, 62
        /// becomes "1;2;3;4;5".
        /// </summary>
        private void getWeeklyPattern(int p_iPattern, ref string p_sPattern)
        {
            // This sub function extracts weekly pattern from an integer
            try
            {
                char[] b = GetIntBinaryString(p_iPattern);
                setWeek_day(b, ref p_sPattern);
                b = null;

            }
            catch (Exception exp)
            {
            }
        }
        /// <summary>
        /// Decodes a monthly pattern at fixed offsets. It reads the by-day/by-weekday selector at
        /// 6, the interval at 14 and the regenerate flag at 18. Next come either the day number at
        /// 22, or the weekday mask at 22 and the instance at 26. Then it reads the end marker and
        /// the occurrence count. Any exception returns early, keeping whatever fields were already
        /// set.
        /// </summary>
        private void setMonthlyRec(byte[] p_oData, ref Monthly p_oMonthly)
        {
            int period = -1;
            int regenarate = 0;
            string MaskWeek ="";
            int occurrence = -1;
            int day = -1;
            string strtemp = null;
            int iLoopCnt = 0;
            byte[] actualbytes = null;

            String recurrenceData = BitConverter.ToString(p_oData).Replace("-", "");
            try
            {
                // Offsets 0, 2 and 4 and, further on, 8 and 10 are skipped; their values are read
                // and dropped.
                BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                iLoopCnt += 2;
                BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                iLoopCnt += 2;
                BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                iLoopCnt += 2;
                //Determine whether month is specified by day or week(day)
                string monthly = BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                iLoopCnt += 2;
                BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                iLoopCnt += 2;
                Int32 BinMinus1 = BitConverter.ToInt32(p_oData, iLoopCnt);
                BinMinus1.ToString();
                iLoopCnt += 4;
                period = BitConverter.ToInt32(p_oData, iLoopCnt);
                iLoopCnt += 4;
                regenarate = BitConverter.ToInt32(p_oData, iLoopCnt);
                iLoopCnt += 4;
                // A selector of 2 means a day-of-month pattern; every other value is handled as a
                // weekday-of-month pattern.
                if ((monthly.Equals(("2"))))
                {
                    
                    day = BitConverter.ToInt32(p_oData, iLoopCnt);
                    iLoopCnt = iLoopCnt + 4;
                    // set Recurrence pattern as month
                    p_oMonthly.RecSubType = TORTEZA.DalvoNix.RecSubType.day;
                    p_oMonthly.DayOfMonth = day.ToString();
                }
                else
                {
                    // monthly month pattern is specifeid as second of every three month

                    int recDayOfWeek = BitConverter.ToInt32(p_oData, iLoopCnt);
                    iLoopCnt = iLoopCnt + 4;
                    // The instance number follows the mask and is stored as is in Week, with no
                    // range check.
                    int recInstance = BitConverter.ToInt32(p_oData, iLoopCnt);
                    iLoopCnt = iLoopCnt + 4;
                    // set Recurrence pattern as month
                    p_oMonthly.Week = recInstance;

                    string MaskDay = null;
                    p_oMonthly.RecSubType = TORTEZA.DalvoNix.RecSubType.week;
                    // A zero mask leaves MaskDay null, and the Contains call below then throws;
                    // the outer catch ends the method with the week fields set so far.
                    getWeeklyPattern(recDayOfWeek, ref MaskDay);

                    p_oMonthly.WeekDaysInNumber = recDayOfWeek;

                    // Each listed day is prefixed with the instance. Example: instance 2 and mask
                    // days "1;3" give "2.1;2.3".
                    if (MaskDay.Contains(";")) 
                    {
                        // this code path is not verified if same dates are like 4.3th ,4,7th
                        foreach (string s in MaskDay.Split(';'))
                        {
                            MaskWeek = MaskWeek + recInstance.ToString() + "." + s + ";";
                        }
                        int lastIndex = MaskWeek.LastIndexOf(";");
                        MaskWeek = MaskWeek.Remove(lastIndex);
                    }
                    else
                    {
                        MaskWeek = MaskWeek + (recInstance.ToString() + "." + MaskDay);
                    }
                        p_oMonthly.Week_Day = MaskWeek;
                }

                // The four bytes after the pattern are reversed so that BitConverter.ToString
                // prints them most significant first, which lets the marker be matched as text.
                actualbytes = new byte[4];
                try
                {
                    Array.Copy(p_oData, iLoopCnt, actualbytes, 0, 4);
                    // Example: stored bytes 23 20 00 00 reverse to 00 00 20 23, printed
                    // "00-00-20-23", which becomes "00002023" once the dashes are removed.
                    Array.Reverse(actualbytes);
                    iLoopCnt = iLoopCnt + 4;
                }
                catch (Exception exp)
                {
                }

                if (actualbytes != null)
                {
                    strtemp = BitConverter.ToString(actualbytes);
                }
                actualbytes = null;

                // If the copy failed, actualbytes still holds four zeros, so strtemp becomes
                // "00000000" and matches no end type below.
                if (strtemp.Contains("-"))
                {
                    strtemp = strtemp.Replace("-", "");
                }
                // The occurrence count follows the marker. A failed copy above leaves iLoopCnt
                // unadvanced, so this read would then hit the marker field itself.
                occurrence = BitConverter.ToInt32(p_oData, iLoopCnt);
                iLoopCnt = iLoopCnt + 4;

                // period is read unconditionally above, so this guard only skips a stored value of
                // -1.
                if (period != -1)
                {
                    p_oMonthly.Interval = period;
                }
                if (occurrence != -1)
                {
                    p_oMonthly.Occurrence = occurrence;
                }
                // All three end flags are cleared first, so at most one is set by the switch, and
                // none for an unknown marker.
                p_oMonthly.NoEndDate = false;
                p_oMonthly.EndAfter = false;
                p_oMonthly.EndBy = false;
                //Determine no end date
                switch (strtemp)
                {
                    case "00002023":
                        p_oMonthly.NoEndDate = true;
                        break;

                    case "00002022":
                        p_oMonthly.EndAfter = true;
                        break;

                    case "00002021":
                        p_oMonthly.EndBy = true;
                        break;
                }
                // check whether task regenerate 

                if (regenarate == 0x0001)
                {
                    // Only the exact value 1 means regenerate; any other value is treated as off.
                    p_oMonthly.RegenerateNewTask = true;
                }
                else
                {
                    p_oMonthly.RegenerateNewTask = false;
                }
                return;
            }
            catch (Exception exp)
            {
                return;
            }
            finally
            {
                actualbytes = null;
                MaskWeek = null;
                strtemp = null;
            }
        }

        /// <summary>
        /// Decodes a daily pattern. It reads the every-weekday flag at 6, the interval in minutes
        /// at 14 and the regenerate flag at 18, then an optional weekday mask at 22, the end marker
        /// and the occurrence count. Exceptions are swallowed, leaving the fields set so far.
        /// </summary>
        private void setDailyRec(byte[] p_oData, ref Daily p_oDaily)
        {
            int EveryWeekDay = 0;
            int period = -1;
            int regeneratenewtask = 0;
            string noenddate = null;
            int occurrence = -1;
            int iLoopCnt = 0;
            int iTempWeekdays = 0;

            byte[] actualbytes = null;
            try
            {
                BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                iLoopCnt += 2;
                BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                iLoopCnt += 2;
                BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                iLoopCnt += 2;
                // Any non-zero 16-bit value here later sets EveryWeekDay to true.
                EveryWeekDay = BitConverter.ToInt16(p_oData, iLoopCnt);
                iLoopCnt += 2;
                BitConverter.ToInt16(p_oData, iLoopCnt);
                iLoopCnt += 2;
                BitConverter.ToInt32(p_oData, iLoopCnt).ToString();
                iLoopCnt += 4;
                period = BitConverter.ToInt32(p_oData, iLoopCnt);
                iLoopCnt += 4;
                regeneratenewtask = BitConverter.ToInt32(p_oData, iLoopCnt);
                iLoopCnt += 4;

                iTempWeekdays = BitConverter.ToInt32(p_oData, iLoopCnt);
                iLoopCnt += 4;
                // When the value at 22 is already an end marker, there is no weekday mask.
                // Stepping back four bytes lets the marker read below start at 22 instead of 26.
                if (iTempWeekdays == 0x2021 || iTempWeekdays == 0x2022 || iTempWeekdays == 0x2023)
                    iLoopCnt -= 4;
                else
                    p_oDaily.WeekDaysInNumber = iTempWeekdays;

                actualbytes = new byte[4];
                try
                {
                    // A copy failure leaves four zero bytes, which later match no end type.
                    Array.Copy(p_oData, iLoopCnt, actualbytes, 0, 4);
                    Array.Reverse(actualbytes);
                }
                catch (Exception exp)
                {
                }
                if (actualbytes != null)
                {
                    noenddate = BitConverter.ToString(actualbytes);
                }

                iLoopCnt = iLoopCnt + 4;

                actualbytes = null;
                if (noenddate.Contains("-"))
                {
                    noenddate = noenddate.Replace("-", "");
                }
                // Occurrence follows the marker, at 26 or 30 depending on whether a weekday mask
                // was present.
                occurrence = BitConverter.ToInt32(p_oData, iLoopCnt);
                iLoopCnt = iLoopCnt + 4;

                if (period != -1)
                {
                    // The stored interval is in minutes and is divided by a day's 1440 minutes.
                    // Example: 2880 gives an interval of 2 days. Remainders are dropped by integer
                    // division.
                    p_oDaily.Interval = period / 1440;
                }
                if (occurrence != -1)
                {
                    p_oDaily.Occurrence = occurrence;
                }
                p_oDaily.NoEndDate = false;
                p_oDaily.EndAfter = false;
                p_oDaily.EndBy = false;
                //Determine no end date
                switch (noenddate)
                {
                    case "00002023":
                        p_oDaily.NoEndDate = true;
                        break;

                    case "00002022":
                        p_oDaily.EndAfter = true;
                        break;

                    case "00002021":
                        p_oDaily.EndBy = true;
                        break;
                }
                // set day type as every week day or every day
                if (EveryWeekDay == 0)
                {
                    // A zero flag is read as plain every-N-days rather than every weekday.
                    p_oDaily.EveryWeekDay = false;
                }
                else
                {
                    p_oDaily.EveryWeekDay = true;
                }
                // fsicheve whether the task will be regenerated after it is finished.
                if (regeneratenewtask == 0x0001)
                {
                    // Only the exact value 1 switches regeneration on.
                    p_oDaily.RegenerateNewTask = true;
                }
                else
                {
                    p_oDaily.RegenerateNewTask = false;
                }
                return;
            }
            catch (Exception exp)
            {
            }
            finally
            {
                actualbytes = null;
                noenddate = null;
            }
        }
        /// <summary>
        /// Decodes a weekly pattern: interval at 14, regenerate flag at 18, day bitmask at 22, end
        /// marker at 26, occurrence at 30. The day mask becomes a ";"-separated list in WeekDays.
        /// An end-by marker also raises the shared m_EndBy flag. Exceptions return early, keeping
        /// the fields set so far.
        /// </summary>
        private void setWeeklyRec(byte[] p_oData, ref Weekly p_oWeekly)
        {
            int period = -1;
            int regenarate = 0;
            string noenddate = null;
            int occurrence = -1;
            int pattern = -1;
            byte[] actualbytes = null;
            int iLoopCnt = 0;
            string sPattern = null;
            int iWeekDaysInNumber = 0;

            try
            {
                String recurrenceData = BitConverter.ToString(p_oData).Replace("-", "");
                BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                iLoopCnt += 2;
                BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                iLoopCnt += 2;
                BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                iLoopCnt += 2;
                BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                iLoopCnt += 2;
                BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                iLoopCnt += 2;
                BitConverter.ToInt32(p_oData, iLoopCnt).ToString();
                iLoopCnt += 4;
                period = BitConverter.ToInt32(p_oData, iLoopCnt);
                iLoopCnt += 4;
                regenarate = BitConverter.ToInt32(p_oData, iLoopCnt);
                iLoopCnt += 4;

                // Offset 22 holds the day bitmask used for WeekDays below.
                iWeekDaysInNumber = BitConverter.ToInt32(p_oData, iLoopCnt);
                iLoopCnt += 4;

                // Every branch leaves iLoopCnt at 22. The checks only decide whether
                // WeekDaysInNumber is stored, which happens when neither offset 22 nor offset 26
                // holds an end marker.
                if (iWeekDaysInNumber == 0x2021 || iWeekDaysInNumber == 0x2022 || iWeekDaysInNumber == 0x2023)
                {
                    iLoopCnt -= 4;
                }
                else
                {
                    iWeekDaysInNumber = BitConverter.ToInt32(p_oData, iLoopCnt);
                    if (iWeekDaysInNumber == 0x2021 || iWeekDaysInNumber == 0x2022 || iWeekDaysInNumber == 0x2023)
                    {
                        iLoopCnt -= 4;
                    }
                    else
                    {
                        iLoopCnt -= 4;
                        iWeekDaysInNumber = BitConverter.ToInt32(p_oData, iLoopCnt);
                        p_oWeekly.WeekDaysInNumber = iWeekDaysInNumber;
                    }
                }

                // Read from offset 22 in all cases, so the day list and WeekDaysInNumber come from
                // the same field when both are set.
                pattern = BitConverter.ToInt32(p_oData, iLoopCnt);
                iLoopCnt = iLoopCnt + 4;

                actualbytes = new byte[4];
                try
                {
                    Array.Copy(p_oData, iLoopCnt, actualbytes, 0, 4);
                    Array.Reverse(actualbytes);
                }
                catch (Exception exp)
                {
                }
                if (actualbytes != null)
                {
                    noenddate = BitConverter.ToString(actualbytes);
                }
                iLoopCnt = iLoopCnt + 4;

                actualbytes = null;
                if (noenddate.Contains("-"))
                {
                    noenddate = noenddate.Replace("-", "");
                }
                // iLoopCnt is not advanced after this read, since nothing further is taken from
                // the blob.
                occurrence = BitConverter.ToInt32(p_oData, iLoopCnt);

                // sPattern starts as null; a zero mask leaves it null, so WeekDays is then set to
                // null.
                getWeeklyPattern(pattern, ref sPattern);

                // set subinterval according to the value coming what merged client sets it wrong case of 9th year
                if (occurrence != -1)
                {
                    p_oWeekly.Occurrence = occurrence;
                }

                if (regenarate == 0x0001)
                {
                    p_oWeekly.RegenerateNewTask = true;
                    if (period != -1)
                    {
                        // With regeneration, the stored period is divided by 10800 and one is
                        // added. Example: 10800 gives 2 and 0 gives 1; smaller remainders are
                        // dropped.
                        p_oWeekly.Interval = period / 10800 + 1;
                    }
                }
                else
                {
                    p_oWeekly.RegenerateNewTask = false;
                    if (period != -1)
                    {
                        // Without regeneration, the stored period is used directly as the week
                        // interval.
                        p_oWeekly.Interval = period;
                    }
                }

                p_oWeekly.WeekDays = sPattern;
                p_oWeekly.NoEndDate = false;
                p_oWeekly.EndAfter = false;
                p_oWeekly.EndBy = false;
                switch (noenddate)
                {
                    // determines the type of reucrrence end date is end by day,no enddate till or after a particular number of day.
                    case "00002023":
                    // Unlike the other readers, an all-ones marker is also treated as no end date
                    // here.
                    case "FFFFFFFF":
                        p_oWeekly.NoEndDate = true;
                        break;

                    case "00002022":
                        p_oWeekly.EndAfter = true;
                        break;

                    case "00002021":
                        p_oWeekly.EndBy = true;
                        // The static flag stays true until an end-date reader clears it after a
                        // successful end read. recTask and recCalender call that reader right
                        // after this method for weekly items.
                        m_EndBy = true;
                        break;
                }
                return;
            }
            catch (Exception exp)
            {
                return;
            }
            finally
            {
                actualbytes = null;
                sPattern = null;
                noenddate = null;
            }
        }

        /// <summary>
        /// Decodes a yearly pattern from the same leading offsets as the monthly reader: selector
        /// at 6, period at 14, regenerate at 18, then a day number, or a weekday mask plus
        /// instance. The month comes from ClipStart, not from the blob. Exceptions return early,
        /// keeping the fields set so far.
        /// </summary>
        private void setYearlyRec(byte[] p_oData, ref Yearly p_oYearly , DateTime ClipStart , DateTime ClipEnd )
        {
            int period = -1;
            int regenarate = 0;
            string noenddate = null;
            int occurrence = -1;
            int day = -1;
            byte[] actualbytes = null;
            int iLoopCnt = 0;
            string sMonth = null;

            try
            {
                BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                iLoopCnt += 2;
                BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                iLoopCnt += 2;
                BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                iLoopCnt += 2;
                string monthly = BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                iLoopCnt += 2;
                BitConverter.ToInt16(p_oData, iLoopCnt).ToString();
                iLoopCnt += 2;
                BitConverter.ToInt32(p_oData, iLoopCnt).ToString();
                iLoopCnt += 4;
                period = BitConverter.ToInt32(p_oData, iLoopCnt);
                iLoopCnt += 4;
                regenarate = BitConverter.ToInt32(p_oData, iLoopCnt);
                iLoopCnt += 4;

                Months Selectedmonth = default(Months);

                // The month is set only when ClipStart is neither the year-4500 constant nor
                // MinValue; otherwise MonthOfYearEnum keeps its previous value.
                if ((ClipStart != DateTime.Parse("1/1/4500 12:00:00 AM")) && (ClipStart != DateTime.MinValue))
                {
                    sMonth = Convert.ToString(Convert.ToDateTime(ClipStart.ToString()).Month);
                    setMonthValue(sMonth, ref Selectedmonth);
                    p_oYearly.MonthOfYearEnum = Selectedmonth;
                }

                // As in the monthly reader, a selector of 2 means a day-of-month pattern, and
                // every other value means a weekday-of-month pattern.
                if ((monthly.Equals(("2"))))
                {
                    day = BitConverter.ToInt32(p_oData, iLoopCnt);
                    iLoopCnt += 4;
                    // set Recurrence pattern as month
                    p_oYearly.RecSubType = RecSubType.day;
                    p_oYearly.DayOfMonth = day.ToString();
                }
                else
                {
                    int recDayOfWeek = BitConverter.ToInt32(p_oData, iLoopCnt);
                    iLoopCnt = iLoopCnt + 4;
                    int recInstance = BitConverter.ToInt32(p_oData, iLoopCnt);
                    iLoopCnt = iLoopCnt + 4;
                    Weeks Selectedweek = default(Weeks);
                    WeekDays Selectedday = default(WeekDays);
                    // Unlike the monthly reader, the instance and day mask are mapped to enums. A
                    // mask outside the listed values, such as Monday plus Wednesday, leaves
                    // WeekDaysEnum at its default.
                    setWeekValue(recInstance, ref Selectedweek);
                    p_oYearly.WeekEnum = Selectedweek;
                    setDayValue(recDayOfWeek, ref Selectedday);
                    p_oYearly.WeekDaysEnum = Selectedday;
                    p_oYearly.RecSubType = TORTEZA.DalvoNix.RecSubType.week;
                }

                // The end marker is read reversed and matched as hex text, the same way as in
                // setMonthlyRec; a failed copy gives "00000000", which matches no case.
                actualbytes = new byte[4];
                try
                {
                    Array.Copy(p_oData, iLoopCnt, actualbytes, 0, 4);
                    Array.Reverse(actualbytes);
                }
                catch (Exception exp)
                {
                }
                if (actualbytes != null)
                {
                    noenddate = BitConverter.ToString(actualbytes);
                }
                iLoopCnt = iLoopCnt + 4;

                actualbytes = null;
                if (noenddate.Contains("-"))
                {
                    noenddate = noenddate.Replace("-", "");
                }
                occurrence = BitConverter.ToInt32(p_oData, iLoopCnt);
                iLoopCnt = iLoopCnt + 4;

                if (period != -1)
                {
                    // The stored period counts months, so dividing by 12 gives years. Example: 24
                    // gives 2, and a period under 12 gives 0.
                    p_oYearly.Interval = period / 12;
                }
                if (occurrence != -1)
                {
                    p_oYearly.Occurrence = occurrence;
                }

                p_oYearly.NoEndDate = false;
                p_oYearly.EndAfter = false;
                p_oYearly.EndBy = false;
                switch (noenddate)
                {
                    // determines the type of reucrrence end date is end by day,no enddate till or after a particular number of day.
                    case "00002023":
                        p_oYearly.NoEndDate = true;
                        break;

                    case "00002022":
                        p_oYearly.EndAfter = true;
                        break;

                    case "00002021":
                        p_oYearly.EndBy = true;
                        break;
                }

                // Only the exact value 1 switches regeneration on.
                if (regenarate == 0x0001)
                {
                    p_oYearly.RegenerateNewTask = true;
                }
                else
                {
                    p_oYearly.RegenerateNewTask = false;
                }
                return;
            }
            catch (Exception exp)
            {
                return;
            }
            finally
            {
                actualbytes = null;
                noenddate = null;
                sMonth = null;
            }
        }
        #endregion
    }
}
