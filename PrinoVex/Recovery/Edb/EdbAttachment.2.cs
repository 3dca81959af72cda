/*
 * Turns attachment rows read from EDB tables, each a dictionary from column name to a list holding
 * the value first, into attachment fields and Attachment objects. The setters differ by the column
 * names they read; SetFields_2013 also decodes a property blob through SetProperties_2013.
 * Embedded messages are fetched by putting a placeholder into the shared m_hshMessageMap, calling
 * EdbTable.FindRecord, then taking back whatever sits under that key. The static lookups run
 * FindRecord or a log search, then take the result out of m_hshAttachmentMap or
 * m_hshEmbeddedAttachment, so those maps act as hand-off slots emptied after each read.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;

using TORTEZA.DalvoNix; 
using TORTEZA.Log;
using FileTypeIdentifier;
using PrinoVex.Recovery.Edb;
using EdbLogReader;



namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Attachment method codes. The setters compare Attachment.Type with aNoAttachment to default
    /// it to aByValue once data bytes were found, and the literals "5" and "6" they test in the
    /// method column match aEmbeddedMessage and aOLEObject here.
    /// </summary>
    enum enmAttachMethod { aNoAttachment=0, aByValue=1, aByReference=2, aByReferenceOnly=4, aEmbeddedMessage=5, aOLEObject=6 }
    /// <summary>
    /// Summary description for EdbAttachment.
    /// </summary>
    public class EdbAttachment
    {
        /// <summary>
        /// Shared engine state used by every instance method: stop flag, STM path, hex helper,
        /// message and attachment maps with their locks. It is only set in the constructor and is
        /// dereferenced without checks, so the constructor argument must not be null.
        /// </summary>
        private EdbEngine.ApplicationVariables m_appVariables;
        /// <summary>
        /// Several columns write the name (S3707, S3704 or S3001 depending on the setter), so when
        /// more than one is present the one enumerated last wins. CreateAttachmentFile uses it as
        /// the output file name.
        /// </summary>
        public string m_strAttachmentFileName;
        /// <summary>
        /// Attachment id as text, read from Q3f88 or Q674a. Embedded attachments are stored in
        /// m_hshEmbeddedAttachment or m_hshAttachmentMap under this value.
        /// </summary>
        internal string m_strAttachmentId;
        public string m_strExtention;
        /// <summary>
        /// Any non-empty content id makes the setters mark the attachment hidden; in the Attachment
        /// overloads the part before '@' can also become the file name.
        /// </summary>
        public string m_strContentId;
        public bool IsHidden;
        /// <summary>
        /// Set only when the B7fff column holds the text "True"; no setter clears it again.
        /// </summary>
        public bool AttachmentContactPhoto;
        /// <summary>
        /// Message class passed by reference to EdbTable.FindRecord when an embedded message is
        /// fetched. It is defaulted to "IPM.Note" if empty, and SetFields_2010 takes it from the
        /// S1a column.
        /// </summary>
        public string strType;
        /// <summary>
        /// Embedded message found by the SetFields and SetFields_2010 overloads without an out
        /// parameter; it stays null for ordinary attachments.
        /// </summary>
        public EdbMessage Message;
        private bool m_IsEmbedded;
        /// <summary>
        /// Raw attachment bytes. They come from the STM file through the F3701 column or, if that
        /// left them null, from the N3701 column; CreateAttachmentFile writes exactly these bytes.
        /// </summary>
        public byte[] m_btAttachmentData;
        /// <summary>
        /// When true, the F3701 column is skipped, so no data is pulled from the STM file and only
        /// the N3701 fallback can supply bytes.
        /// </summary>
        internal bool m_IsPartial;
        /// <summary>
        /// Only code in this assembly can set the flag; the setters that read the method column set
        /// it when that column is 5.
        /// </summary>
        public bool IsEmbedded
        {
            get { return m_IsEmbedded; }
            internal set { m_IsEmbedded = value; }
        }

        /// <summary>
        /// Starts with every flag false, no embedded message and an empty message class; the
        /// setters fill the rest, so an instance is meaningful only after one of them has run.
        /// </summary>
        internal EdbAttachment(EdbEngine.ApplicationVariables p_appVariables)
        {
            m_appVariables = null;
            m_appVariables = p_appVariables;
            m_IsPartial = false;
            IsHidden = false;
            AttachmentContactPhoto = false;
            IsEmbedded = false;
            Message = null;
            strType = "";
        }

        /// <summary>
        /// Fills this object's fields from one attachment row and, for embedded messages, loads the
        /// message into Message. Each column is handled in its own try, so a bad value only loses
        /// that field; the method returns true unless something fails after the loop, such as the
        /// embedded-message step. The ref dictionary is only read, never replaced.
        /// </summary>
        internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal)
        {
            bool ret = false;
            F3701 objF3701 = null;
            string strTemp = "";
            string Date = "";
            try
            {
                
                // Every column is looked at once. The work that needs several columns (embedded
                // message, N3701 fallback) waits until after this loop, since IsEmbedded, the name
                // and the date may come from any key in any order.
                foreach (string colName in p_dictColVal.Keys)
                {
                    //puting value

                    ArrayList objColVal = (ArrayList)p_dictColVal[colName];                    
                    try
                    {


                        // Columns with a null list or null value are skipped. An empty list throws
                        // on index 0; the inner catch logs it and the loop moves on.
                        if (objColVal != null && objColVal[0] != null)
                        {
                            switch (colName)
                            {
                                // The F3701 value arrives either as byte[] or as hex text; a byte
                                // array is turned into uppercase hex without dashes, so Init
                                // always gets hex text. For example the bytes 0A FF become "0AFF".
                                case "F3701":
                                    objF3701 = new F3701();
                                    if (!m_IsPartial)
                                    {
                                        objColVal = (ArrayList)p_dictColVal["F3701"];
                                        if ((objColVal != null) && (objColVal[0] != null))
                                        {
                                            String strYacVal1 = "";
                                            // The type is tested by its full name in uppercase, so
                                            // only a real byte[] takes the BitConverter path;
                                            // anything else is passed through ToString.
                                            if (objColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                strYacVal1 = BitConverter.ToString((byte[])objColVal[0]).Replace("-", "");
                                            else
                                                strYacVal1 = objColVal[0].ToString();

                                            objF3701.Init(strYacVal1, m_appVariables);
                                            byte[] byAttachmentData = null;
                                                // Stm holds the application variables in a static
                                                // member, so they are assigned right before each
                                                // extraction.
                                                Stm.m_appVariables = m_appVariables;

                                                // Reads the attachment bytes from the STM file at
                                                // strStmPath using the initialised F3701 object. If
                                                // this yields null, the N3701 column is used after
                                                // the loop.
                                                Stm.ExtractAttachment(ref objF3701, out byAttachmentData, m_appVariables.strStmPath);
                                            m_btAttachmentData = byAttachmentData;
                                        }
                                    }
                                    break;
                                // Only the exact text "True", as Boolean.ToString gives it, sets
                                // the contact-photo flag; any other value leaves it unchanged.
                                case "B7fff":
                                    try
                                    {
                                        strTemp = objColVal[0].ToString();

                                        if (strTemp == "True")
                                            AttachmentContactPhoto = true;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                // Method value "5" equals aEmbeddedMessage; other values leave
                                // IsEmbedded as it was.
                                case "L3705":
                                    strTemp = objColVal[0].ToString();

                                    if (strTemp == "5")  //attached as embedded message
                                        IsEmbedded = true;
                                    break;
                                case "S3707":
                                    m_strAttachmentFileName = objColVal[0].ToString();
                                    break;
                                case "Q3f88":
                                    m_strAttachmentId = objColVal[0].ToString();                                    
                                    break;
                                case "S3703":
                                    m_strExtention = objColVal[0].ToString();
                                    break;
                                case "S3712":
                                    m_strContentId = objColVal[0].ToString();
                                    // A non-empty content id marks the attachment hidden and an
                                    // empty one clears the flag, so the last S3712 value decides.
                                    if(m_strContentId!=null && m_strContentId !="")
                                        IsHidden = true;
                                    else
                                         IsHidden = false;

                                    break;
                                // The date is kept as text and parsed only in the embedded-message
                                // step, as a FILETIME number.
                                case "Te06":
                                    Date = objColVal[0].ToString();
                                    break;
                            }
                        }
                        else
                        {
                        }
                    }
                    catch (Exception ex)
                    {
                        // Per-column failures are logged and the loop goes on with the next
                        // column.
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    }
                }
                // Runs after the loop so that IsEmbedded, the file name and the date are known
                // whatever order the columns came in. Embedded attachments get no N3701 fallback.
                if (IsEmbedded)
                {
                    //open attached eml email.
                    if (p_dictColVal.ContainsKey("N67b0"))
                    {
                        // N67b0 holds the id of the embedded message record, which is looked up in
                        // the "Msg" table.
                        ArrayList objColVal = (ArrayList)p_dictColVal["N67b0"];
                        if ((objColVal != null) && (objColVal[0] != null))
                        {
                            string p_strAttachTableID = objColVal[0].ToString();
                            EdbMessage p_MessageObj;
                            // On a miss GetEmbeddedAttachment returns a null message; the subject
                            // step below then throws, and the outer catch logs it and makes
                            // SetFields return false.
                            GetEmbeddedAttachment(p_strAttachTableID, "Msg", out p_MessageObj);
                            Message = p_MessageObj;
                            // Name fallback: S3707 first, then S3704, then the embedded message's
                            // subject. When a name exists it overwrites the subject instead, so
                            // the two agree afterwards.
                            if (m_strAttachmentFileName == null || m_strAttachmentFileName == "")
                            {
                                if (p_dictColVal.ContainsKey("S3704"))
                                {
                                    objColVal = (ArrayList)p_dictColVal["S3704"];
                                    if ((objColVal != null) && (objColVal[0] != null))
                                        m_strAttachmentFileName = objColVal[0].ToString();
                                }
                            }
                            if (m_strAttachmentFileName == null || m_strAttachmentFileName == "")
                                m_strAttachmentFileName = Message.strSubject;
                            else
                                Message.strSubject = m_strAttachmentFileName;
                            try
                            {
                                // The Te06 text is read as a Windows FILETIME (100-nanosecond
                                // ticks since 1601 UTC) and converted to local time for both
                                // dates. An empty or non-numeric value throws here and the dates
                                // are left as they were.
                                Message.SentOn = DateTime.FromFileTime(Int64.Parse(Date));
                                Message.ReceivedTime = DateTime.FromFileTime(Int64.Parse(Date));
                            }
                            catch
                            {
                            }
                            if (p_MessageObj != null)
                            {
                                // Stores this object in the shared m_hshEmbeddedAttachment under
                                // its id, only when a message was found; a repeated id overwrites
                                // the earlier entry.
                                m_appVariables.m_hshEmbeddedAttachment[m_strAttachmentId] = this;
                            }
                        }
                    }
                }
                else if (m_btAttachmentData == null)
                {
                    //get attachment data from N3701 column.
                    if (p_dictColVal.ContainsKey("N3701"))
                    {
                        // Fallback for ordinary attachments whose STM extraction gave nothing:
                        // N3701 holds the data as byte[] or as hex text, which the helper
                        // converts.
                        ArrayList objColVal = (ArrayList)p_dictColVal["N3701"];
                        if ((objColVal != null) && (objColVal[0] != null))
                        {
                            if (objColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                m_btAttachmentData = (byte[])objColVal[0];
                            else
                                m_btAttachmentData = m_appVariables.m_objHelper.HexStringToByteArray(objColVal[0].ToString());
                        }
                    }
                }
                // True means the row was walked, not that any field was found; a row with no known
                // columns still returns true.
                ret = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Same row walk as the other SetFields, but also builds a fresh Attachment from more
        /// columns (path, MIME encoding, size, position, times) and, for embedded messages, an
        /// EmailItemWorker instead of an EdbMessage. It returns false when the stop flag is raised
        /// mid-row; p_attachment is then the partly filled object.
        /// </summary>
        internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal, out Attachment p_attachment)
        {
            bool ret = false;
            F3701 objF3701 = null;
            p_attachment = new Attachment();
            string Date = "";
            string sClientSubmitTime = "";
            DateTime Creatinstarttime = DateTime.MinValue;
            DateTime Creatinendtime = DateTime.MinValue;
            DateTime LastModificationTime = DateTime.MinValue;
            DateTime CreationTime = DateTime.MinValue;

            try
            {
                foreach (string colName in p_dictColVal.Keys)
                {
                    // Checked before each column, so a stop request ends the row within one
                    // column.
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    //puting value

                    ArrayList objColVal = (ArrayList)p_dictColVal[colName];
                    try
                    {


                        if (objColVal != null && objColVal[0] != null)
                        {
                            switch (colName)
                            {
                                case "S370d":
                                    p_attachment.PathName = objColVal[0].ToString();
                                    break;
                                case "S370e":
                                    p_attachment.MIMEEncoding = objColVal[0].ToString();
                                    break;
                                case "B7fff": //contact photo
                                    try
                                    {
                                        string strTemp = objColVal[0].ToString();

                                        if (strTemp == "True")
                                            p_attachment.AttachmentContactPhoto = AttachmentContactPhoto = true;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                // S3704, S3001 and S3707 all set the file name, so with more than
                                // one present the name depends on enumeration order; the embedded
                                // branch below falls back to S3704 and S3001 only while the name
                                // is still empty.
                                case "S3704":
                                    m_strAttachmentFileName = objColVal[0].ToString();
                                    p_attachment.FileName = m_strAttachmentFileName;
                                    break;
                                case "S3001":
                                    m_strAttachmentFileName = objColVal[0].ToString();
                                    p_attachment.FileName = m_strAttachmentFileName;
                                    break;
                                // The id stays as text for the map keys and is also parsed as a
                                // decimal int for AttachmentLinkID; text such as "0A" fails to
                                // parse and AttachmentLinkID keeps its default.
                                case "Q3f88":
                                    m_strAttachmentId = objColVal[0].ToString();
                                    try
                                    {
                                        p_attachment.AttachmentLinkID = int.Parse(m_strAttachmentId);
                                    }
                                    catch
                                    {
                                    }

                                    break;
                                case "S3703":
                                    m_strExtention = objColVal[0].ToString();
                                    p_attachment.Extension = m_strExtention;
                                    break;
                                case "S3712":
                                    m_strContentId = objColVal[0].ToString();
                                    p_attachment.ContentID = m_strContentId;
                                    if (m_strContentId != null && m_strContentId != "")
                                        p_attachment.Hidden = IsHidden = true;
                                    else
                                        p_attachment.Hidden = IsHidden = false;

                                    break;
                                case "S3707":
                                    m_strAttachmentFileName = objColVal[0].ToString();
                                    p_attachment.FileName = m_strAttachmentFileName;
                                    break;
                                // Path.GetExtension keeps the dot ("a\b.pdf" gives ".pdf"). If it
                                // throws on the path's characters, the fallback cuts after the
                                // last dot without the dot ("pdf"); with no dot at all LastIndexOf
                                // is -1 and the whole text is used.
                                case "S10f3":
                                    string strPathName = objColVal[0].ToString();
                                    if (!string.IsNullOrEmpty(strPathName))
                                    {
                                        try
                                        {
                                            p_attachment.Extension = System.IO.Path.GetExtension(strPathName);
                                        }
                                        catch (Exception)
                                        {
                                            p_attachment.Extension = strPathName.Substring(strPathName.LastIndexOf('.') + 1, strPathName.Length - strPathName.LastIndexOf('.') - 1);
                                        }
                                    }

                                    break;
                                // Same STM extraction as the first SetFields; the bytes go both to
                                // the Attachment and to m_btAttachmentData, which keeps the N3701
                                // fallback below from running.
                                case "F3701":
                                    objF3701 = new F3701();
                                    if (!m_IsPartial)
                                    {
                                        objColVal = (ArrayList)p_dictColVal["F3701"];
                                        if ((objColVal != null) && (objColVal[0] != null))
                                        {
                                            String strYacVal = "";
                                            if (objColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                strYacVal = BitConverter.ToString((byte[])objColVal[0]).Replace("-", "");
                                            else
                                                strYacVal = objColVal[0].ToString();

                                            objF3701.Init(strYacVal, m_appVariables);
                                            byte[] byAttachmentData = null;
                                            Stm.m_appVariables = m_appVariables;
                                            Stm.ExtractAttachment(ref objF3701, out byAttachmentData, m_appVariables.strStmPath);
                                            p_attachment.AsArray = byAttachmentData;
                                            m_btAttachmentData = byAttachmentData;

                                        }
                                    }
                                    break;
                                // Convert.ToInt32 throws on text that is not a number or exceeds
                                // Int32.MaxValue; the inner catch logs it and FileSize stays 0, so
                                // the data length is used later.
                                case "Le08":
                                    if (objColVal[0] != null)
                                    {
                                        string size = objColVal[0].ToString();
                                        p_attachment.FileSize = Convert.ToInt32(size);
                                    }
                                    break;
                                case "L3705":
                                    string strTemp2 = objColVal[0].ToString();

                                    if (strTemp2 == "5")  //attached as embedded message
                                    {
                                        IsEmbedded = true;
                                        p_attachment.IsEmbeded = true;
                                    }
                                    break;
                                // Te06 is kept apart from T39; only T39 feeds the embedded
                                // message's sent and received dates.
                                case "Te06":
                                    sClientSubmitTime = objColVal[0].ToString();
                                    break;
                                case "T39":
                                    Date = objColVal[0].ToString();
                                    break;
                                // T3007 and T3008 are parsed as FILETIME values into locals; a bad
                                // value is ignored.
                                case "T3007":
                                    try
                                    {
                                        Int64 Actcreatiionstarttime = Convert.ToInt64(objColVal[0].ToString());
                                        Creatinstarttime = DateTime.FromFileTime(Actcreatiionstarttime);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                case "T3008":
                                    try
                                    {
                                        Int64 Actcreatiionendtime = Convert.ToInt64(objColVal[0].ToString());
                                        Creatinendtime = DateTime.FromFileTime(Actcreatiionendtime);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                // T67c2 and T67c1 set the Attachment's modification and creation
                                // times and keep copies for the AttachmentDateTimeMap entry made
                                // for embedded messages.
                                case "T67c2":
                                    try
                                    {
                                        Int64 LastModificstarttime = Convert.ToInt64(objColVal[0].ToString());
                                         p_attachment.LastModificationTime = DateTime.FromFileTime(LastModificstarttime);
                                        LastModificationTime = DateTime.FromFileTime(LastModificstarttime);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                case "T67c1":
                                    try
                                    {
                                        Int64 LastModificendtime = Convert.ToInt64(objColVal[0].ToString());
                                         p_attachment.CreationTime = DateTime.FromFileTime(LastModificendtime);
                                          CreationTime = DateTime.FromFileTime(LastModificendtime);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                // The value is narrowed through Int16 first, so anything outside
                                // -32768..32767 throws OverflowException and is logged; 5 becomes
                                // 5.
                                case "Le06":
                                    p_attachment.Position = Convert.ToInt32(Convert.ToInt16(objColVal[0]));
                                    break;


                            }
                        }
                        else
                        {
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    }
                }
                if (IsEmbedded)
                {
                    //open attached eml email.
                    if (p_dictColVal.ContainsKey("N67b0"))
                    {
                        ArrayList objColVal = (ArrayList)p_dictColVal["N67b0"];
                        if ((objColVal != null) && (objColVal[0] != null))
                        {
                            string p_strAttachTableID = objColVal[0].ToString();
                            EmailItemWorker objemailitemworker;
                            // Each embedded attachment gets a new GUID, stored as AttachUniqueID
                            // and used as key for its creation and modification times in
                            // m_dictAttachmentIDMap. TryAdd leaves an existing entry in place. The
                            // entry is made before the embedded message is read.
                            Guid uuuniqueid = Guid.NewGuid();
                            p_attachment.AttachUniqueID = uuuniqueid.ToString();
                            EdbEngine.AttachmentDateTimeMap attachdatetime = new EdbEngine.AttachmentDateTimeMap();
                            attachdatetime.f_strAttachmentUniqueId = uuuniqueid.ToString();
                            attachdatetime.f_dtCreationDateTime = CreationTime;
                            attachdatetime.f_dtModificationDateTime = LastModificationTime;
                            m_appVariables.m_dictAttachmentIDMap.TryAdd(uuuniqueid.ToString(), attachdatetime);
                            // Reads the embedded item from the "Msg" table; objemailitemworker is
                            // null when nothing was found.
                            GetEmbeddedAttachment(p_strAttachTableID, "Msg", out objemailitemworker);
                            p_attachment.EmbeddedMessage = objemailitemworker;
                            // Name fallback when no name column was seen: S3704, then S3001.
                            if (m_strAttachmentFileName == null || m_strAttachmentFileName == "")
                            {
                                if (p_dictColVal.ContainsKey("S3704"))
                                {
                                    objColVal = (ArrayList)p_dictColVal["S3704"];
                                    if ((objColVal != null) && (objColVal[0] != null))
                                    {
                                        m_strAttachmentFileName = objColVal[0].ToString();
                                        p_attachment.FileName = m_strAttachmentFileName;
                                    }
                                }
                                if (string.IsNullOrEmpty(m_strAttachmentFileName))
                                {
                                    if (p_dictColVal.ContainsKey("S3001"))
                                    {
                                        objColVal = (ArrayList)p_dictColVal["S3001"];
                                        if ((objColVal != null) && (objColVal[0] != null))
                                        {
                                            m_strAttachmentFileName = objColVal[0].ToString();
                                            p_attachment.FileName = m_strAttachmentFileName;
                                        }
                                    }
                                }
                            }

                            if (string.IsNullOrEmpty(p_attachment.FileName))
                                p_attachment.FileName = m_strAttachmentFileName;
                            try
                            {
                                // If still unnamed, the embedded subject is used with null
                                // characters turned into spaces. Any exception in this block, for
                                // example when no worker was found, skips the rest of it,
                                // including the ".eml" default and the dates.
                                if (string.IsNullOrEmpty(p_attachment.FileName))
                                    p_attachment.FileName = objemailitemworker.m_oMail.Subject.Replace('\0', ' ');
                                if (string.IsNullOrEmpty(objemailitemworker.m_oMail.Subject))
                                    objemailitemworker.m_oMail.Subject = m_strAttachmentFileName;
                                if (string.IsNullOrEmpty(p_attachment.Extension))
                                    p_attachment.Extension = ".eml";
                                // Dates from T39 are applied only when the embedded item has no
                                // sent time of its own; the T39 text is read as a FILETIME.
                                if (objemailitemworker.m_oMail.SentOn <= DateTime.MinValue)
                                {
                                    objemailitemworker.m_oMail.SentOn = DateTime.FromFileTime(Int64.Parse(Date));
                                    objemailitemworker.m_oMail.ReceivedDateTime = DateTime.FromFileTime(Int64.Parse(Date));
                                }
                            }
                            catch
                            {
                            }

                        }
                    }
                }
                else
                {
                    // Ordinary attachments: if STM extraction gave nothing, the data comes from
                    // N3701. Unlike the first SetFields, the bytes go only to the Attachment.
                    if (m_btAttachmentData == null)
                    {
                        //get attachment data from N3701 column.
                        if (p_dictColVal.ContainsKey("N3701"))
                        {
                            ArrayList objColVal = (ArrayList)p_dictColVal["N3701"];
                            if ((objColVal != null) && (objColVal[0] != null))
                            {
                                if (objColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    p_attachment.AsArray = (byte[])objColVal[0];
                                else
                                    p_attachment.AsArray = m_appVariables.m_objHelper.HexStringToByteArray(objColVal[0].ToString());
                            }
                        }
                    }
                    // Derives a dotted extension from the file name when the stored one is missing
                    // or lacks its dot: name "report.pdf" with extension "pdf" becomes ".pdf". A
                    // name without a dot leaves the extension as it is.
                    if (!string.IsNullOrEmpty(p_attachment.FileName) && p_attachment.FileName.LastIndexOf('.') != -1)
                    {
                        if (string.IsNullOrEmpty(p_attachment.Extension) || (!string.IsNullOrEmpty(p_attachment.Extension) && !p_attachment.Extension.StartsWith(".")))
                        {
                            string tempext = Path.GetExtension(p_attachment.FileName);
                            if (!string.IsNullOrEmpty(tempext))
                                p_attachment.Extension = tempext;
                        }
                    }
                    // If no size column was read, the size is the data length, and an unset Type
                    // becomes aByValue; a Type already set is kept.
                    if (p_attachment.FileSize == 0 && p_attachment.AsArray != null)
                    {
                        //set the size based on attachment data
                        p_attachment.FileSize = p_attachment.AsArray.Length;

                        if (p_attachment.Type == (int)enmAttachMethod.aNoAttachment) p_attachment.Type = (int)enmAttachMethod.aByValue;
                    }

                }

                // Trim removes null characters at both ends of the name.
                if (p_attachment != null && !string.IsNullOrEmpty(p_attachment.FileName))
                    p_attachment.FileName = p_attachment.FileName.Trim('\0');

                // Unnamed attachments with a content id use the text before '@' as name:
                // "image001.png@abc" gives "image001.png". A path under m_strDestFolderPath joined
                // with a backslash is set only if none was set before.
                if (p_attachment != null && string.IsNullOrEmpty(p_attachment.FileName) && !string.IsNullOrEmpty(p_attachment.ContentID) && p_attachment.ContentID.IndexOf("@") != -1)
                {
                    p_attachment.FileName = p_attachment.ContentID.Substring(0, p_attachment.ContentID.IndexOf("@"));
                    if (p_attachment.Attachment_Path == null)
                        p_attachment.Attachment_Path = m_appVariables.m_strDestFolderPath + "\\" + p_attachment.FileName;
                }

                ret = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return ret;
        }
                     
        /// <summary>
        /// Fills an Attachment from a row of the newer layout, where columns have readable names
        /// and most properties sit in PropertyBlob. Embedded items are listed in SubobjectsBlob and
        /// read from the mailbox's own "Attachment_" table, keyed by record id plus mailbox id.
        /// Returns false on a stop request, true after the loop otherwise.
        /// </summary>
        internal bool SetFields_2013(ref Dictionary<string, ArrayList> p_dictColVal, string p_strMailboxID, out Attachment p_attachment)
        {
            bool ret = false;
            p_attachment = new Attachment();
            string Date = "";
            try
            {
                foreach (string colName in p_dictColVal.Keys)
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    //puting value

                    ArrayList objColVal = (ArrayList)p_dictColVal[colName];
                    try
                    {


                        if (objColVal != null && objColVal[0] != null)
                        {
                            switch (colName)
                            {
                                // Content holds the data as byte[] or as hex text; hex is
                                // converted by the helper.
                                case "Content":
                                    if (objColVal[0] != null)
                                        if (objColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            p_attachment.AsArray = (byte[])objColVal[0];
                                        else
                                            p_attachment.AsArray = m_appVariables.m_objHelper.HexStringToByteArray(objColVal[0].ToString());
                                    break;
                                // The method value is used three ways: "5" marks an embedded
                                // message, "6" an OLE object, and any numeric value is stored as
                                // Type; text that is not a number leaves Type unchanged.
                                case "AttachmentMethod":
                                    if (objColVal[0] != null)
                                    {
                                        string strTemp2 = objColVal[0].ToString();
                                        if (strTemp2 == "5")  //attached as embedded message
                                        {
                                            IsEmbedded = true;
                                            p_attachment.IsEmbeded = true;
                                        }
                                        if (objColVal[0] != null && objColVal[0].ToString() == "6") p_attachment.IsOLEObject = true;
                                        if (objColVal[0] != null && !string.IsNullOrEmpty(objColVal[0].ToString()))
                                        {
                                            try
                                            {
                                                p_attachment.Type = Convert.ToInt32(objColVal[0].ToString());
                                            }
                                            catch (Exception exe)
                                            {
                                            }
                                        }
                                        
                                    }
                                    break;
                                case "Size":
                                    p_attachment.FileSize = Convert.ToInt32(objColVal[0].ToString());
                                    break;
                                // The name is kept on this object and on the Attachment, with null
                                // characters trimmed only on the Attachment copy.
                                case "Name":
                                    p_attachment.FileName = m_strAttachmentFileName = objColVal[0].ToString();
                                    if (!string.IsNullOrEmpty(p_attachment.FileName))
                                        p_attachment.FileName = p_attachment.FileName.Trim('\0');
                                    break;
                                case "RenderingPosition":
                                    p_attachment.Position = Convert.ToInt32(objColVal[0].ToString());
                                    break;
                                // Unlike the other setters, the content id column does not set
                                // Hidden here; the 0x3712 property in PropertyBlob does that in
                                // SetProperties_2013.
                                case "ContentId":
                                    p_attachment.ContentID = m_strContentId = objColVal[0].ToString();
                                    break;
                                // Here the test is on the value's ToString, which for a byte[] is
                                // "System.Byte[]", so arrays are used directly and hex text is
                                // converted; the bytes are then decoded by SetProperties_2013.
                                case "PropertyBlob":
                                    byte[] attachmentPropertiesdata = null;
                                    if (objColVal[0] != null)
                                    {
                                        if (objColVal[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            attachmentPropertiesdata = (byte[])objColVal[0];
                                        }
                                        else
                                        {
                                            attachmentPropertiesdata = m_appVariables.m_objHelper.HexStringToByteArray(objColVal[0].ToString());
                                        }
                                    }
                                    if (attachmentPropertiesdata != null)
                                        SetProperties_2013(attachmentPropertiesdata, p_strMailboxID, p_attachment);
                                    break;
                                // SubobjectsBlob lists the embedded items of this attachment. Its
                                // value is turned into hex text, decoded by GetAttachmentIds_2013
                                // into record ids, and each id is read with
                                // GetEmbeddedAttachment_2013; with several ids each one overwrites
                                // EmbeddedMessage, so the last wins.
                                case "SubobjectsBlob":
                                    ArrayList SubobjectsData = null;
                                    string[] p_AttachTableName = null;
                                    Attachment NewattachemntProerty = null;
                                    try
                                    {
                                        SubobjectsData = (ArrayList)p_dictColVal["SubobjectsBlob"];
                                        if (SubobjectsData[0] != null)
                                        {
                                            String p_strSubObjectsData = String.Empty;
                                            if (SubobjectsData[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                p_strSubObjectsData = BitConverter.ToString((byte[])SubobjectsData[0]).Replace("-", "");
                                            else
                                                p_strSubObjectsData = SubobjectsData[0].ToString();

                                            p_AttachTableName = null;
                                            if (!string.IsNullOrEmpty(p_strSubObjectsData))
                                                GetAttachmentIds_2013(p_strSubObjectsData, out p_AttachTableName, m_appVariables);
                                            if (p_AttachTableName != null)
                                            {
                                                for (int i = 0; i < p_AttachTableName.Length; i++)
                                                {
                                                    NewattachemntProerty = null;
                                                    EmailItemWorker objEmbeddedItem;
                                                    GetEmbeddedAttachment_2013(p_AttachTableName[i], p_strMailboxID, "Attachment_" + p_strMailboxID, out objEmbeddedItem);
                                                    p_attachment.IsEmbeded = true;
                                                    p_attachment.EmbeddedMessage = objEmbeddedItem;
                                                    // An embedded mail with no size of its own takes the
                                                    // attachment's FileSize as it stands at this point,
                                                    // which is 0 if the Size column has not been seen
                                                    // yet.
                                                    if (objEmbeddedItem != null && objEmbeddedItem.m_oMail != null && objEmbeddedItem.m_oMail.Size == 0)
                                                    {
                                                        objEmbeddedItem.m_oMail.Size = p_attachment.FileSize;
                                                    }
                                                    // The Attachment name is reset to the stored name,
                                                    // which holds the Name column only if that came
                                                    // earlier in the dictionary.
                                                    p_attachment.FileName = m_strAttachmentFileName;
                                                }
                                            }
                                            
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                                    }
                                    finally
                                    {
                                        SubobjectsData = null; p_AttachTableName = null; NewattachemntProerty = null;
                                    }
                                    break;
                            }
                        }
                        else
                        {
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    }
                }
                if (p_attachment != null && !string.IsNullOrEmpty(p_attachment.FileName))
                    p_attachment.FileName = p_attachment.FileName.Trim('\0');
                ret = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return ret;
        }
        /// <summary>
        /// Decodes a property blob into the Attachment. The layout read here is a 6-byte header, a
        /// UInt16 entry count, then 8-byte entries of UInt16 type, UInt16 property id and UInt32
        /// field. For types 0x1818 and 0x0808 the field is the value itself; for the others it is
        /// an offset into the blob, and the value starts one byte after it. Only the contact-image
        /// flag and the content id are applied; other properties are read and dropped.
        /// </summary>
        internal bool SetProperties_2013(byte[] p_btData, string p_strMailboxId, Attachment p_attachment)
        {
            bool ret = false;
            MemoryStream ms = new MemoryStream(p_btData);
            BinaryReader br = new BinaryReader(ms);
            UInt16 iTagCount = 0;
            UInt32 iDataOffset = 0;
            UInt16 _iPropertyID = 0;
            UInt16 iPropertyType = 0;
            UInt64 iDateTime = 0;
            UInt32 iBoolean = 0;
            UInt16 endPosition = 0;
            DateTime _CreationDateTime = DateTime.Now;
            string stringValue = "";
            double doubleValue = 0;
            byte[] byteArrayValue = null;
            EdbMailbox p_objMx;

            try
            {
                // Property ids may be remapped per mailbox, so without a mailbox under
                // p_strMailboxId nothing is decoded.
                p_objMx = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (p_objMx != null)
                {
                    // Skips the 6-byte header before the entry count.
                    ms.Position = ms.Position + 6;
                    iTagCount = br.ReadUInt16();

                    while (iTagCount > 0)
                    {
                        // Stops when fewer than 8 bytes remain, since one entry needs 8, even if
                        // the count says more entries follow.
                        if ((br.BaseStream.Length - br.BaseStream.Position) < 8)
                            break;

                        // An exception in one entry is logged without decrementing the count; the
                        // reader has already moved past the bytes it read, so the loop goes on
                        // until the count or the data runs out.
                        try
                        {
                            iPropertyType = br.ReadUInt16();
                            _iPropertyID = br.ReadUInt16();
                            iDataOffset = br.ReadUInt32();

                            // For these two types the 4-byte field is kept as the value in
                            // iBoolean, so no seek happens.
                            if (iPropertyType == 0x1818 || iPropertyType == 0x0808)
                            {
                                iBoolean = iDataOffset;

                            }
                            else if (iPropertyType == 0x3838)
                            {
                                // Remembers where the entry table continues, jumps to the value at
                                // offset+1, reads 8 bytes as a FILETIME and returns. For offset
                                // 0x20 the value is read from bytes 0x21 to 0x28.
                                endPosition = (UInt16)br.BaseStream.Position;
                                _CreationDateTime = DateTime.Now;
                                br.BaseStream.Position = iDataOffset + 1;
                                iDateTime = br.ReadUInt64();
                                try
                                {
                                    if ((br.BaseStream.Length - br.BaseStream.Position) >= 8)
                                        _CreationDateTime = DateTime.FromFileTime((Int64)iDateTime);
                                }
                                catch (Exception exe)
                                {
                                }
                                br.BaseStream.Position = endPosition;

                            }
                            else if (iPropertyType == 0xC8C8)
                            {
                                // Multivalued strings are read by the helper starting at the
                                // offset; the result lands in stringValue.
                                m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref iDataOffset, out stringValue);
                            }
                            else if (iPropertyType == 0x4848)
                            {
                                // Strings are decoded with the UTF-8 code page, 65001.
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref iDataOffset, Encoding.UTF8.CodePage, out stringValue);
                            }
                            else if (iPropertyType == 0x5050)
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref iDataOffset, Encoding.UTF8.CodePage, out stringValue);
                            }
                            else if (iPropertyType == 0x3030)
                            {
                                // Doubles use the same offset+1 rule, and the reader returns to
                                // the entry table afterwards. iBoolean is cleared so an earlier
                                // entry's value does not count for this one.
                                endPosition = (UInt16)br.BaseStream.Position;
                                iBoolean = 0;
                                br.BaseStream.Position = iDataOffset + 1;
                                doubleValue = br.ReadDouble();
                                br.BaseStream.Position = endPosition;
                            }

                            // The mailbox's mapping is keyed by the id as decimal text: id 0x8005
                            // is looked up as "32773", and a mapped numeric value replaces the id
                            // before the switch.
                            if (p_objMx.m_extendedPropertyNameMapping != null)
                            {
                                if (p_objMx.m_extendedPropertyNameMapping.ContainsKey(_iPropertyID.ToString()))
                                {
                                    try
                                    {
                                        string tmpVal = p_objMx.m_extendedPropertyNameMapping[_iPropertyID.ToString()] as string;
                                        if (!string.IsNullOrEmpty(tmpVal))
                                            _iPropertyID = Convert.ToUInt16(tmpVal);
                                    }
                                    catch (Exception exe)
                                    {
                                    }
                                }
                            }
                            switch (_iPropertyID)
                            {
                                // Value 1 under the contact-image id marks the attachment hidden.
                                case 0x7FFE:// 32766 // contact image
                                    if (iBoolean == 1)
                                        p_attachment.Hidden = true;
                                    break;

                                // A non-empty string under 0x3712 becomes the content id and hides
                                // the attachment, like the S3712 column in the other setters.
                                case 0x3712:// 14098
                                    if (!string.IsNullOrEmpty(stringValue))
                                    {
                                        p_attachment.ContentID = stringValue;
                                        p_attachment.Hidden = true;
                                    }
                                    break;

                                default:
                                    break;
                            }
                            iTagCount--;
                        }
                        catch (Exception ex)
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Error("in loop");
                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return ret;
        }
        /// <summary>
        /// Find the corresponding embedded message in table and set all fields
        /// </summary>
        /// <param name="p_strId">Primary key value for record</param>
        /// <param name="p_strAttachmentTable">Table to which message has to be found</param>
        /// <param name="p_objMsg">out Message object</param>
        /// <returns>if successful then true else false</returns>
        private bool GetEmbeddedAttachment(string p_strId, string p_strAttachmentTable, out EdbMessage p_objMsg)
        {
            bool ret = false;
            string strRouteType = null;
            p_objMsg = null;
            try
            {
                if (m_appVariables.isStopEventRaised) return false;

                // m_hshMessageMap serves as a hand-off: an id not yet present gets the
                // RECOVER_AS_EDB_MESSAGE_OBJ placeholder, FindRecord runs on the table, and
                // whatever then sits under the id is cast to EdbMessage and removed. An id already
                // present is taken directly; if that entry is still the placeholder, the cast
                // throws, and the outer catch logs it and returns false.
                if (!m_appVariables.m_hshMessageMap.Contains(p_strId))
                {
                    MsgParam objMsgPara = new MsgParam();
                    objMsgPara.boolIsPartial = false;
                    try
                    {
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            // Add throws if another caller inserted the id in between; the inner
                            // catch then ends the lookup with a null message.
                            m_appVariables.m_hshMessageMap.Add(p_strId, enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ);
                        }
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Find Record for Embedded Attachments");
                        // FindRecord receives the message class by reference; an empty one means
                        // "IPM.Note".
                        if (strType == null || strType == "") strType = "IPM.Note";
                        ret = EdbTable.FindRecord(p_strAttachmentTable, p_strId, ref objMsgPara, ref strType, m_appVariables);
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            // The result is taken and removed under the lock, so each message is
                            // handed out once.
                            if (ret && m_appVariables.m_hshMessageMap.Contains(p_strId))
                            {
                                p_objMsg = (EdbMessage)m_appVariables.m_hshMessageMap[p_strId];
                                m_appVariables.m_hshMessageMap.Remove(p_strId);
                                ret = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
                else
                {
                    lock (m_appVariables.lock_hshMessageMap)
                    {
                        p_objMsg = (EdbMessage)m_appVariables.m_hshMessageMap[p_strId];
                        m_appVariables.m_hshMessageMap.Remove(p_strId);
                    }
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return ret;
        }
        /// <summary>
        /// Gets the embedded item with record id p_strId from p_strAttachmentTable as an
        /// EmailItemWorker. Keys in m_hshMessageMap are the record id joined with the mailbox id,
        /// so the same id in two mailboxes does not clash. Returns true when an item was taken or
        /// FindRecord succeeded and left an entry; the worker can then still be an empty one made
        /// by GetEmailItemWorker.
        /// </summary>
        internal bool GetEmbeddedAttachment_2013(string p_strId, string p_mailBoxId, string p_strAttachmentTable, out EmailItemWorker p_emailItemWorker)
        {
            bool ret = false;
            p_emailItemWorker = null;
            try
            {
                // An entry counts as finished when its type name differs from the placeholder's
                // enum type; a placeholder still in the map leads to a fresh FindRecord instead.
                if (m_appVariables.m_hshMessageMap.Contains(p_strId + p_mailBoxId) && m_appVariables.m_hshMessageMap[p_strId + p_mailBoxId].GetType().ToString() !=
                    enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ.GetType().ToString())
                {
                    lock (m_appVariables.lock_hshMessageMap)
                    {
                        p_emailItemWorker = m_appVariables.m_hshMessageMap[p_strId + p_mailBoxId] as EmailItemWorker;
                        // A non-mail item (calendar, task and so on) is not an EmailItemWorker;
                        // GetEmailItemWorker then wraps it from m_hshAlternateMap.
                        if (p_emailItemWorker != null)
                            m_appVariables.m_hshMessageMap.Remove(p_strId + p_mailBoxId);
                        else
                            p_emailItemWorker = GetEmailItemWorker(p_strId + p_mailBoxId);
                    }
                    ret = true;
                }
                else
                {
                    MsgParam objMsgPara = new MsgParam();
                    objMsgPara.boolIsPartial = false;
                    try
                    {
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            // The indexer overwrites any entry, so a leftover placeholder does not
                            // block the lookup.
                            m_appVariables.m_hshMessageMap[p_strId + p_mailBoxId] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }
                        if (strType == null || strType == "") strType = "IPM.Note";
                        ret = EdbTable.FindRecord(p_strAttachmentTable, p_strId, ref objMsgPara, ref strType, m_appVariables);
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            if (ret && m_appVariables.m_hshMessageMap.Contains(p_strId + p_mailBoxId))
                            {
                                p_emailItemWorker = m_appVariables.m_hshMessageMap[p_strId + p_mailBoxId] as EmailItemWorker;
                                if (p_emailItemWorker != null)
                                    m_appVariables.m_hshMessageMap.Remove(p_strId + p_mailBoxId);
                                else
                                    p_emailItemWorker = GetEmailItemWorker(p_strId + p_mailBoxId);
                                ret = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Wraps the item stored under p_strMessageIndex in m_hshAlternateMap as an
        /// EmailItemWorker. An EmailItemWorker found there is reused, otherwise a new one is made;
        /// calendar, journal, task, contact or note items, tested in that order, go into
        /// m_embededMsgOtherThanMail together with their message offset and attachment offset list.
        /// With nothing stored, an empty new worker is returned.
        /// </summary>
        internal EmailItemWorker GetEmailItemWorker(string p_strMessageIndex)
        {
            EmailItemWorker objTable1 = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EmailItemWorker;
            EdbCalendar objCalender = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbCalendar;
            EdbJounal objJournal = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbJounal;
            EdbTask objTask = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbTask;
            EdbContact objContact = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbContact;
            EdbNote objNote = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbNote;
            if (objTable1 == null) objTable1 = new EmailItemWorker(m_appVariables);

            if (objCalender != null)
            {
                objTable1.m_embededMsgOtherThanMail = objCalender.m_oCalendar;
                objTable1.m_edbMessageOffset = objCalender.m_edbMessageOffset;
                objTable1.m_attachOffsetList = objCalender.m_attachOffsetList;
            }
            else if (objJournal != null)
            {
                objTable1.m_embededMsgOtherThanMail = objJournal.m_oJournal;
                objTable1.m_edbMessageOffset = objJournal.m_edbMessageOffset;
                objTable1.m_attachOffsetList = objJournal.m_attachOffsetList;
            }
            else if (objTask != null)
            {
                objTable1.m_embededMsgOtherThanMail = objTask.m_oTaskItem;
                objTable1.m_edbMessageOffset = objTask.m_edbMessageOffset;
                objTable1.m_attachOffsetList = objTask.m_attachOffsetList;
            }
            else if (objContact != null)
            {
                // A contact record carries either a contact or a distribution list; the contact
                // wins when both are set.
                if (objContact.m_oContact != null)
                {
                    objTable1.m_embededMsgOtherThanMail = objContact.m_oContact;
                }
                else
                    objTable1.m_embededMsgOtherThanMail = objContact.m_oDistList;
                objTable1.m_edbMessageOffset = objContact.m_edbMessageOffset;
                objTable1.m_attachOffsetList = objContact.m_attachOffsetList;
            }
            else if (objNote != null)
            {
                objTable1.m_embededMsgOtherThanMail = objNote.m_oNoteItem;
                objTable1.m_edbMessageOffset = objNote.m_edbMessageOffset;
                objTable1.m_attachOffsetList = objNote.m_attachOffsetList;
            }
            // The entry is removed only after it was read, so a second call for the same key gets
            // an empty worker.
            if (m_appVariables.m_hshAlternateMap.ContainsKey(p_strMessageIndex))
                m_appVariables.m_hshAlternateMap.Remove(p_strMessageIndex);
            return objTable1;
        }
        /// <summary>
        /// Same hand-off as GetEmbeddedAttachment_2013, but keyed by the record id alone.
        /// </summary>
        internal bool GetEmbeddedAttachment(string p_strId, string p_strAttachmentTable, out EmailItemWorker p_emailItemWorker)
        {
            bool ret = false;
            string strRouteType = null;
            p_emailItemWorker = null;
            try
            {
            
                // As in the 2013 variant, only a value that is not the placeholder counts as a
                // finished item.
                if (m_appVariables.m_hshMessageMap.Contains(p_strId) && m_appVariables.m_hshMessageMap[p_strId].GetType().ToString() != enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ.GetType().ToString())
                {
                    lock (m_appVariables.lock_hshMessageMap)
                    {
                        p_emailItemWorker = m_appVariables.m_hshMessageMap[p_strId] as EmailItemWorker;
                        if (p_emailItemWorker != null)
                            m_appVariables.m_hshMessageMap.Remove(p_strId);
                        else
                            p_emailItemWorker = GetEmailItemWorker(p_strId);
                    }
                    ret = true;
                }
                else
                {
                    MsgParam objMsgPara = new MsgParam();
                    objMsgPara.boolIsPartial = false;
                    try
                    {
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            m_appVariables.m_hshMessageMap[p_strId] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }
                        EdbEngine.ObjectHolder.m_objLogFile.Info("Find Record for Embedded Attachments");
                        if (strType == null || strType == "") strType = "IPM.Note";
                        ret = EdbTable.FindRecord(p_strAttachmentTable, p_strId, ref objMsgPara, ref strType, m_appVariables);
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            if (ret && m_appVariables.m_hshMessageMap.Contains(p_strId))
                            {
                                p_emailItemWorker = m_appVariables.m_hshMessageMap[p_strId] as EmailItemWorker;
                                if (p_emailItemWorker != null)
                                    m_appVariables.m_hshMessageMap.Remove(p_strId);
                                else
                                    p_emailItemWorker = GetEmailItemWorker(p_strId);
                                ret = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return ret;
        }
        /// <summary>
        /// Row walk for the 2010 layout: the name comes from S3001, the id from Q674a and the
        /// message class from S1a, and embedded messages are read from the given table. No column
        /// sets IsEmbedded here, so the embedded branch runs only when the flag was already set,
        /// through its internal setter or an earlier setter call. Every column and value is logged
        /// at Info level.
        /// </summary>
        internal bool SetFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, EdbTable p_objTable)
        {
            bool ret = false;
            F3701 objF3701 = null;
            EdbEngine.ObjectHolder.m_objLogFile.Info("In Set attachment fields");
            string Date = "";
            try
            {
                foreach (string colName in p_dictColVal.Keys)
                {
                    //puting value

                    ArrayList objColVal = (ArrayList)p_dictColVal[colName];
                    try
                    {

                        if (objColVal != null && objColVal[0] != null)
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment Key " + colName);
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment Value " + objColVal[0]?.ToString());


                            switch (colName)
                            {
                                case "S3001":
                                    m_strAttachmentFileName = objColVal[0].ToString();
                                    break;
                                case "B7fff":
                                    try
                                    {
                                        string strTemp = objColVal[0].ToString();

                                        if (strTemp == "True")
                                            AttachmentContactPhoto = true;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                case "Q674a":
                                    m_strAttachmentId = objColVal[0].ToString();
                                    break;
                                case "S3703":
                                    m_strExtention = objColVal[0].ToString();
                                    break;
                                case "S3712":
                                    m_strContentId = objColVal[0].ToString();
                                    if (m_strContentId != null && m_strContentId != "")
                                        IsHidden = true;
                                    else
                                        IsHidden = false;

                                    break;
                                case "S1a":
                                    // This is the strType that GetEmbeddedAttachment passes on to
                                    // FindRecord.
                                    strType = objColVal[0].ToString();
                                    break;
                                case "T39":
                                    Date = objColVal[0].ToString();
                                    break;
                            }

                        }
                        else
                        {
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    }
                }
                // Same embedded and N3701 steps as the first SetFields, run after the loop, with
                // the table passed in instead of "Msg".
                if (IsEmbedded)
                {
                    //open attached eml email.
                    if (p_dictColVal.ContainsKey("N67b0"))
                    {
                        ArrayList objColVal = (ArrayList)p_dictColVal["N67b0"];
                        if ((objColVal != null) && (objColVal[0] != null))
                        {
                            string p_strAttachTableID = objColVal[0].ToString();
                            EdbMessage p_MessageObj;
                            GetEmbeddedAttachment(p_strAttachTableID, p_objTable.m_strTableName, out p_MessageObj);
                            Message = p_MessageObj;
                            // The subject always takes the attachment name, even an empty one; a
                            // missing message makes this line throw, and the outer catch returns
                            // false.
                            Message.strSubject = m_strAttachmentFileName;
                            try
                            {
                                Message.SentOn = DateTime.FromFileTime(Int64.Parse(Date));
                                Message.ReceivedTime = DateTime.FromFileTime(Int64.Parse(Date));
                            }
                            catch
                            {
                            }
                            if (p_MessageObj != null)
                            {
                                m_appVariables.m_hshEmbeddedAttachment[m_strAttachmentId] = this;
                            }
                        }
                    }
                }
                else if (m_btAttachmentData == null)
                {
                    //get attachment data from N3701 column.
                    if (p_dictColVal.ContainsKey("N3701"))
                    {
                        ArrayList objColVal = (ArrayList)p_dictColVal["N3701"];
                        if ((objColVal != null) && (objColVal[0] != null))
                        {
                            if (objColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                m_btAttachmentData = (byte[])objColVal[0];
                            else
                                m_btAttachmentData = m_appVariables.m_objHelper.HexStringToByteArray(objColVal[0].ToString());
                        }
                    }
                }

                ret = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            // Logged whether or not the walk succeeded.
            EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment name " + m_strAttachmentFileName);
            return ret;
        }
        /// <summary>
        /// 2010 layout with an out Attachment: besides the fields above it reads times, path, MIME
        /// encoding, long name, size and the T7ffb and T7ffc exception times, and for embedded
        /// messages fills EmbeddedMessage and stores the Attachment in m_hshAttachmentMap under its
        /// id. Returns false on a stop request.
        /// </summary>
        internal bool SetFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, EdbTable p_objTable, out Attachment p_attachment)
        {
            bool ret = false;
            F3701 objF3701 = null;
            p_attachment = new Attachment();
            DateTime CreationDateTime = DateTime.MinValue;
            DateTime CreationTime = DateTime.MinValue;
            DateTime LastModificationTime = DateTime.MinValue;
            DateTime LastModifiedDate = DateTime.MinValue;
            EdbEngine.AttachmentDateTimeMap v_AttachmentDateTime = new EdbEngine.AttachmentDateTimeMap();
            EdbEngine.ObjectHolder.m_objLogFile.Info("In Set attachment fields");
            string Date="";
            try
            {
                foreach (string colName in p_dictColVal.Keys)
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    //puting value

                    ArrayList objColVal = (ArrayList)p_dictColVal[colName];
                    try
                    {

                        if (objColVal != null && objColVal[0] != null)
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Debug("Key....." + colName);
                            string val = Convert.ToString(objColVal[0]);
                            EdbEngine.ObjectHolder.m_objLogFile.Debug("Value....." + val);
                            // Logs the value's UTF-16 bytes as hex at Debug level: "AB" is logged
                            // as "41004200".
                            string val1 = System.BitConverter.ToString(System.Text.Encoding.Unicode.GetBytes(objColVal[0].ToString())).Replace("-", "");
                            EdbEngine.ObjectHolder.m_objLogFile.Debug("DataCat....." + val1);

                            switch (colName)
                            {
                                // T67c2 and T67c1 give the Attachment's modification and creation
                                // times; the copies feed the embedded item's AttachmentDateTimeMap
                                // entry.
                                case "T67c2":
                                    try
                                    {
                                        Int64 LastModificstarttime = Convert.ToInt64(objColVal[0].ToString());
                                        p_attachment.LastModificationTime = DateTime.FromFileTime(LastModificstarttime);
                                        LastModifiedDate = DateTime.FromFileTime(LastModificstarttime);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                case "T67c1":
                                    try
                                    {
                                        Int64 LastModificendtime = Convert.ToInt64(objColVal[0].ToString());
                                        p_attachment.CreationTime = DateTime.FromFileTime(LastModificendtime);
                                        CreationTime = DateTime.FromFileTime(LastModificendtime);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                // T3008 and T3007 are parsed into locals only; bad FILETIME text
                                // is ignored.
                                case "T3008":
                                    try
                                    {
                                        Int64 Actcreatiionstarttime = Convert.ToInt64(objColVal[0].ToString());
                                        CreationDateTime = DateTime.FromFileTime(Actcreatiionstarttime);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                case "T3007":
                                    try
                                    {
                                        Int64 Actcreatiionendtime = Convert.ToInt64(objColVal[0].ToString());
                                        LastModificationTime = DateTime.FromFileTime(Actcreatiionendtime);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                case "S370d":
                                    p_attachment.PathName = objColVal[0].ToString();
                                    break;
                                case "S370e":
                                    p_attachment.MIMEEncoding = objColVal[0].ToString();
                                    break;
                                // In this layout S3707 is kept as FileNameLong, apart from the
                                // S3001 name.
                                case "S3707":
                                    p_attachment.FileNameLong = objColVal[0].ToString();
                                    break;
                                // T7ffb and T7ffc are FILETIME values for ExceptionStartTime and
                                // ExceptionEndTime.
                                case "T7ffb":
                                    try
                                    {
                                        Int64 LastModificendStartTime = Convert.ToInt64(objColVal[0].ToString());
                                        p_attachment.ExceptionStartTime = DateTime.FromFileTime(LastModificendStartTime);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                case "T7ffc":
                                    try
                                    {
                                        Int64 LastModificEndEndTime = Convert.ToInt64(objColVal[0].ToString());
                                        p_attachment.ExceptionEndTime = DateTime.FromFileTime(LastModificEndEndTime);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                case "B7fff": //contact photo
                                    try
                                    {
                                        string strTemp = objColVal[0].ToString();

                                        if (strTemp == "True")
                                        {
                                            p_attachment.AttachmentContactPhoto = AttachmentContactPhoto = true;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                case "S3001":
                                    m_strAttachmentFileName = objColVal[0].ToString();
                                    p_attachment.FileName = m_strAttachmentFileName;
                                    break;
                                case "Q674a":
                                    m_strAttachmentId = objColVal[0].ToString();
                                    try
                                    {
                                        p_attachment.AttachmentLinkID = int.Parse(m_strAttachmentId);
                                    }
                                    catch
                                    {
                                    }

                                    break;
                                case "S3703":
                                    m_strExtention = objColVal[0].ToString();
                                    p_attachment.Extension = m_strExtention;
                                    break;
                                case "S3712":
                                    m_strContentId = objColVal[0].ToString();
                                    p_attachment.ContentID = m_strContentId;
                                    if (m_strContentId != null && m_strContentId != "")
                                        p_attachment.Hidden = IsHidden = true;
                                    else
                                        p_attachment.Hidden = IsHidden = false;

                                    break;
                                case "S1a":
                                    strType = objColVal[0].ToString();
                                    break;
                                case "T39":
                                    Date = objColVal[0].ToString();
                                    break;
                                // Size errors are swallowed here without logging; FileSize then
                                // stays 0 and the data length is used.
                                case "Le08":
                                    try
                                    {
                                        if (objColVal[0] != null)
                                            p_attachment.FileSize = Convert.ToInt32(objColVal[0].ToString());
                                    }
                                    catch
                                    { }
                                    break;
                            }
                        }
                        else
                        {
                        }
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    }
                }
                if (IsEmbedded)
                {
                    //open attached eml email.
                    if (p_dictColVal.ContainsKey("N67b0"))
                    {
                        ArrayList objColVal = (ArrayList)p_dictColVal["N67b0"];
                        if ((objColVal != null) && (objColVal[0] != null))
                        {
                            string p_strAttachTableID = objColVal[0].ToString();
                            EmailItemWorker emailitemworker;
                            // A fresh GUID per embedded attachment keys its times in
                            // m_dictAttachmentIDMap, before the embedded item is read.
                            Guid uuuniqueid = new Guid();
                            uuuniqueid = Guid.NewGuid();
                            p_attachment.AttachUniqueID = uuuniqueid.ToString();
                            v_AttachmentDateTime.f_strAttachmentUniqueId = uuuniqueid.ToString();
                            v_AttachmentDateTime.f_dtCreationDateTime = CreationTime;
                            v_AttachmentDateTime.f_dtModificationDateTime = LastModifiedDate;
                            m_appVariables.m_dictAttachmentIDMap.TryAdd(uuuniqueid.ToString(), v_AttachmentDateTime);
                            // The embedded item comes from the same table as the attachment row,
                            // through the hand-off in GetEmbeddedAttachment.
                            GetEmbeddedAttachment(p_strAttachTableID, p_objTable.m_strTableName, out emailitemworker);
                            p_attachment.IsEmbeded = true;
                            p_attachment.EmbeddedMessage = emailitemworker;
                            if (emailitemworker != null && emailitemworker.m_oMail != null && emailitemworker.m_oMail.Size == 0)
                            {
                                emailitemworker.m_oMail.Size = p_attachment.FileSize;
                            }
                            // The Attachment name is set from the stored name unconditionally,
                            // replacing any earlier value, then filled from the subject if still
                            // empty.
                            p_attachment.FileName = m_strAttachmentFileName;
                            try
                            {
                                if(string.IsNullOrEmpty(p_attachment.FileName))
                                    p_attachment.FileName = emailitemworker.m_oMail.Subject.Replace('\0', ' ');
                                if (string.IsNullOrEmpty(emailitemworker.m_oMail.Subject))
                                    emailitemworker.m_oMail.Subject = m_strAttachmentFileName;
                                // Unlike SetFields, the T39 date replaces the embedded mail's sent
                                // and received times even when they are set; empty or bad text
                                // throws and leaves them.
                                emailitemworker.m_oMail.SentOn = DateTime.FromFileTime(Int64.Parse(Date));
                                emailitemworker.m_oMail.ReceivedDateTime = DateTime.FromFileTime(Int64.Parse(Date));
                            }
                            catch
                            {
                            }
                            lock (m_appVariables.lock_hshAttachmentMap)
                            {
                                // The static lookups take entries out of m_hshAttachmentMap by
                                // attachment id; a repeated id overwrites the earlier entry.
                                m_appVariables.m_hshAttachmentMap[m_strAttachmentId] = p_attachment;
                            }
                        }
                    }
                }
                else
                {
                    if (m_btAttachmentData == null)
                    {
                        //get attachment data from N3701 column.
                        if (p_dictColVal.ContainsKey("N3701"))
                        {
                            ArrayList objColVal = (ArrayList)p_dictColVal["N3701"];
                            // If N3701 is present but empty, O3701 is tried as a second source.
                            if (objColVal == null || objColVal[0] == null)
                            {
                                if (p_dictColVal.ContainsKey("O3701"))
                                    objColVal = (ArrayList)p_dictColVal["O3701"];
                            }
                            if ((objColVal != null) && (objColVal[0] != null))
                            {
                                if (objColVal[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                    p_attachment.AsArray = (byte[])objColVal[0];
                                else
                                    p_attachment.AsArray = m_appVariables.m_objHelper.HexStringToByteArray(objColVal[0].ToString());
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(p_attachment.FileName) && p_attachment.FileName.LastIndexOf('.') != -1)
                    {
                        if (string.IsNullOrEmpty(p_attachment.Extension) || (!string.IsNullOrEmpty(p_attachment.Extension) && !p_attachment.Extension.StartsWith(".")))
                        {
                            string tempext = "";
                            // Path.GetExtension keeps the dot (".pdf"); if it throws on the name's
                            // characters, the text after the last dot is used without the dot
                            // ("pdf").
                            try
                            {
                                tempext = Path.GetExtension(p_attachment.FileName);
                            }
                            catch (Exception ex)
                            {
                                tempext = p_attachment.FileName.Substring (p_attachment.FileName.LastIndexOf (".") + 1,p_attachment.FileName.Length - p_attachment.FileName.LastIndexOf (".") -1);
                            }
                            if (!string.IsNullOrEmpty(tempext))
                                p_attachment.Extension = tempext;
                        }
                    }
                    if (p_attachment.FileSize == 0 && p_attachment.AsArray != null)
                    {
                        //set the size based on attachment data
                        p_attachment.FileSize = p_attachment.AsArray.Length;
                        if (p_attachment.Type == (int)enmAttachMethod.aNoAttachment) p_attachment.Type = (int)enmAttachMethod.aByValue;

                    }
                }
                if (p_attachment != null && !string.IsNullOrEmpty(p_attachment.FileName))
                    p_attachment.FileName = p_attachment.FileName.Trim('\0');

                ret = true;
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            EdbEngine.ObjectHolder.m_objLogFile.Info("Attachment name " + m_strAttachmentFileName);
            return ret;
        }


       
        
        /// <summary>
        /// Looks up an attachment of the newer layout by record id and mailbox, using the joined
        /// key id plus mailbox in m_hshAttachmentMap. If the key is absent, FindRecord runs on
        /// p_strAttachmentTable, and the entry then found under that key is taken and removed. The
        /// finally block empties m_hshEmbeddedAttachment for all callers, not only for this id.
        /// </summary>
        internal static bool GetAttachment_2013(string p_strAttachmentId, string p_mailBoxId, bool p_blIsPartial, string p_strAttachmentTable, out Attachment p_Attachment, EdbEngine.ApplicationVariables m_appVariables)
        {
            bool ret = false;
            p_Attachment = null;
            string strRouteType = null;
            try
            {
                if (!m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId+p_mailBoxId))
                {
                    MsgParam objMsgPara = new MsgParam();
                    objMsgPara.boolIsPartial = p_blIsPartial;
                    try
                    {
                        // strRouteType is null here, unlike the embedded lookups that pass a
                        // message class.
                        ret = EdbTable.FindRecord(p_strAttachmentTable, p_strAttachmentId, ref objMsgPara, ref strRouteType, m_appVariables);
                        if (ret && m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId + p_mailBoxId))
                        {
                            lock (m_appVariables.lock_hshAttachmentMap)
                            {

                                p_Attachment = (Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId + p_mailBoxId];
                                m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId + p_mailBoxId);
                            }
                            ret = true;
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    // The data length replaces any stored size, so FileSize matches the bytes
                    // handed out.
                    if (p_Attachment != null && p_Attachment.AsArray != null)
                        p_Attachment.FileSize = p_Attachment.AsArray.Length;
                }
                else
                {
                    lock (m_appVariables.lock_hshAttachmentMap)
                    {
                        p_Attachment = (Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId + p_mailBoxId];
                        m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId + p_mailBoxId);
                    }
                    if (p_Attachment != null && p_Attachment.AsArray != null)
                        p_Attachment.FileSize = p_Attachment.AsArray.Length;
                    ret = true;
                }

            }
            catch (Exception ex)
            {
                ret = false;
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                // Clearing here also drops embedded entries that other lookups have not collected
                // yet.
                if (m_appVariables.m_hshEmbeddedAttachment.Count > 0)
                    m_appVariables.m_hshEmbeddedAttachment.Clear();
            }
            return ret;
        }


        /// <summary>
        /// Recovers an attachment from a log file instead of the database: the id becomes a byte
        /// pattern, every match in the log is found with Boyer-Moore, and
        /// ValidateAttachmenRecordPosition parses the first match whose surrounding bytes fit a
        /// table record. The result is then taken from m_hshAttachmentMap or
        /// m_hshEmbeddedAttachment. A found attachment without data gets a one-byte array, a file
        /// type guessed from its bytes and the name "Untitled".
        /// </summary>
        internal static bool GetLogAttachment(string p_strAttachmentId, bool p_blIsPartial, string p_strAttachmentTable, out Attachment p_Attachment, EdbEngine.ApplicationVariables m_appVariables, LogRecordParams p_objLogRecordParams)
        {


            bool ret = false;
            p_Attachment = null;
            string strRouteType = null;            
            string this2Bytes = "";
            string itemPage2 = "";
            string p_strAttachLogFile = "";
            byte[] p_byRec = null;
            byte[] p_byRecPageNumber = null;
            List<int> p_ListAttachmentIDPos = null;
            string strAttachmentID = string.Empty;
            try
            {
                

                p_strAttachLogFile = p_objLogRecordParams.FilePath;

                // An attachment already in the map is taken directly, without reading the log.
                if (!m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                {
                    if (p_strAttachmentId.Contains("-"))
                    {
                        // Only the part after the last dash is searched for: "1-2A" becomes "2A".
                        p_strAttachmentId = p_strAttachmentId.Remove(0, p_strAttachmentId.LastIndexOf("-") + 1);
                    }
                    // Search pattern: format version 20 uses the id bytes alone; page size 32768
                    // prefixes 7F; other page sizes also append 08. For id "2A" at page size 8192
                    // the pattern is the three bytes 7F 2A 08.
                    if (m_appVariables.m_formatVersion == 20)
                        itemPage2=p_strAttachmentId;
                    else
                    {
                        if (m_appVariables.m_intPageSize == 32768 || m_appVariables.m_intPageSize == 32768)
                        {
                            itemPage2 = "7F" + p_strAttachmentId;

                        }
                        else
                        {
                            itemPage2 = "7F" + p_strAttachmentId + "08";
                        }
                    }

                    p_byRec = EdbLogReader.EdbLogCommon.StringToByteArray(itemPage2);
                    // The whole log file is read into memory for the search.
                    p_byRecPageNumber = System.IO.File.ReadAllBytes(p_strAttachLogFile);
                    p_ListAttachmentIDPos = BoyerMoore.LocatePos(p_byRecPageNumber, p_byRec, m_appVariables.isStopEventRaised);
                    // Parses the record found in the log; its result reaches this method only
                    // through the shared attachment maps, which are checked next.
                    ValidateAttachmenRecordPosition(p_ListAttachmentIDPos,
                                                                    p_objLogRecordParams, m_appVariables, p_byRec.Length, p_strAttachmentId, p_strAttachLogFile, p_strAttachmentTable);
                    MsgParam objMsgPara = new MsgParam();
                    objMsgPara.boolIsPartial = p_blIsPartial;
                    try
                    {
                        // Attachment map first, then the embedded-attachment map, both keyed by
                        // the shortened id.
                        if (m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                        {
                            lock (m_appVariables.lock_hshAttachmentMap)
                            {

                                p_Attachment = (Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                                m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                            }
                            ret = true;
                        }
                        else if (m_appVariables.m_hshEmbeddedAttachment.Contains(p_strAttachmentId))
                        {
                            p_Attachment = (Attachment)m_appVariables.m_hshEmbeddedAttachment[p_strAttachmentId];                            
                            m_appVariables.m_hshEmbeddedAttachment.Remove(p_strAttachmentId);                            
                            ret = true;
                        }
                        else
                        {
                            lock (m_appVariables.lock_hshAttachmentMap)
                            {
                                if (ret && m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                                {
                                    p_Attachment = (Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                                    m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                                    ret = true;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    try
                    {
                        if (!ret)
                        {
                            lock (m_appVariables.lock_hshAttachmentMap)
                            {
                                if (ret && m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                                {
                                    p_Attachment = (Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                                    m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                                    ret = true;
                                }
                            }
                        }
                    }
                    catch(Exception exe)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exe.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(exe.StackTrace);
                    }
                }
                else
                {
                    p_Attachment = (Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                    m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                    ret = true;
                }
                // A found attachment without data is given a single zero byte, so the size and
                // file-type steps below always have data to work on.
                if (p_Attachment != null && p_Attachment.AsArray == null)
                {
                    p_Attachment.AsArray = new byte[1];
                    if (string.IsNullOrEmpty(p_Attachment.FileName)) p_Attachment.FileName = "Untitled";

                }
                if (p_Attachment != null && p_Attachment.AsArray != null)
                {
                    p_Attachment.FileSize = p_Attachment.AsArray.Length;
                    try
                    {
                        if (string.IsNullOrEmpty(p_Attachment.Extension))
                        {
                            FileMarkerIdentifier objIdentifier = new FileMarkerIdentifier();
                            // The extension is detected from the data bytes and prefixed with a
                            // dot; a detection error leaves it empty.
                            p_Attachment.Extension = "." + objIdentifier.GetFileType(p_Attachment.AsArray);
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                    if (string.IsNullOrEmpty(p_Attachment.FileName)) p_Attachment.FileName = "Untitled";
                }
                else if (p_Attachment != null &&  p_Attachment.IsEmbeded  && p_Attachment.EmbeddedMessage != null)
                {
                    EmailItemWorker attachedItem = p_Attachment.EmbeddedMessage as EmailItemWorker;
                    if (attachedItem != null && attachedItem.m_oMail != null)
                        p_Attachment.FileSize = attachedItem.m_oMail.Size;
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                try
                {
                    // Empties the embedded map even when this call found nothing.
                    if (m_appVariables.m_hshEmbeddedAttachment.Count > 0)
                        m_appVariables.m_hshEmbeddedAttachment.Clear();
                }
                catch
                {
                }
            }
            return ret;
        }

        private byte[] GetLongValueTableIDs(EdbTable p_objTable)
        {
         byte[]  v_TempLV=null;
         try
         {
             if (m_appVariables != null && m_appVariables.m_hshTabNameMap != null && m_appVariables.m_hshTabNameMap.Count > 0 && m_appVariables.m_hshEDBTable != null && m_appVariables.m_hshEDBTable.Count > 0)
             {
                 if (m_appVariables.m_hshTabNameMap.ContainsKey("LV"))
                 {
                 }
             }
         }
         catch (Exception exe)
         {
         }
         return v_TempLV;
        }
        /// <summary>
        /// Finds which match position really starts an attachment record and hands that record to
        /// EdbTable.GetLogRecord. Without a table name on p_objLogRecordParams it tries each
        /// position against the given table and four fixed table names, checking the bytes just
        /// before the match; the first fit is parsed and the method returns. With a table name it
        /// re-reads the record at the stored start and size and parses it with that table.
        /// </summary>
        private static void ValidateAttachmenRecordPosition(List<int> f_ListAttachmentIDPos, LogRecordParams p_objLogRecordParams, EdbEngine.ApplicationVariables p_objApplicationVariables, int p_iAttachmentIDleng, string p_strAttachmentID, string p_strAttachLogFile, string p_strAttachTableName)
        {
            int iTableID = 0;
            EdbTable objEdb = null;
            string[] strAttachTableIDs = null;
            int pageNumber = 0;
            byte[] p_byRec = null;
            int iPageNoPos = 0;
            byte[] p_byRecPageNumber = null;
            int intRecordMarker = 0;
            int iEmbededRecordLength = 0;
            byte[] objAttachmentRecord = null;
            int AttachmentIDPos = 0;
            int v_tempPos;
            try
            {
                
                if(string.IsNullOrEmpty(p_objLogRecordParams.AttachmentTableName))
                {
                     // Candidate tables in order; names absent from m_hshTabNameMap are skipped.
                     strAttachTableIDs = new string[] {p_strAttachTableName, "1-24", "1-78271C", "1-271A", "1-A" };
                    if (p_objApplicationVariables != null && p_objApplicationVariables.m_hshTabNameMap != null && p_objApplicationVariables.m_hshTabNameMap.Count > 0 && p_objApplicationVariables.m_hshEDBTable != null && p_objApplicationVariables.m_hshEDBTable.Count > 0)
                    {
                        // Each match is tried against each table; a stop request ends both loops.
                        for (int v_Pos = 0; v_Pos < f_ListAttachmentIDPos.Count; v_Pos++)
                        {
                            v_tempPos = AttachmentIDPos = f_ListAttachmentIDPos[v_Pos];
                            if (!p_objApplicationVariables.isStopEventRaised)
                            {
                                for (int Table = 0; Table < strAttachTableIDs.Length; Table++)
                                {
                                    if (!p_objApplicationVariables.isStopEventRaised)
                                    {
                                        if (p_objApplicationVariables.m_hshTabNameMap.ContainsKey(strAttachTableIDs[Table]))
                                            iTableID = (int)p_objApplicationVariables.m_hshTabNameMap[strAttachTableIDs[Table]];
                                        else
                                            continue;
                                        objEdb = (EdbTable)p_objApplicationVariables.m_hshEDBTable[iTableID];
                                        pageNumber = objEdb.m_i32RootPgNo;
                                        // The 8-byte table marker is built from the table id and
                                        // its root page number and must sit 14 bytes before the
                                        // match.
                                        p_byRec = EdbLogCommon.CreateRecordMarker(iTableID, pageNumber); //table marker

                                        //get the record marker which is available exactly just before scattered data 
                                        iPageNoPos = AttachmentIDPos = v_tempPos - 14;
                                        // Layout checked around a match at position P: table
                                        // marker at P-14, two 2-byte values at P-6 and P-4 whose
                                        // sum must equal the pattern length, record length at P-2,
                                        // page number at P-46 and scattered-data key at P-42. For
                                        // a 3-byte pattern at P=1000 the marker is read from 986,
                                        // the lengths from 994, 996 and 998, and the record starts
                                        // at 1003.
                                        p_byRecPageNumber = EdbLogCommon.readData(p_objLogRecordParams.FilePath, AttachmentIDPos, 8);
                                        AttachmentIDPos = AttachmentIDPos + 8;

                                        if (!EdbLogCommon.Compare(p_byRecPageNumber, p_byRec))
                                        {
                                            continue;
                                        }
                                        // Moves 32 bytes further back from the marker, to P-46,
                                        // where the page number and then the scattered-data key
                                        // are read.
                                        iPageNoPos = iPageNoPos - 32;

                                        //Get Page number and Page key details which are used to get the attachment object
                                        byte[] edbPageNo = EdbLogCommon.readData(p_objLogRecordParams.FilePath, iPageNoPos, 4);
                                        iPageNoPos = iPageNoPos + 4;
                                        byte[] ScatteredDataKey = EdbLogCommon.readData(p_objLogRecordParams.FilePath, iPageNoPos, 8);

                                        //get the record marker
                                        p_byRecPageNumber = EdbLogCommon.readData(p_objLogRecordParams.FilePath, AttachmentIDPos, 2);
                                        AttachmentIDPos = AttachmentIDPos + 2;
                                        intRecordMarker = EdbLogCommon.ConvertHexToDecimalVal(p_byRecPageNumber);

                                        p_byRecPageNumber = EdbLogCommon.readData(p_objLogRecordParams.FilePath, AttachmentIDPos, 2);
                                        intRecordMarker = intRecordMarker + EdbLogCommon.ConvertHexToDecimalVal(p_byRecPageNumber);
                                        AttachmentIDPos = AttachmentIDPos + 2;
                                        //continue if search text length is not equal to AttachmentID length
                                        if (intRecordMarker != p_iAttachmentIDleng)
                                            continue;

                                        //get the length of the record
                                        p_byRecPageNumber = EdbLogCommon.readData(p_objLogRecordParams.FilePath, AttachmentIDPos, 2);
                                        iEmbededRecordLength = EdbLogCommon.ConvertHexToDecimalVal(p_byRecPageNumber);
                                        AttachmentIDPos = AttachmentIDPos + 2;

                                        //Actual Attachment marker start location
                                        AttachmentIDPos = AttachmentIDPos + intRecordMarker;


                                        //read the attachment record and keep it in byte array
                                        objAttachmentRecord = EdbLogCommon.readData(p_objLogRecordParams.FilePath, AttachmentIDPos, iEmbededRecordLength);

                                        //create the memorystream object
                                        MemoryStream ms = new MemoryStream(objAttachmentRecord);
                                        BinaryReader br = new BinaryReader(ms);

                                        short Flag1 = 0;
                                        short iOffsetCountForTags = 0;
                                        // The child parameters hold where the record starts, that
                                        // its scattered data is searched right after it, the table
                                        // marker, page number and key, and the matched table name;
                                        // they are also added to AttachmentRecordParams when that
                                        // list exists.
                                        LogRecordParams p_objLogChildRecordParams = new LogRecordParams();
                                        p_objLogChildRecordParams.FilePath = p_strAttachLogFile;
                                        p_objLogChildRecordParams.RecordSize = (Int16)iEmbededRecordLength;
                                        p_objLogChildRecordParams.EdbPageNo = edbPageNo;
                                        p_objLogChildRecordParams.ScatteredDataKey = ScatteredDataKey;
                                        p_objLogChildRecordParams.RecordStartPosition = AttachmentIDPos;
                                        p_objLogChildRecordParams.MSGRecordMarker = p_byRec;
                                        p_objLogChildRecordParams.ScatteredDataSearchStartPostion = AttachmentIDPos + iEmbededRecordLength;
                                        p_objLogChildRecordParams.AttachmentID = p_strAttachmentID;
                                        p_objLogChildRecordParams.AttachmentTableName = strAttachTableIDs[Table];
                                        if (p_objLogRecordParams.AttachmentRecordParams != null)
                                            p_objLogRecordParams.AttachmentRecordParams.Add(p_objLogChildRecordParams);
                                        // Only the first matching table and position is parsed;
                                        // the method returns right after.
                                        objEdb.GetLogRecord(br, p_objLogChildRecordParams, null, false);
                                        return;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // A known table name means the record position is already known, so the record
                    // bytes are read again and parsed with that table.
                    p_byRec = EdbLogCommon.readData(p_objLogRecordParams.FilePath, p_objLogRecordParams.RecordStartPosition, p_objLogRecordParams.RecordSize);
                    MemoryStream ms = new MemoryStream(p_byRec);
                    BinaryReader br = new BinaryReader(ms);
                    iTableID = (int)p_objApplicationVariables.m_hshTabNameMap[p_objLogRecordParams.AttachmentTableName];
                    objEdb = (EdbTable)p_objApplicationVariables.m_hshEDBTable[iTableID];
                    objEdb.GetLogRecord(br, p_objLogRecordParams, null, false);
                
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }
       
        
        /// <summary>
        /// Looks up an attachment by id. For page sizes 16384 and 32768 the given table is
        /// searched; for other sizes the first present of "1-23", "1-24", "1-78271C", "1-271A" and
        /// "1-262271C" is used. The result is taken and removed from m_hshAttachmentMap or
        /// m_hshEmbeddedAttachment; if nothing turns up, "1-A" is tried last. The finally block
        /// empties m_hshEmbeddedAttachment.
        /// </summary>
        internal static bool GetAttachment(string p_strAttachmentId, bool p_blIsPartial, string p_strAttachmentTable, out Attachment p_Attachment, EdbEngine.ApplicationVariables m_appVariables)
        {
            
            
            bool ret = false;
            p_Attachment = null;
            string strRouteType = null;
            string itemPage2 = "";
            try
            {
                if (!m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                {
                    MsgParam objMsgPara = new MsgParam();
                    objMsgPara.boolIsPartial = p_blIsPartial;
                    try
                    {
                        if (m_appVariables.m_intPageSize == 16384 || m_appVariables.m_intPageSize == 32768)
                        {
                            ret = EdbTable.FindRecord(p_strAttachmentTable, p_strAttachmentId, ref objMsgPara, ref strRouteType, m_appVariables);
                        }
                        else if (m_appVariables.m_hshTabNameMap.Contains("1-23"))
                            ret = EdbTable.FindRecord("1-23", p_strAttachmentId, ref objMsgPara, ref strRouteType, m_appVariables);
                        else if (m_appVariables.m_hshTabNameMap.Contains("1-24"))
                            ret = EdbTable.FindRecord("1-24", p_strAttachmentId, ref objMsgPara, ref strRouteType, m_appVariables);
                        else if (m_appVariables.m_hshTabNameMap.Contains("1-78271C"))
                            ret = EdbTable.FindRecord("1-78271C", p_strAttachmentId, ref objMsgPara, ref strRouteType, m_appVariables);
                        else if (m_appVariables.m_hshTabNameMap.Contains("1-271A"))
                            ret = EdbTable.FindRecord("1-271A", p_strAttachmentId, ref objMsgPara, ref strRouteType, m_appVariables);
                        else if (m_appVariables.m_hshTabNameMap.Contains("1-262271C"))
                            ret = EdbTable.FindRecord("1-262271C", p_strAttachmentId, ref objMsgPara, ref strRouteType, m_appVariables);
                        else
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Niether 1-23 nor 1-24 present");
                        }
                        // The branches below run only when the first FindRecord succeeded; the
                        // else binds to the inner test.
                        if (ret)
                            if (m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                            {
                                lock (m_appVariables.lock_hshAttachmentMap)
                                {

                                    p_Attachment = (Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                                    m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                                }
                           
                                ret = true;
                            }
                            else if (m_appVariables.m_hshEmbeddedAttachment.Contains(p_strAttachmentId)) 
                            {
                                // An embedded entry that is not an Attachment gives null here, and
                                // ret becomes false so the "1-A" search still runs.
                                p_Attachment = m_appVariables.m_hshEmbeddedAttachment[p_strAttachmentId] as Attachment;
                                m_appVariables.m_hshEmbeddedAttachment.Remove(p_strAttachmentId);
                                ret = p_Attachment != null;
                            }
                            else
                            {
                                // A record was found but no map entry: "1-24" is searched again
                                // before the result is read.
                                ret = EdbTable.FindRecord("1-24", p_strAttachmentId, ref objMsgPara, ref strRouteType, m_appVariables);
                                if (!ret)
                                {
                                   ret = EdbTable.FindRecord(itemPage2, p_strAttachmentId, ref objMsgPara, ref strRouteType, m_appVariables);
                                }
                                lock (m_appVariables.lock_hshAttachmentMap)
                                {
                                    if (ret && m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                                    {
                                        p_Attachment = (Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                                        m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                                        ret = true;
                                    }
                                }
                            }
                    }
                    catch (Exception ex)
                    {
                    }
                    try
                    {
                        // Last attempt on table "1-A" when every earlier step failed.
                        if (!ret)
                        {
                            ret = EdbTable.FindRecord("1-A", p_strAttachmentId, ref objMsgPara, ref strRouteType, m_appVariables);
                            lock (m_appVariables.lock_hshAttachmentMap)
                            {
                                if (ret && m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                                {
                                    p_Attachment = (Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                                    m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                                    ret = true;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
                else
                {
                    p_Attachment = (Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                    m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                    ret = true;
                }

                // Size is the data length, or for embedded mail without data the mail's own size.
                if (p_Attachment != null && p_Attachment.AsArray != null)
                    p_Attachment.FileSize = p_Attachment.AsArray.Length;
                else if (p_Attachment != null && p_Attachment.IsEmbeded && p_Attachment.EmbeddedMessage != null)
                {
                    EmailItemWorker attachedItem = p_Attachment.EmbeddedMessage as EmailItemWorker;
                    if (attachedItem != null && attachedItem.m_oMail != null)
                        p_Attachment.FileSize = attachedItem.m_oMail.Size;
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                try
                {
                    if (m_appVariables.m_hshEmbeddedAttachment.Count > 0)
                        m_appVariables.m_hshEmbeddedAttachment.Clear();
                }
                catch
                {
                }
            }
            return ret;
        }

        /// <summary>
        /// Decodes the list of embedded-item record ids from a SubobjectsBlob given as hex text.
        /// The entry count is read from the third byte; entries start after the first occurrence of
        /// the text "182", and each has a width byte whose low four bits choose how many bytes hold
        /// the key. Each key is turned into hex and mapped to a record index by the helper. Returns
        /// true only when at least one entry was read.
        /// </summary>
        public static bool GetAttachmentIds_2013(string p_subObjectsData, out string[] p_attachIDList, EdbEngine.ApplicationVariables p_objAppvar)
        {
            bool ret = false;
            int noOfEntries = 0;
            int pageKey = 0;
            byte[] indicatorBit = null;
            string strsubObjectStringValue = "182";
            int positionToReadFrom = 0;
            int i = 0;
            int nextByteToReadIndicator = 0;
            p_attachIDList = null;
            string strsubObjectStringValue1 = "";
            try
            {
                // Input starting with "1800" carries a zero byte after every byte, so every other
                // byte is kept: "18002A00" becomes "182A".
                if (p_subObjectsData.StartsWith("1800"))
                {
                    int j = 0;
                    for (int k = 0; k < p_subObjectsData.Length / 2; k++)
                    {
                        if (k % 2 == 0)
                            strsubObjectStringValue1 = strsubObjectStringValue1 + p_subObjectsData.Substring(j, 2);
                        j = j + 2;
                    }
                    p_subObjectsData = strsubObjectStringValue1;

                }
                if (!string.IsNullOrEmpty(p_subObjectsData))
                {
                    indicatorBit = p_objAppvar.m_objHelper.HexStringToByteArray(p_subObjectsData);
                    if (indicatorBit != null)
                    {
                        BinaryReader p_BR = new BinaryReader(new MemoryStream(indicatorBit));
                        string abc = BitConverter.ToString(indicatorBit).Replace("-", "");

                        // The marker is searched in the hex text, so the byte position is the
                        // character index halved.
                        positionToReadFrom = p_subObjectsData.IndexOf(strsubObjectStringValue);
                        if (positionToReadFrom != -1)
                        {
                            // Characters 4 and 5, the third byte, give the entry count: for
                            // "123405..." the text is "05", giving 5. The array is created even
                            // for a count of 0, and then false is returned with an empty array.
                            string strTemp = (p_subObjectsData.Substring(4, 2));
                            noOfEntries = getNumberFromHexString(strTemp, p_objAppvar);
                            p_attachIDList = new string[noOfEntries];
                            if (noOfEntries > 0)
                            {
                                //incrementing position to next possible value.
                                p_BR.BaseStream.Position = (positionToReadFrom / 2) + 1;
                                // Reads the width byte right after the marker byte and then the
                                // first key; for width byte 0x32 the low bits are 2 and a 2-byte
                                // key follows.
                                nextByteToReadIndicator = ((Convert.ToInt16((p_BR.ReadByte()).ToString()) & 15));
                                pageKey = getLocalPageKey(nextByteToReadIndicator, p_BR);
                                // ToString("X") gives uppercase hex without padding, so key 42
                                // becomes "2A" before the helper maps it.
                                p_attachIDList[i] = p_objAppvar.m_objHelper.GetEdb2013RecordIndex(pageKey.ToString("X"), true);
                                i++;
                                if (noOfEntries > 1)
                                {

                                    while (i != noOfEntries)
                                    {
                                        //size of ahead Header
                                        p_BR.BaseStream.Position = (p_BR.BaseStream.Position) + 1;
                                        // Before each later entry one byte is skipped, then one
                                        // more for entries with index up to 127 and two beyond
                                        // that.
                                        if (i <= 127)
                                            p_BR.BaseStream.Position = p_BR.BaseStream.Position + 1;
                                        else
                                            p_BR.BaseStream.Position = p_BR.BaseStream.Position + 2;
                                        nextByteToReadIndicator = ((Convert.ToInt16((p_BR.ReadByte()).ToString()) & 15));
                                        pageKey = getLocalPageKey(nextByteToReadIndicator, p_BR);
                                        p_attachIDList[i] = p_objAppvar.m_objHelper.GetEdb2013RecordIndex(pageKey.ToString("X"), true);
                                        i++;
                                    }
                                }
                                ret = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Reads a key whose width comes from the low bits of the width byte: 1 byte, 2 bytes, 3 or
        /// 4 both as a 4-byte Int32, or 8 bytes narrowed to int; any other width reads nothing and
        /// returns 0.
        /// </summary>
        private static int getLocalPageKey(int f_nextByteToReadIndicator, BinaryReader f_binaryReader)
        {
            switch (f_nextByteToReadIndicator)
            {
                case 1:
                    return (Convert.ToInt16((f_binaryReader.ReadByte()).ToString()));
                case 2:
                    return (f_binaryReader.ReadInt16());
                case 8:
                    return ((int)f_binaryReader.ReadInt64());
                case 3:
                case 4:
                    return (f_binaryReader.ReadInt32());
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Converts hex text to a number by its byte count: one byte is parsed as hex, two or four
        /// bytes through BitConverter in machine byte order (on little-endian "0100" is 1). Other
        /// lengths give 0.
        /// </summary>
        private static int getNumberFromHexString(string f_tempNo, EdbEngine.ApplicationVariables p_objAppVar)
        {
            int toReturn = 0;
            byte[] bValn = p_objAppVar.m_objHelper.HexStringToByteArray(f_tempNo);
            if (bValn != null)
            {
                switch (bValn.Length)
                {
                    case 1:
                        toReturn = int.Parse(f_tempNo, System.Globalization.NumberStyles.HexNumber);
                        break;
                    case 2:
                        toReturn = BitConverter.ToInt16(bValn, 0);
                        break;
                    case 4:
                        toReturn = BitConverter.ToInt32(bValn, 0);
                        break;
                }
            }
            return toReturn;
        }
        /// <summary>
        /// Splits the N67b3 hex text into 24-character entries and keeps the first 16 characters of
        /// each; 48 characters give two ids. A length that is zero or not a multiple of 24 returns
        /// false with a null array.
        /// </summary>
        internal static bool GetAttachmentIds(string p_strN67b3, out string[] p_strAttachmentIds)
        {
            p_strAttachmentIds = null;
            int Count = 0;
            bool ret = false;
            try
            {
                if (p_strN67b3.Length % 24 == 0 && p_strN67b3.Length != 0)
                {
                    int iIndex = 0;
                    p_strAttachmentIds = new string[p_strN67b3.Length / 24];
                    Count = p_strN67b3.Length / 24;
                    for (int i = 0; i < Count; i++)
                    {
                        p_strAttachmentIds[i] = p_strN67b3.Substring(iIndex, 24);
                        p_strAttachmentIds[i] = p_strAttachmentIds[i].Substring(0, 16);
                        iIndex = iIndex + 24;
                    }
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Writes m_btAttachmentData to a file named after the attachment in the temp2 folder under
        /// the current directory and returns its full path, or an empty string when the name is
        /// empty, resolves outside that folder, or the file cannot be created. The temp2 folder
        /// must already exist, since FileStream does not create it.
        /// </summary>
        internal string CreateAttachmentFile()
        {
            string p_dbStrPath = "";
            string p_TempPath = "";
            try
            {
                p_TempPath = Environment.CurrentDirectory + "\\temp2";
                if (m_strAttachmentFileName != "")
                {
                    // The full path must start with the temp2 folder plus a backslash, compared
                    // without case; a name like "..\x.bin" resolves next to temp2 and is refused.
                    string strBaseDir = Path.GetFullPath(p_TempPath).TrimEnd('\\');
                    p_TempPath = Path.GetFullPath(p_TempPath + "\\" + m_strAttachmentFileName);
                    if (!p_TempPath.StartsWith(strBaseDir + "\\", StringComparison.OrdinalIgnoreCase))
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error("Attachment file name resolves outside the temp folder: " + m_strAttachmentFileName);
                        return p_dbStrPath;
                    }
                    // FileMode.Create overwrites an existing file of the same name.
                    FileStream fs = new FileStream(p_TempPath, FileMode.Create);
                    BinaryWriter br = new BinaryWriter(fs);

                    try
                    {
                        br.Write(m_btAttachmentData);
                    }
                    catch (Exception ex)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                    finally
                    {
                        // Closing the writer also closes the FileStream. The path is returned even
                        // if the write failed, so the file can be empty.
                        br.Close();
                        p_dbStrPath = p_TempPath;
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return p_dbStrPath;
        }


    }
}
