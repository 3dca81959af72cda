/*
 * Turns recovered attachment rows into attachment objects, and fetches attachment records by id
 * from database tables or from a transaction log file. Each SetFields variant walks a
 * column-name-to-value dictionary from one table layout and copies the columns it knows into the
 * instance fields and, in the out forms, into a new output Attachment. For an embedded item, the
 * variant then fetches the inner message through a handoff on the shared m_hshMessageMap: a marker
 * value is stored under the id, EdbTable.FindRecord runs, and whatever object then sits under that
 * id is taken out. The static lookups use the same pattern with m_hshAttachmentMap and
 * m_hshEmbeddedAttachment, which live on ApplicationVariables and are guarded in places by
 * lock_hshMessageMap and lock_hshAttachmentMap. Hex parsers turn packed id columns into the ids
 * these lookups take, and CreateAttachmentFile writes recovered bytes to disk.
 */
using System;
using System.Collections;
using Oyster.Math;
using TORTEZA.DalvoNix;
using System.Globalization;
using EdbEngine;
using System.IO;
using EdbLogReader;
using System.Collections.Generic;
using System.Text;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Holds one recovered attachment: name, id, extension, content id, visibility, embedded
    /// message and data. It also has the static lookups that find attachment records by id in
    /// database tables or log files. Each SetFields overload serves one table layout, and the
    /// overloads with an out Attachment also fill a TORTEZA Attachment.
    /// </summary>
    public class EdbAttachment
    {
        #region Fields Attachment
        /// <summary>
        /// Shared run state given at construction. The instance methods read settings, helpers, the
        /// stop flag and every shared lookup map through it, so one instance cannot be moved
        /// between runs without replacing it.
        /// </summary>
        ApplicationVariables m_appVariables;
        /// <summary>
        /// Attachment name as read from the row. The embedded branches copy it to or from the inner
        /// message's subject, and CreateAttachmentFile uses it as the output file name under temp2.
        /// </summary>
        public string m_strAttachmentFileName = null;
        /// <summary>
        /// Row id as text, from Q3f88 in the first layout and Q674a in the 2010 layouts. Embedded
        /// attachments are registered in m_hshEmbeddedAttachment or m_hshAttachmentMap under this
        /// value.
        /// </summary>
        internal string m_strAttachmentId = null;
        /// <summary>
        /// Extension exactly as stored in S3703, so it may or may not start with a dot; the out
        /// overloads repair the output copy from the file name, but this field keeps the raw text.
        /// </summary>
        public string m_strExtention = null;
        /// <summary>
        /// Content id from S3712 or ContentId. In the variants that read S3712, a non-empty value
        /// also sets IsHidden, and an empty one clears it.
        /// </summary>
        public string m_strContentId = null;
        public bool IsHidden = false;
        /// <summary>
        /// Set only to true, by a B7fff value that prints as True; once set it stays set for the
        /// life of the instance.
        /// </summary>
        public bool AttachmentContactPhoto = false;
        /// <summary>
        /// Message class handed by reference to EdbTable.FindRecord in the embedded lookups. An
        /// empty value becomes IPM.Note before each search, SetFields_2010 overwrites it from S1a,
        /// and whatever FindRecord writes back stays on this instance for the next lookup.
        /// </summary>
        public string strType = "";
        /// <summary>
        /// Inner message found by the EdbMessage form of GetEmbeddedAttachment; it stays null for
        /// ordinary attachments and whenever that lookup takes nothing.
        /// </summary>
        public EdbMessage Message = null;
        bool m_IsEmbedded = false;
        /// <summary>
        /// Attachment bytes, filled by stream extraction from the F3701 descriptor or, failing
        /// that, from the inline N3701 column. CreateAttachmentFile writes exactly this array.
        /// </summary>
        public byte[] m_btAttachmentData = null;
        /// <summary>
        /// When true, the F3701 branches build an empty descriptor and skip stream extraction, so
        /// only inline data can supply bytes.
        /// </summary>
        internal bool m_IsPartial = false;

        /// <summary>
        /// Readable by any caller but writable only inside the assembly; SetFields_2013 sets it
        /// through this setter when AttachmentMethod is 5, while the older layouts write the
        /// backing field directly.
        /// </summary>
        public bool IsEmbedded
        {
            get
            {
                return m_IsEmbedded;
            }
            internal set
            {
                m_IsEmbedded = value;
            }
        }
        #endregion //Field Attachment

        #region Constructor Attachment
        /// <summary>
        /// Starts every flag false and the message null. The string fields keep their null
        /// initialisers, and the later null-or-empty checks treat null and empty alike.
        /// </summary>
        internal EdbAttachment(ApplicationVariables p_appVariables)
        {
            m_appVariables = p_appVariables;
            m_IsPartial = false;
            IsHidden = false;
            AttachmentContactPhoto = false;
            m_IsEmbedded = false;
            Message = null;
            this.strType = "";
        }
        #endregion //Constructor Attachment

        #region SetFields Attachment
        /// <summary>
        /// Maps one attachment row onto the instance fields and returns true unless an exception
        /// escapes the outer block. Each column runs in its own try, so a bad value is logged and
        /// skipped without ending the row. Embedding is decided inside the loop from L3705, but the
        /// inner message and the inline-data fallback are resolved only after the loop, because
        /// they need columns that can arrive in any order in the dictionary.
        /// </summary>
        internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal)
        {
            //return value of the method
            bool blReturnValue = false;
            // Descriptor for data kept in the stream file; it is created only when an F3701 column
            // is present.
            F3701 F3701List = null;
            // Raw Te06 text, held until after the loop, where it becomes the inner message's sent
            // and received time. Left empty, the later parse throws, the exception is swallowed
            // and both times stay as they were.
            string strSentOn = "";

            try
            {
                //iterat through each entry in the collection
                foreach (string strKey in p_dictColVal.Keys)
                {
                    //value for the key = column name
                    ArrayList ColValue = p_dictColVal[strKey];

                    // Per-column guard: ColValue[0] throws on an empty list, and that or any
                    // conversion error lands in the catch below, so only this one column is lost.
                    try
                    {
                        //check whether value for column attachment table is not null & not blank
                        if (ColValue != null && ColValue[0] != null)
                        {
                            // Keys are matched exactly and case-sensitively, and columns with no
                            // case here pass through without effect.
                            switch (strKey)
                            {
                                // Only the printed value 5 marks the row as embedded. The check
                                // compares text, so a 5 stored as any integer type matches, and
                                // nothing here sets the flag back to false.
                                case "L3705":
                                    {
                                        if (ColValue[0].ToString() == "5")
                                            m_IsEmbedded = true;
                                        break;
                                    }
                                // A boolean true prints as True, which is what this text
                                // comparison expects; any other value leaves the flag unchanged.
                                case "B7fff":
                                    {
                                        try
                                        {
                                            if (ColValue[0].ToString() == "True")
                                                AttachmentContactPhoto = true;
                                            break;
                                        }
                                        catch (Exception)
                                        {
                                            break;
                                        }
                                    }
                                case "S3707":
                                    {
                                        m_strAttachmentFileName = ColValue[0].ToString();
                                        break;
                                    }
                                // Kept as text rather than parsed, so it can key
                                // m_hshEmbeddedAttachment later without conversion.
                                case "Q3f88":
                                    {
                                        m_strAttachmentId = ColValue[0].ToString();
                                        break;
                                    }
                                case "S3703":
                                    {
                                        m_strExtention = ColValue[0].ToString();
                                        break;
                                    }
                                // Any non-empty content id marks the attachment hidden; an empty
                                // string clears IsHidden again, so the last S3712 value decides.
                                case "S3712":
                                    {
                                        m_strContentId = ColValue[0].ToString();
                                        if (m_strContentId != null && m_strContentId != "")
                                            IsHidden = true;
                                        else
                                            IsHidden = false;
                                        break;
                                    }
                                // Builds the stream descriptor and asks Stm to pull the bytes from
                                // the file at strStmPath. F3701.Init takes text, so a byte array
                                // value is first turned into continuous uppercase hex, for example
                                // bytes 0A and 1B give 0A1B; a value of any other type goes
                                // through ToString unchanged.
                                case "F3701":
                                    {
                                        F3701List = new F3701();
                                        // Partial recovery keeps the empty descriptor and leaves
                                        // m_btAttachmentData untouched, so the N3701 fallback
                                        // after the loop may still fill it.
                                        if (m_IsPartial)
                                            break;
                                        ColValue = p_dictColVal["F3701"];
                                        if (ColValue != null && ColValue[0] != null)
                                        {
                                            string strF3701 = "";
                                            // The upper-cased runtime type name equals
                                            // SYSTEM.BYTE[] exactly when the value is a byte
                                            // array.
                                            if (ColValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                strF3701 = BitConverter.ToString((byte[])ColValue[0]).Replace("-", "");
                                            }
                                            else
                                            {
                                                strF3701 = ColValue[0].ToString();
                                            }

                                            F3701List.Init(strF3701, m_appVariables);

                                            byte[] _attData;
                                            // Stm is used through its type name, so its run state
                                            // is a static member; it is assigned before every
                                            // extraction so the call sees this instance's
                                            // settings.
                                            Stm.m_appVariables = m_appVariables;
                                            Stm.ExtractAttachment(ref F3701List, out _attData, m_appVariables.strStmPath);
                                            // Stm may hand back null, in which case the field
                                            // stays null and, for non-embedded rows, the N3701
                                            // column is tried after the loop.
                                            m_btAttachmentData = _attData;
                                        }
                                        break;
                                    }
                                case "Te06":
                                    {
                                        strSentOn = ColValue[0].ToString();
                                        break;
                                    }
                            }
                        }
                    }
                    catch (Exception p_Excep)
                    {
                        // Column failures are logged only; the loop continues with the next key
                        // and the method can still return true.
                        ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                        ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace.ToString());
                    }
                }

                // Runs after the loop so that L3705, S3707 and Te06 have all been seen, whatever
                // order the dictionary enumerated them in.
                if (this.IsEmbedded)
                {
                    // N67b0 carries the key of the inner message row; without it no message is
                    // looked up and Message stays null.
                    if (p_dictColVal.ContainsKey("N67b0"))
                    {
                        ArrayList ColValue = p_dictColVal["N67b0"];

                        if (ColValue != null && ColValue[0] != null)
                        {
                            string strKey = ColValue[0].ToString();
                            EdbMessage objEdbMessage;
                            // Searches the Msg table for the inner message. The bool result is not
                            // kept; objEdbMessage is null when the lookup took nothing.
                            GetEmbeddedAttachment(strKey, "Msg", out objEdbMessage);
                            // If the lookup took nothing, Message is null and the subject handling
                            // below throws into the outer catch, so this call returns false.
                            Message = objEdbMessage;

                            // When S3707 gave no name, S3704 is used as a second source, read
                            // directly from the dictionary.
                            if (m_strAttachmentFileName == null || m_strAttachmentFileName == "")
                            {
                                if (p_dictColVal.ContainsKey("S3704"))
                                {
                                    ColValue = p_dictColVal["S3704"];

                                    if (ColValue != null && ColValue[0] != null)
                                    {
                                        m_strAttachmentFileName = ColValue[0].ToString();
                                    }
                                }
                            }

                            // Name and subject are made to agree: an empty name takes the message
                            // subject, otherwise the subject is overwritten by the name.
                            if (m_strAttachmentFileName == null || m_strAttachmentFileName == "")
                                m_strAttachmentFileName = Message.strSubject;
                            else
                                Message.strSubject = m_strAttachmentFileName;

                            // Te06 is parsed as a Windows file time, a count of 100-nanosecond
                            // ticks from the file-time epoch converted to local time. A missing,
                            // non-numeric or out-of-range value throws and leaves both times as
                            // the message had them.
                            try
                            {
                                Message.SentOn = DateTime.FromFileTime(long.Parse(strSentOn));
                                Message.ReceivedTime = DateTime.FromFileTime(long.Parse(strSentOn));
                            }
                            catch { }

                            //hashtable to store message by attachmend identifier

                            if (objEdbMessage != null)
                            {
                                // Registers this instance under its id only when a message was
                                // found, so a later lookup by the same attachment id can take it
                                // from the embedded map.
                                m_appVariables.m_hshEmbeddedAttachment[m_strAttachmentId] = this;
                            }
                        }
                    }
                }
                else
                {
                    // Ordinary attachments fall back to the inline N3701 column only when stream
                    // extraction produced nothing, so F3701 data wins when both are present.
                    if (m_btAttachmentData == null)
                    {
                        if (p_dictColVal.ContainsKey("N3701"))
                        {
                            ArrayList ColValue = p_dictColVal["N3701"];
                            if (ColValue != null && ColValue[0] != null)
                            {
                                // Byte arrays are taken as they are; any other value is treated as
                                // hex text and converted by HexStringToByteArray.
                                if (ColValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                {
                                    m_btAttachmentData = (byte[])ColValue[0];
                                }
                                else
                                {
                                    m_btAttachmentData = m_appVariables.m_objHelper.HexStringToByteArray(ColValue[0].ToString());
                                }
                            }
                        }
                    }
                }
                // True means only that the outer block completed; logged column failures do not
                // change it.
                blReturnValue = true;
            }
            catch (Exception p_Excep)
            {
                ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace);
            }
            return blReturnValue;
        }
        #endregion //SetFields Attachment

        #region SetFields Attachment
        /// <summary>
        /// Maps the same row as the first overload, and also fills a new TORTEZA Attachment returned
        /// through p_attachment with size, dates, position, path and MIME encoding. p_attachment is
        /// never null on return, even when false is returned.
        /// </summary>
        internal bool SetFields(ref Dictionary<string, ArrayList> p_dictColVal, out TORTEZA.DalvoNix.Attachment p_attachment)
        {
            //return value of the method
            bool blReturnValue = false;
            // Created only when the F3701 column is seen, as in the first overload.
            F3701 F3701List = null;
            p_attachment = new TORTEZA.DalvoNix.Attachment();

            string strSentOn = "";
            // Creation and modification times stay MinValue unless T67c1 or T67c2 parse; they are
            // copied into the date map only for embedded rows.
            DateTime dtAttachmentCreationDT = DateTime.MinValue;
            DateTime dtAttachmentModificationDT = DateTime.MinValue;

            // Date record that, for embedded rows, is keyed by a fresh GUID and added to
            // m_dictAttachmentIDMap.
            AttachmentDateTimeMap objAttachmentDateTimeMap = new AttachmentDateTimeMap();

            try
            {
                //iterate through each entry in the collection
                foreach (string strKey in p_dictColVal.Keys)
                {
                    // Checked before every column, so a stop request abandons the row at once and
                    // returns false with p_attachment only partly filled.
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    //value for the key = column name
                    ArrayList ColValue = p_dictColVal[strKey];

                    try
                    {
                        //check whether value for column attachment table is not null & not blank
                        if (ColValue != null && ColValue[0] != null)
                        {
                            switch (strKey)
                            {
                                case "L3705":
                                    {
                                        if (ColValue[0].ToString() == "5")
                                        {
                                            // The chained assignment sets the output flag and the
                                            // instance flag in one step, keeping the two in
                                            // agreement.
                                            p_attachment.IsEmbeded = m_IsEmbedded = true;
                                        }
                                        break;
                                    }
                                case "B7fff":
                                    {
                                        try
                                        {
                                            if (ColValue[0].ToString() == "True")
                                            {
                                                p_attachment.AttachmentContactPhoto = AttachmentContactPhoto = true;
                                            }
                                            break;
                                        }
                                        catch (Exception)
                                        {

                                            break;
                                        }
                                    }
                                // Three name columns share one branch, so the one enumerated last
                                // wins; for example S3001 read after S3707 replaces the S3707 name
                                // in both the field and the output.
                                case "S3707":
                                case "S3704":
                                case "S3001":
                                    {
                                        p_attachment.FileName = m_strAttachmentFileName = ColValue[0].ToString();
                                        break;
                                    }
                                case "Q3f88":
                                    {
                                        m_strAttachmentId = ColValue[0].ToString();
                                        try
                                        {
                                            // A non-numeric or out-of-range id leaves
                                            // AttachmentLinkID unchanged, while the text id is
                                            // kept either way.
                                            p_attachment.AttachmentLinkID = int.Parse(m_strAttachmentId);
                                        }
                                        catch
                                        { }
                                        break;
                                    }
                                case "S3703":
                                    {
                                        p_attachment.Extension = m_strExtention = ColValue[0].ToString();
                                        break;
                                    }
                                case "S3712":
                                    {
                                        // Hidden follows the content id here too, and the output
                                        // and instance flags are set together.
                                        p_attachment.ContentID = m_strContentId = ColValue[0].ToString();
                                        if (m_strContentId != null && m_strContentId != "")
                                        {
                                            p_attachment.Hidden = IsHidden = true;
                                        }
                                        else
                                        {
                                            p_attachment.Hidden = IsHidden = false;
                                        }
                                        break;
                                    }
                                // Only an extension is taken from this column. Path.GetExtension
                                // keeps the dot, so report.pdf gives .pdf. If it throws on
                                // characters a path cannot contain, the fallback cuts after the
                                // last dot without the dot, giving pdf, and a name with no dot at
                                // all gives the whole name. S3703 and this column overwrite each
                                // other in enumeration order.
                                case "S10f3":
                                    {
                                        string fileName = ColValue[0].ToString();
                                        if (string.IsNullOrEmpty(fileName))
                                            break;
                                        try
                                        {
                                            p_attachment.Extension = Path.GetExtension(fileName);
                                        }
                                        catch (Exception)
                                        {
                                            p_attachment.Extension = fileName.Substring(fileName.LastIndexOf('.') + 1, fileName.Length - fileName.LastIndexOf('.') - 1);
                                        }
                                        break;
                                    }
                                // Same stream extraction as in the first overload; the bytes go to
                                // both the output AsArray and m_btAttachmentData.
                                case "F3701":
                                    {
                                        F3701List = new F3701();
                                        if (m_IsPartial)
                                            break;
                                        ColValue = p_dictColVal["F3701"];
                                        if (ColValue != null && ColValue[0] != null)
                                        {
                                            string strF3701 = "";
                                            if (ColValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                strF3701 = BitConverter.ToString((byte[])ColValue[0]).Replace("-", "");
                                            }
                                            else
                                            {
                                                strF3701 = ColValue[0].ToString();
                                            }

                                            F3701List.Init(strF3701, m_appVariables);

                                            byte[] _attData;
                                            Stm.m_appVariables = m_appVariables;
                                            Stm.ExtractAttachment(ref F3701List, out _attData, m_appVariables.strStmPath);
                                            p_attachment.AsArray = m_btAttachmentData = _attData;
                                        }
                                        break;
                                    }
                                // Declared size. Non-numeric text makes Convert.ToInt32 throw and
                                // the column is logged and skipped; a size left at zero is
                                // replaced later by the data length for ordinary rows.
                                case "Le08":
                                    {
                                        if (ColValue[0] != null)
                                        {
                                            string strAttachmentSize = ColValue[0].ToString();
                                            p_attachment.FileSize = Convert.ToInt32(strAttachmentSize);
                                        }
                                        break;
                                    }
                                case "Te06":
                                    {
                                        string Type = ColValue[0].ToString();
                                        break;
                                    }
                                // This layout takes the embedded message's sent time from T39,
                                // where the first overload reads Te06.
                                case "T39":
                                    {
                                        strSentOn = ColValue[0].ToString();
                                        break;
                                    }

                                case "T3007":
                                    {
                                        try
                                        {
                                            DateTime.FromFileTime(Convert.ToInt64(ColValue[0].ToString()));
                                            break;
                                        }
                                        catch (Exception)
                                        {

                                            break;
                                        }
                                    }
                                case "T3008":
                                    {
                                        try
                                        {
                                            DateTime.FromFileTime(Convert.ToInt64(ColValue[0].ToString()));
                                            break;
                                        }
                                        catch (Exception)
                                        {

                                            break;
                                        }
                                    }
                                // The file time is parsed once and stored both on the output and
                                // in the local kept for the date map; a bad value leaves both
                                // unchanged.
                                case "T67c2":
                                    {
                                        try
                                        {
                                            long l64Value = Convert.ToInt64(ColValue[0].ToString());
                                            p_attachment.LastModificationTime = DateTime.FromFileTime(l64Value);
                                            dtAttachmentModificationDT = DateTime.FromFileTime(l64Value);
                                            break;
                                        }
                                        catch (Exception)
                                        {
                                            break;

                                        }
                                    }
                                case "T67c1":
                                    {
                                        try
                                        {
                                            long l64Value = Convert.ToInt64(ColValue[0].ToString());
                                            p_attachment.CreationTime = DateTime.FromFileTime(l64Value);
                                            dtAttachmentCreationDT = DateTime.FromFileTime(l64Value);
                                            break;
                                        }
                                        catch (Exception)
                                        {

                                            break;
                                        }
                                    }
                                // Convert.ToInt16 throws outside the range -32768 to 32767, so an
                                // oversized position skips this column for the row.
                                case "Le06":
                                    {
                                        p_attachment.Position = (int)Convert.ToInt16(ColValue[0]);
                                        break;
                                    }
                                // The path and MIME encoding texts are copied without checks.
                                case "S370d":
                                    {
                                        p_attachment.PathName = ColValue[0].ToString();
                                        break;
                                    }
                                case "S370e":
                                    {
                                        p_attachment.MIMEEncoding = ColValue[0].ToString();
                                        break;
                                    }
                            }
                        }
                    }
                    catch (Exception p_Excep)
                    {
                        ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                        ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace.ToString());
                    }
                }

                // Resolved after the loop for the same reason as in the first overload: the name,
                // size and T39 columns may arrive after L3705.
                if (IsEmbedded)
                {
                    if (p_dictColVal.ContainsKey("N67b0"))
                    {
                        ArrayList ColValue = p_dictColVal["N67b0"];

                        if (ColValue != null && ColValue[0] != null)
                        {
                            string strKey = ColValue[0].ToString();
                            EmailItemWorker objEmailItemWorker;
                            // A new GUID links the output attachment to its creation and
                            // modification dates, added to m_dictAttachmentIDMap before the inner
                            // message is fetched, so every embedded row with an N67b0 value adds
                            // one entry.
                            Guid uniqueId = Guid.NewGuid();
                            p_attachment.AttachUniqueID = uniqueId.ToString();
                            objAttachmentDateTimeMap.f_strAttachmentUniqueId = uniqueId.ToString();
                            objAttachmentDateTimeMap.f_dtCreationDateTime = dtAttachmentCreationDT;
                            objAttachmentDateTimeMap.f_dtModificationDateTime = dtAttachmentModificationDT;
                            m_appVariables.m_dictAttachmentIDMap.TryAdd(uniqueId.ToString(), objAttachmentDateTimeMap);
                            // Uses the worker form of GetEmbeddedAttachment against the Msg table;
                            // when nothing is taken, objEmailItemWorker is null.
                            GetEmbeddedAttachment(strKey, "Msg", out objEmailItemWorker);
                            p_attachment.EmbeddedMessage = objEmailItemWorker;

                            // When no name column produced text, S3704 and then S3001 are read
                            // again directly, each only if the name is still empty.
                            if (m_strAttachmentFileName == null || m_strAttachmentFileName == "")
                            {
                                if (p_dictColVal.ContainsKey("S3704"))
                                {
                                    ColValue = p_dictColVal["S3704"];

                                    if (ColValue != null && ColValue[0] != null)
                                    {
                                        p_attachment.FileName = m_strAttachmentFileName = ColValue[0].ToString();
                                    }
                                }

                                if ((String.IsNullOrEmpty(m_strAttachmentFileName) && (p_dictColVal.ContainsKey("S3001"))))
                                {
                                    ColValue = p_dictColVal["S3001"];

                                    if (ColValue != null && ColValue[0] != null)
                                    {
                                        p_attachment.FileName = m_strAttachmentFileName = ColValue[0].ToString();
                                    }
                                }
                            }
                            // Keeps the output name in step with the instance name when the
                            // fallbacks above left the output empty.
                            if (String.IsNullOrEmpty(p_attachment.FileName))
                            {
                                p_attachment.FileName = m_strAttachmentFileName;
                            }

                            // With a null worker the first dereference throws, the empty catch
                            // skips the rest of this block, and the name and extension stay as
                            // they are.
                            try
                            {
                                // An empty name takes the inner subject with NUL characters turned
                                // into spaces, so a subject of Report followed by a NUL becomes
                                // Report and a trailing space.
                                if (string.IsNullOrEmpty(p_attachment.FileName))
                                    p_attachment.FileName = objEmailItemWorker.m_oMail.Subject.Replace('\0', ' ');
                                if (string.IsNullOrEmpty(objEmailItemWorker.m_oMail.Subject))
                                    objEmailItemWorker.m_oMail.Subject = m_strAttachmentFileName;
                                // An embedded message with no extension column gets .eml.
                                if (string.IsNullOrEmpty(p_attachment.Extension))
                                {
                                    p_attachment.Extension = ".eml";
                                }
                                // Sent and received times come from T39 only when the inner
                                // message carries no sent time of its own; otherwise its own time
                                // is kept.
                                if (objEmailItemWorker.m_oMail.SentOn <= DateTime.MinValue)
                                {
                                    objEmailItemWorker.m_oMail.SentOn = DateTime.FromFileTime(long.Parse(strSentOn));
                                    objEmailItemWorker.m_oMail.ReceivedDateTime = DateTime.FromFileTime(long.Parse(strSentOn));
                                }
                            }
                            catch { }
                        }
                    }
                }
                else
                {
                    // Inline data is read only when F3701 extraction left nothing; it goes to the
                    // output only, so m_btAttachmentData stays null on this path.
                    if (m_btAttachmentData == null && p_dictColVal.ContainsKey("N3701"))
                    {
                        ArrayList ColValue = p_dictColVal["N3701"];
                        if (ColValue != null && ColValue[0] != null)
                        {
                            if (ColValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                            {
                                p_attachment.AsArray = (byte[])ColValue[0];
                            }
                            else
                            {
                                p_attachment.AsArray = m_appVariables.m_objHelper.HexStringToByteArray(ColValue[0].ToString());
                            }
                        }
                    }
                    // The file name's extension replaces the stored one when that is empty or
                    // lacks a leading dot: Extension pdf with FileName a.pdf becomes .pdf, while
                    // an existing .pdf is left alone.
                    if (!string.IsNullOrEmpty(p_attachment.FileName) && p_attachment.FileName.LastIndexOf('.') != -1)
                    {
                        if (string.IsNullOrEmpty(p_attachment.Extension) || (!string.IsNullOrEmpty(p_attachment.Extension) && !p_attachment.Extension.StartsWith(".")))
                        {
                            string fileExtension = Path.GetExtension(p_attachment.FileName);
                            if (!string.IsNullOrEmpty(fileExtension))
                                p_attachment.Extension = fileExtension;
                        }
                    }
                    // Without a declared size the byte count stands in, for example 2048 bytes
                    // give FileSize 2048, and a Type still at 0 becomes 1.
                    if (p_attachment.FileSize == 0 && p_attachment.AsArray != null)
                    {
                        p_attachment.FileSize = p_attachment.AsArray.Length;
                        if (p_attachment.Type == 0)
                            p_attachment.Type = 1;
                    }
                }
                // NUL characters at either end are trimmed from the name, for both embedded and
                // ordinary rows.
                if (p_attachment != null && !String.IsNullOrEmpty(p_attachment.FileName))
                {
                    p_attachment.FileName = p_attachment.FileName.Trim('\0');
                }

                // A still empty name is cut from the content id up to its @, so image001.png@part1
                // gives image001.png, and a path under m_strDestFolderPath is built if none is
                // set. A null content id, or one without @, throws into the outer catch and the
                // method returns false.
                if (p_attachment != null && String.IsNullOrEmpty(p_attachment.FileName))
                {
                    p_attachment.FileName = p_attachment.ContentID.Substring(0, p_attachment.ContentID.IndexOf("@"));

                    if (p_attachment.Attachment_Path == null)
                    {
                        p_attachment.Attachment_Path = m_appVariables.m_strDestFolderPath + @"\" + p_attachment.FileName;
                    }
                }

                // Reached only when the outer block ran through; any escape above leaves it false.
                blReturnValue = true;
            }
            catch (Exception p_Excep)
            {
                ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace);
            }
            return blReturnValue;
        }
        #endregion //SetFields Attachment

        #region SetFields Attachment 2013
        /// <summary>
        /// Maps a row of the newer named-column attachment table onto a new output Attachment,
        /// created first so it is set on every path. Content supplies the bytes directly,
        /// PropertyBlob is parsed by SetProperties_2013 for the content id and hidden flag, and
        /// SubobjectsBlob lists embedded items that are fetched from this mailbox's attachment
        /// table. p_strMailboxID picks the mailbox entry, names the table and suffixes the map
        /// keys. Returns false on a stop request, otherwise true unless the outer block throws.
        /// </summary>
        internal bool SetFields_2013(ref Dictionary<string, ArrayList> p_dictColVal, string p_strMailboxID, out TORTEZA.DalvoNix.Attachment p_attachment)
        {
            //return value of the method
            bool blReturnValue = false;

            p_attachment = new TORTEZA.DalvoNix.Attachment();

            try
            {
                //iterat through each entry in the collection
                foreach (string strKey in p_dictColVal.Keys)
                {
                    //returning if stop event raised.
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    //value for the key = column name
                    ArrayList ColValue = p_dictColVal[strKey];

                    try
                    {
                        //check whether value for column attachment table is not null & not blank
                        if (ColValue != null && ColValue[0] != null)
                        {
                            switch (strKey)
                            {
                                // The bytes come straight from this column, as a byte array or
                                // converted from hex text, with no stream extraction step.
                                case "Content":
                                    if (ColValue[0] != null)
                                    {
                                        if (ColValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                        {
                                            p_attachment.AsArray = (byte[])ColValue[0];
                                        }
                                        else
                                        {
                                            p_attachment.AsArray = m_appVariables.m_objHelper.HexStringToByteArray(ColValue[0].ToString());
                                        }
                                    }
                                    break;
                                // 5 marks an embedded item and 6 an OLE object; the same number is
                                // also stored as Type, so 1 gives Type 1. A non-numeric value
                                // breaks out before Type is set.
                                case "AttachmentMethod":
                                    {
                                        if (ColValue[0] != null)
                                        {
                                            if (ColValue[0].ToString() == "5")
                                            {
                                                IsEmbedded = true;
                                                p_attachment.IsEmbeded = true;
                                            }
                                            if(ColValue[0].ToString() == "6")
                                            {
                                                p_attachment.IsOLEObject = true;
                                            }
                                        }
                                        if (ColValue[0] != null && !string.IsNullOrEmpty(ColValue[0].ToString()))
                                        {
                                            try
                                            {
                                                p_attachment.Type = Convert.ToInt32(ColValue[0].ToString());
                                            }
                                            catch (Exception)
                                            {

                                                break;
                                            }
                                        }
                                            break;
                                    }
                                case "Size":
                                    {
                                        // Non-numeric text throws, and the column is logged and
                                        // skipped.
                                        p_attachment.FileSize = Convert.ToInt32(ColValue[0].ToString());
                                        break;
                                    }
                                case "RenderingPosition":
                                    {
                                        p_attachment.Position = Convert.ToInt32(ColValue[0].ToString());
                                        break;
                                    }
                                case "Name":
                                    {
                                        // NUL characters at either end are trimmed on the output
                                        // only; the instance field keeps the raw text, which the
                                        // SubobjectsBlob branch may copy back before the final
                                        // trim after the loop.
                                        p_attachment.FileName = m_strAttachmentFileName = ColValue[0].ToString();
                                        if (string.IsNullOrEmpty(p_attachment.FileName))
                                            break;
                                        p_attachment.FileName = p_attachment.FileName.Trim('\0');
                                        break;
                                    }
                                case "ContentId":
                                    {
                                        // Unlike the older layouts, no hidden flag is set here;
                                        // SetProperties_2013 sets Hidden when the property blob
                                        // itself carries a content id.
                                        p_attachment.ContentID = m_strContentId = ColValue[0].ToString();
                                        break;
                                    }
                                case "PropertyBlob":
                                    {
                                        byte[] btPropertyBlob = null;
                                        if (ColValue[0] != null)
                                        {
                                            // A byte array prints as System.Byte[], so this text
                                            // test recognises byte array values; anything else is
                                            // treated as hex text.
                                            if (ColValue[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                            {
                                                btPropertyBlob = (byte[])ColValue[0];
                                            }
                                            else
                                                btPropertyBlob = m_appVariables.m_objHelper.HexStringToByteArray(ColValue[0].ToString());
                                            
                                        }
                                        // The blob is parsed straight into p_attachment; the
                                        // return value is not used here.
                                        if(btPropertyBlob != null)
                                            SetProperties_2013(btPropertyBlob, p_strMailboxID, p_attachment);
                                        break;
                                    }

                                // Byte arrays become continuous hex, GetAttachmentIds_2013 turns
                                // the hex into record indexes, and each index is looked up in the
                                // Attachment_ table of this mailbox. Each pass overwrites
                                // EmbeddedMessage and FileName, so with several sub-objects the
                                // output holds the last one.
                                case "SubobjectsBlob":
                                    {
                                        ArrayList alAttachIDS = null;
                                        string [] strAttachIdArray = null;
                                        try
                                        {
                                            alAttachIDS = p_dictColVal["SubobjectsBlob"];
                                            if (alAttachIDS[0] != null)
                                            {
                                                string strSubObjectsData = string.Empty;

                                                if(alAttachIDS[0].ToString().ToUpper() == "SYSTEM.BYTE[]")
                                                    strSubObjectsData = BitConverter.ToString((byte[])alAttachIDS[0]).Replace("-", "");
                                                else
                                                    strSubObjectsData = alAttachIDS[0].ToString();
                                                strAttachIdArray = null;
                                                if (!String.IsNullOrEmpty(strSubObjectsData))
                                                {
                                                // Called only for non-empty text; a failed parse
                                                // leaves strAttachIdArray null and the loop below is
                                                // skipped.
                                                GetAttachmentIds_2013(strSubObjectsData, out strAttachIdArray, this.m_appVariables);
                                                }

                                                if (strAttachIdArray != null)
                                                {
                                                    for (int i = 0; i < strAttachIdArray.Length; i++)
                                                    {
                                                        EmailItemWorker objEmailItemWorker;
                                                        GetEmbeddedAttachment_2013(strAttachIdArray[i], p_strMailboxID, "Attachment_" + p_strMailboxID, out objEmailItemWorker);
                                                            // IsEmbeded is set even when the lookup returned no
                                                            // worker.
                                                            p_attachment.IsEmbeded = true;
                                                            p_attachment.EmbeddedMessage = objEmailItemWorker;
                                                            // An inner message with no size takes the
                                                            // attachment's declared size, which only carries a
                                                            // value if the Size column was read before this one.
                                                            if (objEmailItemWorker != null && objEmailItemWorker.m_oMail != null && objEmailItemWorker.m_oMail.Size == 0)
                                                                objEmailItemWorker.m_oMail.Size = p_attachment.FileSize;
                                                        // Resets the output name to the instance name,
                                                        // undoing any trim from the Name branch until the
                                                        // final trim below.
                                                        p_attachment.FileName = m_strAttachmentFileName;
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception exc)
                                        {
                                            ObjectHolder.m_objLogFile.Error(exc.Message);
                                            ObjectHolder.m_objLogFile.Error(exc.StackTrace);
                                        }
                                        break;
                                    }

                            }
                        }
                    }
                    catch (Exception p_Excep)
                    {
                        ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                        ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace.ToString());
                    }
                }
                // Final NUL trim, covering names copied back in the SubobjectsBlob branch.
                if (p_attachment != null && !String.IsNullOrEmpty(p_attachment.FileName))
                {
                    p_attachment.FileName = p_attachment.FileName.Trim('\0');
                }
                blReturnValue = true;
            }
            catch (Exception p_Excep)
            {
                ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace);
            }
            return blReturnValue;
        }
        #endregion //SetFields Attachment 2013

            #region Attachment properties 
            /// <summary>
            /// Walks a property blob of the 2013 layout and copies the content id and hidden flag
            /// it finds onto p_attachment. After a 6-byte header comes a UInt16 entry count, then
            /// 8-byte entries of type, id and a 32-bit data field that is either a value or an
            /// offset into the blob. Ids are first remapped through the mailbox's
            /// m_extendedPropertyNameMapping, and nothing is parsed when p_strMailboxId has no
            /// mailbox entry.
            /// </summary>
            internal  bool SetProperties_2013(byte[] p_btData, string p_strMailboxId, TORTEZA.DalvoNix.Attachment p_attachment)
            {
            bool blReturnValue = false;
            MemoryStream msAttachPropertyData = new MemoryStream(p_btData);
            BinaryReader reader = new BinaryReader(msAttachPropertyData);
            UInt16 value_count = 0;
            UInt32 tag_data = 0;
            UInt16 tag_type = 0;
            UInt16 tag_id = 0;
            UInt64 tag_data_longlong = 0;
            UInt32 isNamedProp =0;
            string strTagValue = "";
            UInt16 _startposition = 0;
            try
            {
                // The mailbox entry supplies the id mapping; an unknown mailbox id leaves
                // p_attachment unchanged.
                EdbMailbox objMailboxTable = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (objMailboxTable != null)
                {
                    // The count is read little-endian from offsets 6 and 7, so bytes 02 00 there
                    // give two entries.
                    msAttachPropertyData.Position = 6;
                    value_count = reader.ReadUInt16();
                    // Stops when the count reaches zero or fewer than 8 bytes remain, so a
                    // truncated blob ends the loop instead of reading past its end.
                    while (value_count > 0)
                    {
                        if (reader.BaseStream.Length - reader.BaseStream.Position < 8)
                            break;
                        try
                        {
                            tag_type = reader.ReadUInt16();
                            tag_id = reader.ReadUInt16();
                            tag_data = reader.ReadUInt32();
                            // For these two types the data field is the value itself, kept as a
                            // flag for the 0x7FFE case; it keeps its value across later entries
                            // until a 0x3030 entry clears it.
                            if (tag_type == 0x1818 || tag_type == 0x808)
                            {
                                isNamedProp = tag_data;
                            }
                            else if (tag_type == 0x3838)
                            {
                                // The data field is an offset here: the reader jumps to tag_data +
                                // 1 for a 64-bit value, then returns to the saved position so the
                                // next entry header is read in sequence.
                                _startposition = (UInt16)reader.BaseStream.Position;
                                DateTime creationDate = DateTime.Now;
                                reader.BaseStream.Position = tag_data + 1;
                                tag_data_longlong = reader.ReadUInt64();

                                try
                                {
                                    if (reader.BaseStream.Length - reader.BaseStream.Position >= 8)
                                    {
                                        creationDate = System.DateTime.FromFileTime((Int64)tag_data_longlong).ToUniversalTime();
                                    }
                                }
                                catch (Exception)
                                {

                                }
                                reader.BaseStream.Position = _startposition;
                            }
                            else if (tag_type == 0xC8C8)
                            {
                                // Multi-valued data is decoded by the helper, which receives
                                // tag_data by reference; the text lands in strTagValue.
                                m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref tag_data, out strTagValue);
                            }
                            else if (tag_type == 0x4848)
                            {
                                // Both string types are decoded as UTF-8 records starting at the
                                // offset in tag_data.
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref tag_data, System.Text.Encoding.UTF8.CodePage, out strTagValue);
                            }
                            else if (tag_type == 0x5050)
                            {
                                m_appVariables.m_objHelper.ReadRecord(p_btData, ref tag_data, System.Text.Encoding.UTF8.CodePage, out strTagValue);
                            }
                            else if (tag_type == 0x3030)
                            {
                                // Reads a double at the offset, restores the position for the next
                                // header, and clears the named flag.
                                _startposition = (UInt16)reader.BaseStream.Position;
                                isNamedProp = 0;
                                reader.BaseStream.Position = tag_data + 1;
                                reader.ReadDouble();
                                reader.BaseStream.Position = _startposition;
                            }

                            // A mapped id replaces the raw one, so a mailbox-specific id can reach
                            // the fixed cases below. The mapping is parsed as decimal text, so a
                            // mapped value of 14098 becomes 0x3712; text that does not parse is
                            // ignored and the raw id stays.
                            if (objMailboxTable.m_extendedPropertyNameMapping != null && objMailboxTable.m_extendedPropertyNameMapping.ContainsKey(tag_id.ToString()))
                            {
                                try
                                {
                                    string strMapppedValue = (string)objMailboxTable.m_extendedPropertyNameMapping[tag_id.ToString()];
                                    if (!string.IsNullOrEmpty(strMapppedValue))
                                    {
                                        tag_id = Convert.ToUInt16(strMapppedValue);
                                    }
                                }
                                catch (Exception)
                                {

                                }
                            }
                            switch (tag_id)
                            {
                                // A non-empty content id is stored and also marks the attachment
                                // hidden.
                                case 0x3712:
                                    {
                                        if (!string.IsNullOrEmpty(strTagValue))
                                        {
                                            p_attachment.ContentID = strTagValue;
                                            p_attachment.Hidden = true;
                                        }
                                        break;
                                    }
                                // Hidden when the flag kept from the last 0x1818 or 0x808 entry
                                // equals 1.
                                case 0x7FFE:
                                    {
                                        if (isNamedProp == 1)
                                        {
                                            p_attachment.Hidden = true;
                                        }
                                        break;
                                    }
                            }
                            // Decremented only after the entry is handled; when an entry throws,
                            // the loop still advances because its 8 header bytes were already
                            // read.
                            value_count--;
                        }
                        catch (Exception p_exc)
                        {
                            // Entry failures are logged with a fixed marker text and the loop
                            // carries on with the next entry.
                            ObjectHolder.m_objLogFile.Error("in loop");
                            ObjectHolder.m_objLogFile.Error(p_exc.Message);
                            ObjectHolder.m_objLogFile.Error(p_exc.StackTrace);
                        }
                    }
                }
            }
            catch (Exception p_Excep)
            {
                ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace);
            }
            return blReturnValue;
        }
        #endregion
            #region GetEmbeddedAttachment

            /// <summary>
            /// Fetches the inner message of an embedded attachment by handoff through
            /// m_hshMessageMap: a marker enum value is added under p_strId, EdbTable.FindRecord
            /// searches p_strAttachmentTable, and the object then under that id is taken out. An id
            /// already in the map is taken at once without a search. Returns true when something
            /// was taken or the search succeeded; on a stop request it returns false with p_objMsg
            /// null.
            /// </summary>
            bool GetEmbeddedAttachment(string p_strId, string p_strAttachmentTable, out EdbMessage p_objMsg)
        {
            //return value
            bool blReturnValue = false;
            p_objMsg = null;
            try
            {
                //hashtable to store embedded attachment on the basis on id -> falsely created objects will be removed after every row is got
                if (m_appVariables.isStopEventRaised)
                    return false;
                // A new id goes through the search; an id already present is taken from the map in
                // the else branch.
                if (!m_appVariables.m_hshMessageMap.Contains(p_strId))
                {
                    MsgParam Param = new MsgParam();
                    // Embedded lookups always request a full, not partial, record.
                    Param.boolIsPartial = false;

                    try
                    {
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            // Add is used here, so the id is in the map while FindRecord runs; the
                            // take below expects the marker replaced by a message object.
                            m_appVariables.m_hshMessageMap.Add(p_strId, enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ);
                        }
                        ObjectHolder.m_objLogFile.Info("Find Record for Embedded Attachments");
                        // An empty type becomes IPM.Note before the search, and FindRecord may
                        // write a new value back into strType.
                        if (strType == null || strType == "")
                        {
                            strType = "IPM.Note";
                        }
                        // The search's own result decides the return value, which the take below
                        // only confirms.
                        blReturnValue = EdbTable.FindRecord(p_strAttachmentTable, p_strId, ref Param, ref this.strType, m_appVariables);
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            // Taking the message also removes the key, so a later lookup of the
                            // same id starts a fresh search.
                            if (blReturnValue && m_appVariables.m_hshMessageMap.Contains(p_strId))
                            {
                                p_objMsg = (EdbMessage)m_appVariables.m_hshMessageMap[p_strId];
                                m_appVariables.m_hshMessageMap.Remove(p_strId);
                                blReturnValue = true;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    lock (m_appVariables.lock_hshMessageMap)
                    {
                        // The stored object is taken and removed in one locked step, so two
                        // callers cannot both take it.
                        p_objMsg = (EdbMessage)m_appVariables.m_hshMessageMap[p_strId];
                        m_appVariables.m_hshMessageMap.Remove(p_strId);
                    }
                    blReturnValue = true;
                }
            }
            catch (Exception p_Excep)
            {
                ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace);
            }
            return blReturnValue;
        }


        /// <summary>
        /// Same handoff as the other embedded lookups, but the map key is the record id followed by
        /// the mailbox id, so one record index in two mailboxes does not clash: id 1A in mailbox 7
        /// uses key 1A7. FindRecord still searches by the bare id. An existing entry is used only
        /// when it is not the marker enum, checked by comparing runtime type names, and this form
        /// does not test the stop flag.
        /// </summary>
        internal bool GetEmbeddedAttachment_2013(string p_strId, string p_mailBoxId, string p_strAttachmentTable, out EmailItemWorker p_emailItemWorker)
        {
            //return value
            bool blReturnValue = false;
            p_emailItemWorker = null;
            try
            {
                //hashtable to store embedded attachment on the basis on id -> falsely created objects will be removed after every row is got

                if (m_appVariables.m_hshMessageMap.Contains(p_strId + p_mailBoxId) && m_appVariables.m_hshMessageMap[p_strId + p_mailBoxId].GetType().ToString() != (enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ).GetType().ToString())
                {
                    // Reached only when the stored value is not the marker. A value that is not an
                    // EmailItemWorker stays in m_hshMessageMap and is converted through
                    // GetEmailItemWorker, which reads m_hshAlternateMap under the same key
                    // instead.
                    lock (m_appVariables.lock_hshMessageMap)
                    {
                        p_emailItemWorker = m_appVariables.m_hshMessageMap[p_strId + p_mailBoxId] as EmailItemWorker;
                        if (p_emailItemWorker != null)
                        {
                            m_appVariables.m_hshMessageMap.Remove(p_strId + p_mailBoxId);
                        }
                        else
                        {
                            // The combined id and mailbox key is passed on, so m_hshAlternateMap
                            // must use the same suffixed key for the item to be found.
                            p_emailItemWorker = GetEmailItemWorker(p_strId + p_mailBoxId);
                        }
                    }
                    blReturnValue = true;
                }
                else
                {
                    MsgParam Param = new MsgParam();
                    Param.boolIsPartial = false;

                    try
                    {
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            // The indexer replaces any earlier value rather than adding, so a
                            // repeated key does not throw here.
                            m_appVariables.m_hshMessageMap[p_strId + p_mailBoxId] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }
                        if (strType == null || strType == "")
                        {
                            strType = "IPM.Note";
                        }
                        // Only the map key carries the mailbox suffix; the table search uses the
                        // bare record id.
                        blReturnValue = EdbTable.FindRecord(p_strAttachmentTable, p_strId, ref Param, ref this.strType, m_appVariables);
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            // A successful search whose result did not land under the suffixed key
                            // returns true with a null worker.
                            if (blReturnValue && m_appVariables.m_hshMessageMap.Contains(p_strId + p_mailBoxId))
                            {
                                p_emailItemWorker = m_appVariables.m_hshMessageMap[p_strId + p_mailBoxId] as EmailItemWorker;
                                if (p_emailItemWorker != null)
                                {
                                    m_appVariables.m_hshMessageMap.Remove(p_strId + p_mailBoxId);
                                }
                                else
                                {
                                    p_emailItemWorker = GetEmailItemWorker(p_strId + p_mailBoxId);
                                }
                                blReturnValue = true;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            catch (Exception p_Excep)
            {
                ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace);
            }
            return blReturnValue;
        }

        /// <summary>
        /// Builds an EmailItemWorker for the item stored in m_hshAlternateMap under
        /// p_strMessageIndex. A stored worker is returned as it is; for a calendar, journal, task,
        /// contact or note, a new worker gets the inner item in m_embededMsgOtherThanMail plus the
        /// item's message offset and attachment offset list. With no entry at all, an empty new
        /// worker is returned, so the result is never null. The key is then removed so the item is
        /// used once.
        /// </summary>
        internal EmailItemWorker GetEmailItemWorker(string p_strMessageIndex)
        {
            EmailItemWorker embMessage = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EmailItemWorker;
            EdbCalendar obEdbCalendar = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbCalendar;
            EdbJounal obEdbJounal = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbJounal;
            EdbTask obEdbTask = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbTask;
            EdbContact obEdbContact = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbContact;
            EdbNote obEdbnote = m_appVariables.m_hshAlternateMap[p_strMessageIndex] as EdbNote;

            // A new worker is created whenever the entry is not already a worker, including when
            // the key is missing.
            if (embMessage == null)
            {
                embMessage = new EmailItemWorker(m_appVariables);
            }
            // The checks run in a fixed order, and the first non-null cast supplies the inner item
            // and its offsets.
            if (obEdbCalendar != null)
            {
                embMessage.m_embededMsgOtherThanMail = obEdbCalendar.m_oCalendar;
                embMessage.m_edbMessageOffset = obEdbCalendar.m_edbMessageOffset;
                embMessage.m_attachOffsetList = obEdbCalendar.m_attachOffsetList;
            }
            else if (obEdbJounal != null)
            {
                embMessage.m_embededMsgOtherThanMail = obEdbJounal.m_oJournal;
                embMessage.m_edbMessageOffset = obEdbJounal.m_edbMessageOffset;
                embMessage.m_attachOffsetList = obEdbJounal.m_attachOffsetList;
            }
            else if (obEdbTask != null)
            {
                embMessage.m_embededMsgOtherThanMail = obEdbTask.m_oTaskItem;
                embMessage.m_edbMessageOffset = obEdbTask.m_edbMessageOffset;
                embMessage.m_attachOffsetList = obEdbTask.m_attachOffsetList;
            }
            else if (obEdbContact != null)
            {
                // A contact entry carries either a contact or a distribution list, and the contact
                // wins when both are set.
                if (obEdbContact.m_oContact != null)
                    embMessage.m_embededMsgOtherThanMail = obEdbContact.m_oContact;
                else
                    embMessage.m_embededMsgOtherThanMail = obEdbContact.m_oDistList;
                embMessage.m_edbMessageOffset = obEdbContact.m_edbMessageOffset;
                embMessage.m_attachOffsetList = obEdbContact.m_attachOffsetList;
            }
            else if (obEdbnote != null)
            {
                embMessage.m_embededMsgOtherThanMail = obEdbnote.m_oNoteItem;
                embMessage.m_edbMessageOffset = obEdbnote.m_edbMessageOffset;
                embMessage.m_attachOffsetList = obEdbnote.m_attachOffsetList;
            }
            // Removal happens whether or not the entry was recognised, so an unrecognised item is
            // dropped from the map as well.
            if(m_appVariables.m_hshAlternateMap.ContainsKey(p_strMessageIndex))
                m_appVariables.m_hshAlternateMap.Remove(p_strMessageIndex);
            return embMessage;
        }

        /// <summary>
        /// Worker form of the embedded lookup, keyed by the bare id. It follows
        /// GetEmbeddedAttachment_2013 without the mailbox suffix; unlike the EdbMessage form it
        /// neither tests the stop flag nor uses Add, and it converts non-worker entries through
        /// GetEmailItemWorker.
        /// </summary>
        internal bool GetEmbeddedAttachment(string p_strId, string p_strAttachmentTable, out EmailItemWorker p_emailItemWorker)
        {
            //return value
            bool blReturnValue = false;
            p_emailItemWorker = null;
            try
            {
                //hashtable to store embedded attachment on the basis on id -> falsely created objects will be removed after every row is got

                if (m_appVariables.m_hshMessageMap.Contains(p_strId) && m_appVariables.m_hshMessageMap[p_strId].GetType().ToString() != (enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ).GetType().ToString())
                {
                    // The stored object is a finished result rather than the marker, so it is
                    // taken without a search; a non-worker value stays in the map and is converted
                    // from m_hshAlternateMap.
                    lock (m_appVariables.lock_hshMessageMap)
                    {
                        p_emailItemWorker = m_appVariables.m_hshMessageMap[p_strId] as EmailItemWorker;
                        if (p_emailItemWorker != null)
                        {
                            m_appVariables.m_hshMessageMap.Remove(p_strId);
                        }
                        else
                        {
                            p_emailItemWorker = GetEmailItemWorker(p_strId);
                        }
                    }
                    blReturnValue = true;
                }
                else
                {

                    MsgParam Param = new MsgParam();
                    Param.boolIsPartial = false;

                    try
                    {
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            // The indexer overwrites any marker left by an earlier search of the
                            // same id, so a repeated lookup does not throw.
                            m_appVariables.m_hshMessageMap[p_strId] = enmMessageRecoveryAs.RECOVER_AS_EDB_MESSAGE_OBJ;
                        }
                        ObjectHolder.m_objLogFile.Info("Find Record for Embedded Attachments");
                        if (strType == null || strType == "")
                        {
                            strType = "IPM.Note";
                        }
                        // strType was set to IPM.Note if empty and is passed by reference, so
                        // FindRecord can update it for this instance.
                        blReturnValue = EdbTable.FindRecord(p_strAttachmentTable, p_strId, ref Param, ref this.strType,m_appVariables);
                        lock (m_appVariables.lock_hshMessageMap)
                        {
                            if (blReturnValue && m_appVariables.m_hshMessageMap.Contains(p_strId))
                            {
                                p_emailItemWorker = m_appVariables.m_hshMessageMap[p_strId] as EmailItemWorker;
                                if (p_emailItemWorker != null)
                                {
                                    m_appVariables.m_hshMessageMap.Remove(p_strId);
                                }
                                else
                                {
                                    p_emailItemWorker = GetEmailItemWorker(p_strId);
                                }
                                blReturnValue = true;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            catch (Exception p_Excep)
            {
                ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace);
            }
            return blReturnValue;
        }
        #endregion //GetEmbeddedAttachment

        #region SetFields Attachment 2010
        /// <summary>
        /// Maps a row of the 2010 layout onto the instance fields: the name comes from S3001, the
        /// id from Q674a, the message class from S1a and the sent time from T39. No column here
        /// sets IsEmbedded, so the embedded branch runs only if the flag was set before the call,
        /// and with no F3701 case the bytes come only from N3701 unless already present. Embedded
        /// lookups search p_objTable's own table rather than a fixed Msg table.
        /// </summary>
        internal bool SetFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, EdbTable p_objTable)
        {
            //return value of the method
            bool blReturnValue = false;
            ObjectHolder.m_objLogFile.Info("In Set attachment fields");

            string strSentOn = "";
            try
            {
                //iterat through each entry in the collection
                foreach (string strKey in p_dictColVal.Keys)
                {
                    //value for the key = column name
                    ArrayList ColValue = p_dictColVal[strKey];

                    try
                    {
                        //check whether value for column attachment table is not null & not blank
                        if (ColValue != null && ColValue[0] != null)
                        {
                            // Every non-null column is logged by key and printed value, so large
                            // binary values also appear in the log as their type name.
                            ObjectHolder.m_objLogFile.Info("Attachment Key " + strKey);
                            ObjectHolder.m_objLogFile.Info("Attachment Value " + ColValue[0].ToString());
                            switch (strKey)
                            {
                                case "B7fff":
                                    {
                                        try
                                        {
                                            if (ColValue[0].ToString() == "True")
                                                AttachmentContactPhoto = true;
                                            break;
                                        }
                                        catch (Exception)
                                        {
                                            break;
                                        }
                                    }
                                // This layout takes the name from S3001 only; S3707 and S3704 are
                                // not read here.
                                case "S3001":
                                    {
                                        m_strAttachmentFileName = ColValue[0].ToString();
                                        break;
                                    }
                                // The id comes from Q674a in this layout instead of Q3f88.
                                case "Q674a":
                                    {
                                        m_strAttachmentId = ColValue[0].ToString();
                                        break;
                                    }
                                case "S3703":
                                    {
                                        m_strExtention = ColValue[0].ToString();
                                        break;
                                    }
                                case "S3712":
                                    {
                                        m_strContentId = ColValue[0].ToString();
                                        if (m_strContentId != null && m_strContentId != "")
                                            IsHidden = true;
                                        else
                                            IsHidden = false;
                                        break;
                                    }
                                // The message class read here is what the embedded lookup later
                                // passes to FindRecord, and it replaces the IPM.Note default.
                                case "S1a":
                                    strType = ColValue[0].ToString();
                                    break;
                                case "T39":
                                    {
                                        strSentOn = ColValue[0].ToString();
                                        break;
                                    }
                            }
                        }
                    }
                    catch (Exception p_Excep)
                    {
                        ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                        ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace.ToString());
                    }
                }

                // The flag is never set by this method's loop; it reflects only what was set on
                // the instance beforehand.
                if (this.IsEmbedded)
                {
                    if (p_dictColVal.ContainsKey("N67b0"))
                    {
                        ArrayList ColValue = p_dictColVal["N67b0"];
                        if (ColValue != null && ColValue[0] != null)
                        {
                            string strKey = ColValue[0].ToString();
                            EdbMessage objEdbMessage;
                            // Searches the same table the row came from, named by
                            // p_objTable.m_strTableName.
                            GetEmbeddedAttachment(strKey, p_objTable.m_strTableName, out objEdbMessage);
                            Message = objEdbMessage;

                            // The subject is overwritten with the name, even an empty one; a null
                            // Message throws into the outer catch and the method returns false.
                            Message.strSubject = m_strAttachmentFileName;
                            try
                            {
                                Message.SentOn = DateTime.FromFileTime(long.Parse(strSentOn));
                                Message.ReceivedTime = DateTime.FromFileTime(long.Parse(strSentOn));
                            }
                            catch { }

                            //hashtable to store message by attachmend identifier

                            if (objEdbMessage != null)
                            {
                                // Registered only when a message was found, as in the first
                                // overload.
                                m_appVariables.m_hshEmbeddedAttachment[m_strAttachmentId] = this;
                            }
                        }
                    }
                }
                else
                {
                    // Inline N3701 data fills the field only if nothing set it earlier.
                    if (m_btAttachmentData == null)
                    {
                        if (p_dictColVal.ContainsKey("N3701"))
                        {
                            ArrayList ColValue = p_dictColVal["N3701"];
                            if (ColValue != null && ColValue[0] != null)
                            {
                                if (ColValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                                {
                                    m_btAttachmentData = (byte[])ColValue[0];
                                }
                                else
                                {
                                    m_btAttachmentData = m_appVariables.m_objHelper.HexStringToByteArray(ColValue[0].ToString());
                                }
                            }
                        }
                    }
                }
                blReturnValue = true;
            }
            catch (Exception p_Excep)
            {
                ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace);
            }
            // The name is logged after both success and failure, so an empty value here marks a
            // row that gave no name.
            ObjectHolder.m_objLogFile.Info("Attachment name " + m_strAttachmentFileName);
            return blReturnValue;
        }
        #endregion //SetFields Attachment 2010

        #region SetFields Attachment 2010
        /// <summary>
        /// 2010-layout variant that also fills a new output Attachment. S3001 gives FileName, S3707
        /// gives FileNameLong, and T7ffb and T7ffc give exception start and end times. Embedded
        /// items are fetched from p_objTable's table and the output is stored in m_hshAttachmentMap
        /// under the attachment id; ordinary items take inline bytes from N3701 or, when that value
        /// is empty, from O3701. A stop request returns false.
        /// </summary>
        internal bool SetFields_2010(ref Dictionary<string, ArrayList> p_dictColVal, EdbTable p_objTable, out TORTEZA.DalvoNix.Attachment p_attachment)
        {
            //return value of the method
            bool blReturnValue = false;
            p_attachment = new TORTEZA.DalvoNix.Attachment();

            string strSentOn = "";
            DateTime dtAttachmentCreationDT = DateTime.MinValue;
            DateTime dtAttachmentModificationDT = DateTime.MinValue;
            AttachmentDateTimeMap objAttachmentDateTimeMap = new AttachmentDateTimeMap();

            ObjectHolder.m_objLogFile.Info("In Set attachment fields");
            try
            {
                //iterat through each entry in the collection
                foreach (string strKey in p_dictColVal.Keys)
                {
                    //returning if stop event raised
                    if (m_appVariables.isStopEventRaised)
                        return false;
                    //value for the key = column name
                    ArrayList ColValue = p_dictColVal[strKey];

                    try
                    {
                        //check whether value for column attachment table is not null & not blank
                        if (ColValue != null && ColValue[0] != null)
                        {
                            // Each non-null column is logged as key, printed value and the value's
                            // UTF-16 bytes in hex; for example the value AB logs 41004200.
                            ObjectHolder.m_objLogFile.Debug("Key....." + strKey);
                            string strValue = Convert.ToString(ColValue[0]);
                            ObjectHolder.m_objLogFile.Debug("Value....." + strValue);
                            string strDataCategory = BitConverter.ToString(System.Text.Encoding.Unicode.GetBytes(ColValue[0].ToString())).Replace("-", "");
                            ObjectHolder.m_objLogFile.Debug("DataCat....." + strDataCategory);
                            switch (strKey)
                            {
                                // The parsed time goes both to the output and to the local kept
                                // for the date map; a bad value leaves both unchanged and the
                                // break below ends the case.
                                case "T67c2":
                                    {
                                        try
                                        {
                                            long l64Value = Convert.ToInt64(ColValue[0].ToString());
                                            p_attachment.LastModificationTime = DateTime.FromFileTime(l64Value);
                                            dtAttachmentModificationDT = DateTime.FromFileTime(l64Value);

                                            break;
                                        }
                                        catch (Exception)
                                        {

                                        }
                                        break;
                                    }

                                case "T67c1":
                                    {
                                        try
                                        {
                                            long l64Value = Convert.ToInt64(ColValue[0].ToString());
                                            p_attachment.CreationTime = DateTime.FromFileTime(l64Value);
                                            dtAttachmentCreationDT = DateTime.FromFileTime(l64Value);
                                            break;
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;
                                    }
                                case "T3008":
                                    {
                                        try
                                        {
                                            DateTime.FromFileTime(Convert.ToInt64(ColValue[0].ToString()));
                                            break;
                                        }
                                        catch (Exception)
                                        {

                                        }
                                        break;
                                    }
                                case "T3007":
                                    {
                                        try
                                        {
                                            DateTime.FromFileTime(Convert.ToInt64(ColValue[0].ToString()));
                                            break;
                                        }
                                        catch (Exception)
                                        {

                                        }
                                        break;
                                    }
                                // The exception start time is taken only when the text parses as a
                                // file time; otherwise ExceptionStartTime stays unchanged.
                                case "T7ffb":
                                    {
                                        try
                                        {
                                            p_attachment.ExceptionStartTime = DateTime.FromFileTime(Convert.ToInt64(ColValue[0].ToString()));
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;
                                    }
                                case "T7ffc":
                                    {
                                        try
                                        {
                                            p_attachment.ExceptionEndTime = DateTime.FromFileTime(Convert.ToInt64(ColValue[0].ToString()));
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        break;
                                    }
                                case "S370d":
                                    {
                                        p_attachment.PathName = ColValue[0].ToString();
                                        break;
                                    }
                                case "S370e":
                                    {
                                        p_attachment.MIMEEncoding = ColValue[0].ToString();
                                        break;
                                    }
                                // The long name is kept apart from FileName, which comes only from
                                // S3001 in this layout.
                                case "S3707":
                                    {
                                        p_attachment.FileNameLong = ColValue[0].ToString();
                                        break;
                                    }
                                case "B7fff":
                                    {
                                        try
                                        {
                                            if (ColValue[0].ToString() == "True")
                                            {
                                                p_attachment.AttachmentContactPhoto = AttachmentContactPhoto=true;
                                            }
                                            break;
                                        }
                                        catch (Exception)
                                        {

                                            break;
                                        }
                                    }
                                // The name is written to both the output and the instance field,
                                // which the embedded branch copies back later.
                                case "S3001":
                                    {
                                        p_attachment.FileName = m_strAttachmentFileName = ColValue[0].ToString();
                                        break;
                                    }
                                // As in the older overload, a non-numeric id leaves
                                // AttachmentLinkID unchanged while the text id is kept.
                                case "Q674a":
                                    {
                                        m_strAttachmentId = ColValue[0].ToString();
                                        try
                                        {
                                            p_attachment.AttachmentLinkID = int.Parse(m_strAttachmentId);
                                        }
                                        catch
                                        { }
                                        break;
                                    }
                                case "S3703":
                                    {
                                        p_attachment.Extension = m_strExtention = ColValue[0].ToString();
                                        break;
                                    }
                                case "S3712":
                                    {
                                        p_attachment.ContentID = m_strContentId = ColValue[0].ToString();
                                        if (m_strContentId != null && m_strContentId != "")
                                        {
                                            p_attachment.Hidden = IsHidden = true;
                                        }
                                        else
                                        {
                                            p_attachment.Hidden = IsHidden = false;
                                        }
                                        break;
                                    }
                                // The message class read here feeds the FindRecord call in the
                                // embedded lookup below.
                                case "S1a":
                                    {
                                        strType = ColValue[0].ToString();
                                        break;
                                    }
                                case "T39":
                                    {
                                        strSentOn = ColValue[0].ToString();
                                        break;
                                    }
                                // Guarded by its own try, so a non-numeric size is skipped quietly
                                // instead of being logged as in the other out overload.
                                case "Le08":
                                    {
                                        try
                                        {
                                            if (ColValue[0] != null)
                                            {
                                                string strAttachmentSize = ColValue[0].ToString();

                                                p_attachment.FileSize = Convert.ToInt32(strAttachmentSize);
                                            }
                                        }
                                        catch
                                        { }
                                        break;
                                    }
                            }
                        }
                    }
                    catch (Exception p_Excep)
                    {
                        ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                        ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace.ToString());
                    }
                }

                // Runs only if IsEmbedded was already true, since no column in this loop sets it.
                if (IsEmbedded)
                {
                    if (p_dictColVal.ContainsKey("N67b0"))
                    {
                        ArrayList ColValue = p_dictColVal["N67b0"];
                        if (ColValue != null && ColValue[0] != null)
                        {
                            string strKey = ColValue[0].ToString();
                            EmailItemWorker objEmailItemWorker;
                            // A fresh GUID links the output to its creation and modification dates
                            // in m_dictAttachmentIDMap, as in the other out overload.
                            Guid uniqueId = Guid.NewGuid();
                            p_attachment.AttachUniqueID = uniqueId.ToString();
                            objAttachmentDateTimeMap.f_strAttachmentUniqueId = uniqueId.ToString();
                            objAttachmentDateTimeMap.f_dtCreationDateTime = dtAttachmentCreationDT;
                            objAttachmentDateTimeMap.f_dtModificationDateTime = dtAttachmentModificationDT;
                            m_appVariables.m_dictAttachmentIDMap.TryAdd(uniqueId.ToString(), objAttachmentDateTimeMap);
                            // The search runs on the table this row came from, and IsEmbeded is
                            // set whether or not a worker was taken.
                            GetEmbeddedAttachment(strKey, p_objTable.m_strTableName, out objEmailItemWorker);
                            p_attachment.IsEmbeded = true;
                            p_attachment.EmbeddedMessage = objEmailItemWorker;

                            // An inner message with no size takes the attachment's declared size
                            // from Le08.
                            if (objEmailItemWorker != null && objEmailItemWorker.m_oMail != null && objEmailItemWorker.m_oMail.Size == 0)
                                objEmailItemWorker.m_oMail.Size = p_attachment.FileSize;
                            // FileName is set from the instance name unconditionally, possibly to
                            // null, and the next step then fills an empty name from the subject.
                            p_attachment.FileName = m_strAttachmentFileName;

                            try
                            {
                                if (string.IsNullOrEmpty(p_attachment.FileName))
                                    p_attachment.FileName = objEmailItemWorker.m_oMail.Subject.Replace('\0', ' ');
                                if (string.IsNullOrEmpty(objEmailItemWorker.m_oMail.Subject))
                                    objEmailItemWorker.m_oMail.Subject = m_strAttachmentFileName;
                                // Unlike the other out overload, sent and received times are
                                // overwritten whenever T39 parses, even if the inner message had
                                // its own.
                                objEmailItemWorker.m_oMail.SentOn = DateTime.FromFileTime(long.Parse(strSentOn));
                                objEmailItemWorker.m_oMail.ReceivedDateTime = DateTime.FromFileTime(long.Parse(strSentOn));
                            }
                            catch { }

                            // Stored under the attachment id so a later GetAttachment or
                            // GetLogAttachment call can take the finished attachment from the map.
                            lock (m_appVariables.lock_hshAttachmentMap)
                            {
                                m_appVariables.m_hshAttachmentMap[m_strAttachmentId] = p_attachment;
                            }
                        }
                    }
                }
                else
                {
                    if (m_btAttachmentData == null && p_dictColVal.ContainsKey("N3701"))
                    {
                        ArrayList ColValue = p_dictColVal["N3701"];
                        // O3701 is tried when N3701 is present but empty; when N3701 is absent the
                        // whole block is skipped, so O3701 alone is never read.
                        if (ColValue == null || ColValue[0] == null)
                        {
                            if(p_dictColVal.ContainsKey("O3701"))
                            {
                                ColValue = p_dictColVal["O3701"];
                            }
                        }
                        if (ColValue != null && ColValue[0] != null)
                        {
                            if (ColValue[0].GetType().ToString().ToUpper() == "SYSTEM.BYTE[]")
                            {
                                p_attachment.AsArray = (byte[])ColValue[0];
                            }
                            else
                            {
                                p_attachment.AsArray = m_appVariables.m_objHelper.HexStringToByteArray(ColValue[0].ToString());
                            }
                        }
                    }
                    // The extension repair runs as in the other out overload: an empty or dotless
                    // stored extension is replaced from the file name.
                    if (!string.IsNullOrEmpty(p_attachment.FileName) && p_attachment.FileName.LastIndexOf('.') != -1)
                    {
                        if (string.IsNullOrEmpty(p_attachment.Extension) || (!string.IsNullOrEmpty(p_attachment.Extension) && !p_attachment.Extension.StartsWith(".")))
                        {
                            string fileExtension = "";
                            try
                            {
                                fileExtension = Path.GetExtension(p_attachment.FileName);
                            }
                            catch (Exception)
                            {
                                // Fallback when Path.GetExtension throws: the text after the last
                                // dot is taken without the dot, so a.pdf gives pdf.
                                fileExtension = p_attachment.FileName.Substring(p_attachment.FileName.LastIndexOf(".") + 1, p_attachment.FileName.Length - p_attachment.FileName.LastIndexOf(".") - 1);
                            }
                            if (!string.IsNullOrEmpty(fileExtension))
                                p_attachment.Extension = fileExtension;
                        }
                    }
                    // A zero size takes the byte count, and a Type still at 0 becomes 1.
                    if (p_attachment.FileSize == 0 && p_attachment.AsArray != null)
                    {
                        p_attachment.FileSize = p_attachment.AsArray.Length;
                        if (p_attachment.Type == 0)
                            p_attachment.Type = 1;
                    }
                }
                if (p_attachment != null && !String.IsNullOrEmpty(p_attachment.FileName))
                {
                    p_attachment.FileName = p_attachment.FileName.Trim('\0');
                }

                blReturnValue = true;
            }
            catch (Exception p_Excep)
            {
                ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace);
            }
            // Logged on every exit except the early stop return.
            ObjectHolder.m_objLogFile.Info("Attachment name " + m_strAttachmentFileName);
            return blReturnValue;
        }
        #endregion //SetFields Attachment 2010

        #region GetAttachment 2013
        /// <summary>
        /// Looks up an attachment of the 2013 layout. FindRecord searches by attachment id, and the
        /// result is expected in m_hshAttachmentMap under the id followed by the mailbox id. If
        /// that key is already present, its entry is taken without a search. The embedded map is
        /// cleared on every exit.
        /// </summary>
        internal static bool GetAttachment_2013(string p_strAttachmentId, string p_mailBoxId, bool p_blIsPartial, string p_strAttachmentTable, out TORTEZA.DalvoNix.Attachment p_Attachment, ApplicationVariables m_appVariables)
        {
            //return value
            bool blReturnValue = false;

            // FindRecord takes the type by reference; starting it at null leaves the choice to the
            // search.
            string strType = null;
            p_Attachment = null;

            try
            {
                //hashtable to store attachment on the basis on id -> falsely created objects will be removed after every row is got

                if (!m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId + p_mailBoxId))
                {
                    MsgParam Param = new MsgParam();
                    // The caller's partial flag is passed on, so a partial search can skip data
                    // that a full one would read.
                    Param.boolIsPartial = p_blIsPartial;

                    try
                    {
                        // The table search uses the bare id; only the map key adds the mailbox id.
                        blReturnValue = EdbTable.FindRecord(p_strAttachmentTable, p_strAttachmentId, ref Param, ref strType, m_appVariables);

                        if (blReturnValue)
                        {
                            // A successful search whose result did not land under the suffixed key
                            // returns true with a null attachment.
                            if (m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId + p_mailBoxId))
                            {
                                lock (m_appVariables.lock_hshAttachmentMap)
                                {
                                    p_Attachment = (TORTEZA.DalvoNix.Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId + p_mailBoxId];
                                    m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId + p_mailBoxId);
                                }
                                blReturnValue = true;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // The size is reset from the bytes, replacing any declared size, for example
                    // 512 bytes give FileSize 512.
                    if (p_Attachment != null && p_Attachment.AsArray != null)
                    {
                        p_Attachment.FileSize = p_Attachment.AsArray.Length;
                    }
                }
                else
                {
                    // An attachment stored earlier under the same key is taken without searching,
                    // and removed so it is returned once.
                    lock (m_appVariables.lock_hshAttachmentMap)
                    {
                        p_Attachment = (TORTEZA.DalvoNix.Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId + p_mailBoxId];
                        m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId + p_mailBoxId);
                    }
                    if (p_Attachment != null && p_Attachment.AsArray != null)
                    {
                        p_Attachment.FileSize = p_Attachment.AsArray.Length;
                    }
                    blReturnValue = true;
                }
            }
            catch (Exception p_Excep)
            {
                blReturnValue = false;
                ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace);
            }
            finally
            {
                // Anything SetFields registered during the search is dropped here, so a later
                // lookup cannot take it by id.
                if (m_appVariables.m_hshEmbeddedAttachment.Count > 0)
                {
                    m_appVariables.m_hshEmbeddedAttachment.Clear();
                }
            }
            return blReturnValue;
        }
        #endregion

        #region GetLogAttachment
        /// <summary>
        /// Finds an attachment record in a transaction log file rather than a table. The id is
        /// reduced to the part after its last hyphen, turned into a byte signature, and every
        /// occurrence in the file at p_objLogRecordParams.FilePath is located by BoyerMoore;
        /// ValidateAttachmenRecordPosition parses the first acceptable record. The result is then
        /// taken from m_hshAttachmentMap or m_hshEmbeddedAttachment under the trimmed id and given
        /// bytes, size, extension and name defaults.
        /// </summary>
        internal static bool GetLogAttachment(string p_strAttachmentId, bool p_blIsPartial, string p_strAttachmentTable, out TORTEZA.DalvoNix.Attachment p_Attachment, ApplicationVariables m_appVariables, LogRecordParams p_objLogRecordParams)
        {
            //return value
            bool blReturnValue = false;
            p_Attachment = null;
            string strSignature="";
            string LogFilePath = "";
            byte[] byessearch = null;
            List<int> objListAttachmentIDPos;
            try
            {
                LogFilePath = p_objLogRecordParams.FilePath;
                // This first map check uses the id as given, before any hyphen prefix is stripped.
                if (!m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                {
                    // Only the part after the last hyphen is kept, so 1-0A1B becomes 0A1B; the
                    // trimmed id is the key for every later map lookup.
                    if (p_strAttachmentId.Contains("-"))
                    {
                        p_strAttachmentId = p_strAttachmentId.Remove(0, p_strAttachmentId.LastIndexOf("-") + 1);
                    }
                    // Format version 20 searches for the id bytes alone. Older formats prefix 7F
                    // and add a trailing 08 unless the page size is 32 KB, so id 0A1B with 8 KB
                    // pages gives the hex signature 7F0A1B0808 only if the id already ends in 08;
                    // plainly, 0A1B gives 7F0A1B08.
                    if (m_appVariables.m_formatVersion != 20)
                    {
                        if (m_appVariables.m_intPageSize == 32 * 1024 || m_appVariables.m_intPageSize == 32 * 1024)
                            strSignature = "7F" + p_strAttachmentId;
                        else
                            strSignature = "7F" + p_strAttachmentId + "08";
                    }
                    else //New Format
                    {
                        strSignature = p_strAttachmentId;
                    }
                    byessearch = EdbLogCommon.StringToByteArray(strSignature);
                    // The whole log file is read into memory for the search, and the stop flag is
                    // passed by value, so the search sees its state at this moment.
                    objListAttachmentIDPos = BoyerMoore.LocatePos(File.ReadAllBytes(LogFilePath), byessearch, m_appVariables.isStopEventRaised);
                    // The parse has no result of its own; whatever it builds is read back from the
                    // maps below.
                    ValidateAttachmenRecordPosition(objListAttachmentIDPos, p_objLogRecordParams, m_appVariables, byessearch.Length , p_strAttachmentId, LogFilePath, p_strAttachmentTable);

                    // This parameter object is built but the map reads below do not use it.
                    MsgParam Param = new MsgParam();
                    Param.boolIsPartial = p_blIsPartial;

                    try
                    {
                        // The main map is checked first, then the embedded map, each entry removed
                        // as it is taken.
                        if (m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                        {
                            lock (m_appVariables.lock_hshAttachmentMap)
                            {
                                p_Attachment = (TORTEZA.DalvoNix.Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                                m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                            }
                            blReturnValue = true;
                        }
                        else
                            if (m_appVariables.m_hshEmbeddedAttachment.Contains(p_strAttachmentId))
                            {
                                // The direct cast throws if the embedded entry is not an
                                // Attachment; the empty catch below then leaves p_Attachment null
                                // and false.
                                p_Attachment = (TORTEZA.DalvoNix.Attachment)m_appVariables.m_hshEmbeddedAttachment[p_strAttachmentId];
                                m_appVariables.m_hshEmbeddedAttachment.Remove(p_strAttachmentId);
                                blReturnValue = true;
                            }
                            else 
                            {
                                lock (m_appVariables.lock_hshAttachmentMap)
                                {
                                    if (blReturnValue && m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                                    {
                                        p_Attachment = (TORTEZA.DalvoNix.Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                                        m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                                        blReturnValue = true;
                                    }
                                }
                            }

                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        if (!blReturnValue)
                        {
                        
                            lock (m_appVariables.lock_hshAttachmentMap)
                            {
                                if (blReturnValue && m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                                {
                                    p_Attachment = (TORTEZA.DalvoNix.Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                                    m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                                    blReturnValue = true;
                                }
                            }
                        }
                    }
                    catch (Exception p_Excep)
                    {
                        ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                        ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace);
                    }
                }
                else
                {
                    // Stored earlier under the untrimmed id and taken without any file search.
                    p_Attachment = (TORTEZA.DalvoNix.Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                    m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);

                    blReturnValue = true;
                }
                
                //Apply condition to set the attachment array to false value for all attachment based on length.
                if (p_Attachment !=null && p_Attachment.AsArray == null)
                {
                    // An attachment without data gets a one-byte array, so it gets size 1 below
                    // and is named Untitled if it has no name.
                    p_Attachment.AsArray =new byte[1];
                    if (string.IsNullOrEmpty(p_Attachment.FileName))
                    {
                        p_Attachment.FileName = "Untitled";
                    }
                }
                // At this point AsArray is non-null for any taken attachment, so its size is
                // always reset from the byte count.
                if (p_Attachment != null && p_Attachment.AsArray != null)
                {
                    p_Attachment.FileSize = p_Attachment.AsArray.Length;
                    try
                    {
                        if (string.IsNullOrEmpty(p_Attachment.Extension))
                        {
                            // FileMarkerIdentifier guesses the type from the content and a dot is
                            // prefixed; any failure leaves Extension empty.
                            FileTypeIdentifier.FileMarkerIdentifier objIdentifier = new FileTypeIdentifier.FileMarkerIdentifier();
                            p_Attachment.Extension = "." + objIdentifier.GetFileType(p_Attachment.AsArray);
                        }
                    }
                    catch (Exception)
                    { }
                    if (string.IsNullOrEmpty(p_Attachment.FileName))
                    {
                        p_Attachment.FileName = "Untitled";
                    }
                }
                else if (p_Attachment != null && p_Attachment.IsEmbeded && p_Attachment.EmbeddedMessage != null)
                {
                    EmailItemWorker msg = p_Attachment.EmbeddedMessage as EmailItemWorker;
                    if (msg != null && msg.m_oMail != null)
                    {
                        p_Attachment.FileSize = msg.m_oMail.Size;
                    }
                }
            }
            catch (Exception p_Excep)
            {
                ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace);
            }
            finally
            {
                try
                {
                    // Clearing the embedded map on exit drops entries left by the log parse, with
                    // its own guard so it cannot throw from the finally block.
                    if (m_appVariables.m_hshEmbeddedAttachment.Count > 0)
                    {
                        m_appVariables.m_hshEmbeddedAttachment.Clear();
                    }
                }
                catch { }
            }
            return blReturnValue;
        }
            #endregion

        #region GetlongValueTableIDs

        byte[] GetLongValueTableIDs(EdbTable p_objTable)
        {
            byte[] arBytes = null;
            try
            {
                if (m_appVariables != null && m_appVariables.m_hshTabNameMap != null && m_appVariables.m_hshTabNameMap.Count > 0
                    && m_appVariables.m_hshEDBTable != null && m_appVariables.m_hshEDBTable.Count > 0)
                {
                    m_appVariables.m_hshTabNameMap.ContainsKey("LV");

                }
            }
            catch (Exception)
            {
            }
            return arBytes;
        }
        #endregion

        #region ValidateAttachmenRecordPosition
        /// <summary>
        /// Parses the log record holding a located attachment id and passes it to the owning
        /// EdbTable's GetLogRecord. With no table name known yet, each hit is tried against each
        /// candidate table: the 8 bytes 14 before the hit must match that table's record marker and
        /// the two key-length fields must add up to the signature length. The first match is
        /// parsed, recorded in AttachmentRecordParams, and ends the search. With a table name
        /// already known, the stored position and size are read again directly.
        /// </summary>
        private static void ValidateAttachmenRecordPosition(List<int> f_ListAttachmentIDPos, LogRecordParams p_objLogRecordParams, ApplicationVariables p_objApplicationVariables, int p_iAttachmentIDleng, string p_strAttachmentID, string p_strAttachLogFile, string p_strAttachTableName)
        {
            int iTableKey = 0;
            EdbTable objEdbtable = null;
            int pos = 0;
            int recordPos = 0;
            int rootno;
            byte[] bytesearch, longdatakey;
            string[] strArrATtTables = null;
            byte[] AttachmentMarker = null;
            int datakey = 0;
            int recordsize = 0;
            byte[] edbPageno = null;
            byte[] longscatteredkey = null;
            try
            {
                // An empty table name means this is the first search for this id, so positions
                // must be validated.
                if (String.IsNullOrEmpty(p_objLogRecordParams.AttachmentTableName))
                {
                    // The given table is tried first, then fixed table names that GetAttachment
                    // also searches.
                    strArrATtTables = new string[] { p_strAttachTableName, "1-24", "1-78271C", "1-271A", "1-A" };
                    // Without table maps nothing is tried, and no record is parsed.
                    if (p_objApplicationVariables != null && p_objApplicationVariables.m_hshTabNameMap != null && p_objApplicationVariables.m_hshTabNameMap.Count > 0
                         && p_objApplicationVariables.m_hshEDBTable != null && p_objApplicationVariables.m_hshEDBTable.Count > 0)
                    {
                        // Hits are tried in the order BoyerMoore returned them, and the stop flag
                        // is checked before each one.
                        for (int iPos = 0; iPos < f_ListAttachmentIDPos.Count; iPos++)
                        {
                            pos = f_ListAttachmentIDPos[iPos];
                            if (p_objApplicationVariables.isStopEventRaised)
                                break;
                            for (int i = 0; i < strArrATtTables.Length; i++)
                            {
                                if (p_objApplicationVariables.isStopEventRaised)
                                    break;
                                if (p_objApplicationVariables.m_hshTabNameMap.ContainsKey(strArrATtTables[i]))
                                {
                                    // Maps the table name to its numeric key and then to its
                                    // EdbTable, whose root page number goes into the marker.
                                    iTableKey = (Int32)p_objApplicationVariables.m_hshTabNameMap[strArrATtTables[i]];
                                    objEdbtable = (EdbTable)p_objApplicationVariables.m_hshEDBTable[iTableKey];
                                    rootno = objEdbtable.m_i32RootPgNo;
                                    AttachmentMarker = EdbLogCommon.CreateRecordMarker(iTableKey, rootno);
                                    pos = f_ListAttachmentIDPos[iPos];
                                    // The marker is expected 14 bytes before the hit: 8 marker
                                    // bytes, two 2-byte key-length fields and a 2-byte record
                                    // size. For a hit at 1000 the marker is read at 986, the
                                    // lengths at 994 and 996, the size at 998, and the record data
                                    // at 1000 plus the key length.
                                    recordPos = pos = pos - 14;

                                    bytesearch = EdbLogCommon.readData(p_objLogRecordParams.FilePath, pos, 8);
                                    pos += 8;
                                    if (EdbLogCommon.Compare(bytesearch, AttachmentMarker))
                                    {
                                        // Page number and scattered key sit 32 bytes before the
                                        // marker: in the example above, 4 bytes at 954 and 8 bytes
                                        // at 958.
                                        recordPos -= 32;
                                        edbPageno = EdbLogCommon.readData(p_objLogRecordParams.FilePath, recordPos, 4);
                                        recordPos += 4;
                                        longscatteredkey = EdbLogCommon.readData(p_objLogRecordParams.FilePath, recordPos, 8);
                                        longdatakey = EdbLogCommon.readData(p_objLogRecordParams.FilePath, pos, 2);
                                        pos += 2;
                                        // The two length fields are summed to give the key length.
                                        datakey = EdbLogCommon.ConvertHexToDecimalVal(longdatakey);
                                        longdatakey = EdbLogCommon.readData(p_objLogRecordParams.FilePath, pos, 2);
                                        datakey += EdbLogCommon.ConvertHexToDecimalVal(longdatakey);
                                        pos += 2;
                                        // The sum must equal the signature's byte count, 4 for the
                                        // signature 7F0A1B08; otherwise this table is skipped for
                                        // this hit.
                                        if (datakey == p_iAttachmentIDleng)
                                        {
                                            longdatakey = EdbLogCommon.readData(p_objLogRecordParams.FilePath, pos, 2);
                                            recordsize = EdbLogCommon.ConvertHexToDecimalVal(longdatakey);
                                            pos += 2;
                                            pos += datakey;
                                            // Record data starts right after the key, which is the
                                            // signature itself, and runs for recordsize bytes.
                                            bytesearch = EdbLogCommon.readData(p_objLogRecordParams.FilePath, pos, recordsize);
                                            System.IO.BinaryReader reader = new System.IO.BinaryReader(new MemoryStream(bytesearch));
                                            LogRecordParams objLogRecordParams = new LogRecordParams();
                                            objLogRecordParams.FilePath = p_strAttachLogFile;
                                            objLogRecordParams.RecordSize = (Int16)recordsize;
                                            objLogRecordParams.EdbPageNo = edbPageno;
                                            objLogRecordParams.ScatteredDataKey = longscatteredkey;
                                            objLogRecordParams.RecordStartPosition = pos;
                                            objLogRecordParams.MSGRecordMarker = AttachmentMarker;
                                            // Scattered data is searched from the byte just after
                                            // the record.
                                            objLogRecordParams.ScatteredDataSearchStartPostion = pos + recordsize;
                                            objLogRecordParams.AttachmentID = p_strAttachmentID;
                                            objLogRecordParams.AttachmentTableName = strArrATtTables[i];
                                            // Parameters are recorded on the caller's list when
                                            // one exists, so a later call can take the direct path
                                            // below.
                                            if (p_objLogRecordParams.AttachmentRecordParams != null)
                                            {
                                                p_objLogRecordParams.AttachmentRecordParams.Add(objLogRecordParams);
                                            }
                                            // GetLogRecord builds the attachment from the record,
                                            // and returning here stops after the first accepted
                                            // hit.
                                            objEdbtable.GetLogRecord(reader, objLogRecordParams, null, false);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Direct path: the position and size saved by an earlier search are read
                    // again, with no marker check.
                    bytesearch = EdbLogCommon.readData(p_objLogRecordParams.FilePath, p_objLogRecordParams.RecordStartPosition, p_objLogRecordParams.RecordSize);
                    BinaryReader reader = new System.IO.BinaryReader(new MemoryStream(bytesearch));
                    // The table name must be in the name map here; a missing name throws into the
                    // catch and nothing is parsed.
                    iTableKey = (Int32)p_objApplicationVariables.m_hshTabNameMap[p_objLogRecordParams.AttachmentTableName];
                    objEdbtable = (EdbTable)p_objApplicationVariables.m_hshEDBTable[iTableKey];
                    objEdbtable.GetLogRecord(reader, p_objLogRecordParams, null, false);
                }
            }
            catch (Exception exc)
            {
                ObjectHolder.m_objLogFile.Error(exc.Message);
                ObjectHolder.m_objLogFile.Error(exc.StackTrace);
            }
        }
        #endregion

        #region GetAttachment
        /// <summary>
        /// Looks up an attachment of the older layouts by id. An entry already in
        /// m_hshAttachmentMap is taken at once; otherwise FindRecord searches one table chosen by
        /// page size or by the first known table name present, then falls back to 1-24 and finally
        /// 1-A, each time expecting the result in m_hshAttachmentMap or m_hshEmbeddedAttachment.
        /// The taken attachment's size is then reset from its bytes or, for an embedded message,
        /// from the inner mail size.
        /// </summary>
        internal static bool GetAttachment(string p_strAttachmentId,bool p_blIsPartial, string p_strAttachmentTable, out TORTEZA.DalvoNix.Attachment p_Attachment, ApplicationVariables m_appVariables)
        {
            //return value
            bool blReturnValue = false;

            string strType = null;
            p_Attachment = null;
            string strAttachmentTable = "";

            try
            {
                //hashtable to store attachment on the basis on id -> falsely created objects will be removed after every row is got

                if (!m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                {
                    // The same parameter object is reused by every fallback search below.
                    MsgParam Param = new MsgParam();
                    Param.boolIsPartial = p_blIsPartial;

                    try
                    {
                        // With 16 KB or 32 KB pages the caller's table name is searched; with any
                        // other size, the first table present among 1-23, 1-24, 1-78271C, 1-271A
                        // and 1-262271C is searched instead.
                        if (m_appVariables.m_intPageSize == 16 * 1024 || m_appVariables.m_intPageSize == 32 * 1024)
                        {
                            blReturnValue = EdbTable.FindRecord(p_strAttachmentTable, p_strAttachmentId, ref Param, ref strType, m_appVariables);
                        }
                        else if (m_appVariables.m_hshTabNameMap.Contains("1-23"))
                        {
                            blReturnValue = EdbTable.FindRecord("1-23", p_strAttachmentId, ref Param, ref strType, m_appVariables);
                        }
                        else if (m_appVariables.m_hshTabNameMap.Contains("1-24"))
                        {
                            blReturnValue = EdbTable.FindRecord("1-24", p_strAttachmentId, ref Param, ref strType, m_appVariables);
                        }
                        else if (m_appVariables.m_hshTabNameMap.Contains("1-78271C"))
                        {
                            blReturnValue = EdbTable.FindRecord("1-78271C", p_strAttachmentId, ref Param, ref strType, m_appVariables);
                        }
                        else if (m_appVariables.m_hshTabNameMap.Contains("1-271A"))
                        {
                            blReturnValue = EdbTable.FindRecord("1-271A", p_strAttachmentId, ref Param, ref strType, m_appVariables);
                        }
                        else if (m_appVariables.m_hshTabNameMap.Contains("1-262271C"))
                        {
                            blReturnValue = EdbTable.FindRecord("1-262271C", p_strAttachmentId, ref Param, ref strType, m_appVariables);
                        }
                        else
                        {
                            // No table was searched, so blReturnValue stays false and only the 1-A
                            // attempt below remains.
                            ObjectHolder.m_objLogFile.Info("Niether 1-23 nor 1-24 present");
                        }
                        if (blReturnValue)
                        {
                            // The result is expected under the id in the main map and is removed
                            // as it is taken.
                            if (m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                            {
                                lock (m_appVariables.lock_hshAttachmentMap)
                                {
                                    p_Attachment = (TORTEZA.DalvoNix.Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                                    m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                                }
                                blReturnValue = true;
                            }
                            else if (m_appVariables.m_hshEmbeddedAttachment.Contains(p_strAttachmentId))
                            {
                                // The as cast makes an entry of another type give false instead of
                                // throwing, and the entry is removed either way.
                                p_Attachment = m_appVariables.m_hshEmbeddedAttachment[p_strAttachmentId] as TORTEZA.DalvoNix.Attachment;
                                m_appVariables.m_hshEmbeddedAttachment.Remove(p_strAttachmentId);
                                blReturnValue = p_Attachment != null;
                            }
                            else //Extract attachment from 1-24 table as it is not present in the first table
                            {
                                // When the first search succeeded but left nothing in either map,
                                // table 1-24 is searched next.
                                blReturnValue = EdbTable.FindRecord("1-24", p_strAttachmentId, ref Param, ref strType, m_appVariables);

                                if (!blReturnValue)
                                {
                                    blReturnValue = EdbTable.FindRecord(strAttachmentTable, p_strAttachmentId, ref Param, ref strType, m_appVariables);
                                }

                                lock (m_appVariables.lock_hshAttachmentMap)
                                {

                                    if (blReturnValue && m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                                    {
                                        p_Attachment = (TORTEZA.DalvoNix.Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];

                                        m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                                        blReturnValue = true;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        // Last attempt: table 1-A, run whenever every earlier step left the result
                        // false.
                        if (!blReturnValue)
                        {
                            blReturnValue = EdbTable.FindRecord("1-A", p_strAttachmentId, ref Param, ref strType, m_appVariables);
                            lock (m_appVariables.lock_hshAttachmentMap)
                            {
                                if (blReturnValue && m_appVariables.m_hshAttachmentMap.Contains(p_strAttachmentId))
                                {
                                    p_Attachment = (TORTEZA.DalvoNix.Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                                    m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);
                                    blReturnValue = true;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    // Stored earlier and taken without a search; the entry is removed so it is
                    // returned once.
                    p_Attachment = (TORTEZA.DalvoNix.Attachment)m_appVariables.m_hshAttachmentMap[p_strAttachmentId];
                    m_appVariables.m_hshAttachmentMap.Remove(p_strAttachmentId);

                    blReturnValue = true;
                }
                // Bytes win over the inner message size; for example an embedded attachment with
                // 300 bytes gets FileSize 300 whatever its inner mail size is.
                if (p_Attachment != null && p_Attachment.AsArray != null)
                {
                    p_Attachment.FileSize = p_Attachment.AsArray.Length;
                }
                else if (p_Attachment != null && p_Attachment.IsEmbeded && p_Attachment.EmbeddedMessage != null)
                {
                    EmailItemWorker msg = p_Attachment.EmbeddedMessage as EmailItemWorker;
                    if (msg != null && msg.m_oMail != null)
                    {
                        p_Attachment.FileSize = msg.m_oMail.Size;
                    }
                }
            }
            catch (Exception p_Excep)
            {
                ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace);
            }
            finally
            {
                try
                {
                    if (m_appVariables.m_hshEmbeddedAttachment.Count > 0)
                    {
                        m_appVariables.m_hshEmbeddedAttachment.Clear();
                    }
                }
                catch
                {
                }
            }
            return blReturnValue;
        }

        /// <summary>
        /// Parses the hex text of a SubobjectsBlob into record indexes of embedded items. The count
        /// is the byte at characters 4 and 5, and the first key starts just after the first
        /// occurrence of the text 182. Each key is an integer whose width is picked by the low
        /// nibble of the byte before it, and GetEdb2013RecordIndex turns its hex form into the
        /// returned id. Returns true only when every id was read.
        /// </summary>
        public static bool GetAttachmentIds_2013(string p_subObjectsData, out string[] p_attachIDList,ApplicationVariables p_objAppvar)
        {
            bool blReturnValue = false;
            int num1Val = 0;
            int c1Val = 0;
            byte[] buffer1 = null;
            // Text searched for in the hex string to find where the key list begins.
            string offsetstr = "182";
            int intkey=0;
            int pos = 0;
            p_attachIDList = null;
            string strP_subObjectsData = "";

            try
            {
                // Text starting 1800 is treated as UTF-16 hex with a zero byte after each byte, so
                // every other byte is kept: 18004100 becomes 1841.
                if (p_subObjectsData.StartsWith("1800"))
                {
                    int j = 0;


                    // Half the text length gives the number of bytes, and only even byte positions
                    // are copied.
                    for (int i = 0; i < (p_subObjectsData.Length / 2); i++)
                    {
                        if (i % 2 == 0)
                        {
                            strP_subObjectsData += p_subObjectsData.Substring(j, 2);
                        }

                        j = j + 2;
                    }
                    p_subObjectsData = strP_subObjectsData;
                }

                if(!String.IsNullOrEmpty(p_subObjectsData))
                {
                // The reduced text is converted to bytes, and a null conversion ends the parse
                // with false.
                buffer1 = p_objAppvar.m_objHelper.HexStringToByteArray(p_subObjectsData);
                if (buffer1 != null)
                {
                    BinaryReader binaryReader1 = new BinaryReader((Stream)new MemoryStream(buffer1));
                     // The search runs on the hex text, not on the bytes, and pos / 2 + 1 turns a
                     // character offset into the byte just after the matched 18: a match at
                     // character 10 places the reader at byte 6, whose low nibble sets the first
                     // key's width.
                     pos = p_subObjectsData.IndexOf(offsetstr);
                    if (pos != -1)
                    {
                        // The count byte at characters 4 and 5 sizes the array, so 02 gives two
                        // ids; a zero count returns an empty array and false.
                        num1Val = getNumberFromHexString(p_subObjectsData.Substring(4, 2), p_objAppvar);
                        p_attachIDList = new string[num1Val];
                        if (num1Val > 0)
                        {
                            binaryReader1.BaseStream.Position = pos / 2 + 1;
                            // The low nibble of the current byte selects the key width, and the
                            // key follows it.
                            intkey = getLocalPageKey(Convert.ToInt16(binaryReader1.ReadByte().ToString()) & 0x000F, binaryReader1);
                            // The key is formatted as uppercase hex, so 4660 gives 1234, before
                            // conversion to a record index.
                            p_attachIDList[c1Val] = p_objAppvar.m_objHelper.GetEdb2013RecordIndex(intkey.ToString("X"),true);
                            c1Val++;

                            if (num1Val > 1)
                            {
                                while (c1Val != num1Val)
                                {
                                    // Between keys one byte is skipped, plus one more for ids at
                                    // index 1 to 127 and two more from index 128 on.
                                    binaryReader1.BaseStream.Position++;

                                    if (c1Val <= 127)
                                        binaryReader1.BaseStream.Position++;
                                    else
                                        binaryReader1.BaseStream.Position += 2;

                                    intkey = getLocalPageKey(Convert.ToInt16(binaryReader1.ReadByte().ToString()) & 0x000F, binaryReader1);
                                    p_attachIDList[c1Val] = p_objAppvar.m_objHelper.GetEdb2013RecordIndex(intkey.ToString("X"),true);

                                    c1Val++;
                                }
                            }
                            // Set only after all ids were read; an exception part way leaves a
                            // partly filled array and false.
                            blReturnValue = true;
                        }
                    }
                    }
                }
            }
            catch (Exception p_Excep)
            {
                ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace);
            }
            return blReturnValue;
        } //Gets an array of AttachmentIDs as out from the hexadecimal string of the subobjectsData in Edb2013  1-23 AttachmentTableNo.    

        /// <summary>
        /// Reads a key whose width is chosen by the indicator: 1 reads one byte, 2 a signed 16-bit
        /// value, 3 or 4 a 32-bit value, and 8 a 64-bit value cut to int. Any other indicator reads
        /// nothing and gives 0, leaving the reader where it was.
        /// </summary>
        private static int getLocalPageKey(int f_nextByteToReadIndicator, BinaryReader f_binaryReader)
        {
            switch (f_nextByteToReadIndicator)
            {
                case 0x0001:
                    return Convert.ToInt16(f_binaryReader.ReadByte().ToString());
                case 0x0002:
                    // Signed and little-endian, so bytes 34 12 give 0x1234 and bytes FF FF give
                    // -1.
                    return f_binaryReader.ReadInt16();
                case 0x0008:
                    // Only the low 32 bits survive the cast to int.
                    return ((int)f_binaryReader.ReadInt64());
                case 0x0003:
                case 0x0004:
                    return f_binaryReader.ReadInt32();
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Converts hex text to an int by its byte length: one byte is parsed directly as hex, two
        /// or four bytes are read little-endian from the converted bytes, and any other length or a
        /// null conversion gives 0. For example 0A gives 10, and 0A00 gives 10 as well.
        /// </summary>
        private static int getNumberFromHexString(string f_tempNo, ApplicationVariables p_objAppVar)
        {
            Int32 iValue = 0;
            byte[] arrTempByte = p_objAppVar.m_objHelper.HexStringToByteArray(f_tempNo);
           
            if(arrTempByte != null)
            {
            switch (arrTempByte.Length)
            {
                case 1:
                        // Parses the text itself, so 0A gives 10 and FF gives 255.
                        iValue = int.Parse(f_tempNo, System.Globalization.NumberStyles.HexNumber);
                    break;
                case 2:
                        // Little-endian and signed, so bytes 0A 00 give 10 and FF FF give -1.
                        iValue = BitConverter.ToInt16(arrTempByte, 0);
                    break;

                case 4:
                        iValue = BitConverter.ToInt32(arrTempByte, 0);
                    break;
                }
            }
            return iValue ;
        }

        #endregion

        #region GetAttachmentIds
        /// <summary>
        /// Splits the N67b3 hex text into blocks of 24 characters and keeps the first 16 of each as
        /// an attachment id. The length must be a non-zero multiple of 24, so 48 characters give
        /// two ids, while 30 or 0 characters give false with a null array.
        /// </summary>
        internal static bool GetAttachmentIds(string p_strN67b3, out string[] p_strAttachmentIds)
        {
            p_strAttachmentIds = null;

            int iArrAttachmentIdsLen = 0;
            bool bRetVal = false;
            try
            {
                // A length that is not an exact multiple of 24 rejects the whole value rather than
                // reading the complete blocks.
                if (p_strN67b3.Length % 24 == 0 && p_strN67b3.Length != 0)
                {
                    int p_iIndex = 0;

                    // One slot per 24-character block, filled in the order the blocks appear in
                    // the text.
                    p_strAttachmentIds = new string[p_strN67b3.Length / 24];
                    iArrAttachmentIdsLen = p_strN67b3.Length / 24;

                    for (int j = 0; j < iArrAttachmentIdsLen; j++)
                    {
                        p_strAttachmentIds[j] = p_strN67b3.Substring(p_iIndex, 24);
                        //Removing extra identifiers attached with the attachment IDs
                        p_strAttachmentIds[j] = p_strAttachmentIds[j].Substring(0, 16);
                        //incrementing attachment Identifier pointer
                        p_iIndex += 24;
                    }

                    bRetVal = true;
                }
            }
            catch (Exception p_Excep)
            {
                ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace);
            }

            return bRetVal;
        }
        #endregion

        #region CreateAttachmentFile

        /// <summary>
        /// Writes m_btAttachmentData to a file named after the attachment inside a temp2 folder
        /// under the current directory, and returns the full path. An empty name, a name that
        /// resolves outside temp2, or a failure to open the file returns an empty string.
        /// </summary>
        internal string CreateAttachmentFile()
        {
            string strAttachmentFilePath = "";

            string strAttachmentFile = "";

            try
            {
                //attchment path
                strAttachmentFile = System.Environment.CurrentDirectory + @"\temp2";

                // Only the empty string is skipped here; a null name continues and resolves to the
                // folder itself, which cannot be opened as a file and ends in the catch below.
                if (m_strAttachmentFileName != "")
                {
                    // The base path gets exactly one trailing separator, so a sibling folder such
                    // as temp2x cannot pass the prefix test below.
                    string strBaseFolder = Path.GetFullPath(strAttachmentFile).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    // GetFullPath resolves any .. segments before the test, so a name such as
                    // ..\a.txt resolves beside temp2 rather than inside it.
                    strAttachmentFile = Path.GetFullPath(strAttachmentFile + @"\" + m_strAttachmentFileName);
                    // The comparison ignores case, matching how Windows paths compare, and a name
                    // that escapes the folder is logged and nothing is written.
                    if (!strAttachmentFile.StartsWith(strBaseFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        ObjectHolder.m_objLogFile.Error("Attachment file name resolves outside the attachment folder: " + m_strAttachmentFileName);
                        return strAttachmentFilePath;
                    }
                    //open the file
                    System.IO.BinaryWriter writer = new BinaryWriter(new FileStream(strAttachmentFile, FileMode.Create));

                    // A write failure is logged, but the file created by FileMode.Create stays on
                    // disk, empty or partly written.
                    try
                    {
                        //write attachment to files
                        writer.Write(m_btAttachmentData);
                    }
                    catch (Exception p_Excep)
                    {
                        ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                        ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace);
                    }
                    finally
                    {
                        // The path is set in finally, so it is returned even when the write
                        // failed; a null data array makes Write throw and leaves an empty file at
                        // that path.
                        writer.Close();
                        strAttachmentFilePath = strAttachmentFile;
                    }
                }
            }
            catch (Exception p_Excep)
            {
                ObjectHolder.m_objLogFile.Error(p_Excep.Message);
                ObjectHolder.m_objLogFile.Error(p_Excep.StackTrace);
            }
            return strAttachmentFilePath;
        }
        #endregion
    }
}
