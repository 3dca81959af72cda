/*
 * Holds one table's descriptive state (names, ids, column counts, column lists and lookups, leaf
 * pages) and reads a message class out of one record's tagged fields. The constructor zeroes or
 * nulls most state and creates only the long-value leaf page table, and Init then attaches the
 * leaf page list. GetProperties_2013 walks the record's tagged-entry directory. It decodes some
 * entry types through the shared helper and remaps tags through the mailbox's extended-property
 * mapping. It then passes the latest decoded text through validateMessageClass for two tags.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using log4net;
using System.Diagnostics;
using log4net.Config;
namespace PrinoVex.Recovery.Edb
{  
    [Serializable()]
    internal partial class EdbTable
    {		
        internal string m_strTableName;	
		internal string m_strTemplateTabName;
		internal Int32 m_i32TableId;		
		internal Int32 m_intColCnt;			
		internal Int32 m_i32VarColCnt;
		internal Int32 m_i32TagColCnt;
		internal Int32 m_i32RootPgNo;
		internal Int32 m_i32LongValueRoot;
		internal Int32 m_i32LongValueId;
		internal ArrayList m_arlColumns;		
        internal ArrayList m_arlVarColumns;         
        internal ArrayList m_arlColIdx;
        internal ArrayList m_arlVarColIdx; 
        internal Hashtable m_hshAllColumns;
        internal Hashtable m_hshVarColumns;
        internal Hashtable m_hshTaggedColumns;
        internal Hashtable m_hshLongValLeafPages;  
        internal ArrayList m_arlPages;
        internal MsgParam m_objParam;
		int m_intItemCount;        
		int m_iColumnFlagId;
		public EdbEngine.ApplicationVariables m_appVariables;

		public string m_strMailboxIdFor2013;
		public string strMailboxIdFor2013
		{
			get
			{
				return m_strMailboxIdFor2013;
			}
			set
			{
				m_strMailboxIdFor2013 = value;
			}
		}
		/// <summary>
		/// Column lists, index lists and the page list stay null here and must be assigned before
		/// use. XmlConfigurator.Configure() reloads the log4net configuration each time a table is
		/// constructed.
		/// </summary>
		internal EdbTable ( EdbEngine.ApplicationVariables p_appVariables )
        {
            m_intItemCount = 0;
			m_appVariables = p_appVariables;
            m_strTableName = null;
			m_strTemplateTabName = null;
			m_i32TableId = 0;			
			m_intColCnt = 0;	
			m_i32VarColCnt = 0;
			m_i32TagColCnt=0;
			m_arlColumns = null;									
            m_arlVarColumns = null;
            m_hshLongValLeafPages = new Hashtable ();
            m_arlPages = null;
			XmlConfigurator.Configure();
		}
		
		/// <summary>
		/// Stores the caller's list reference rather than a copy. The assignment cannot throw, so
		/// this returns true for any argument, null included.
		/// </summary>
		internal bool Init ( ArrayList p_objLeafPgLst )
        {
            Boolean l_blnReturnValue = false;
            try
            {
                m_arlPages = p_objLeafPgLst;
                l_blnReturnValue = true;
            }
            catch (Exception)
            {
                /// No Appropriate Exception Case
            }
            return l_blnReturnValue;
        }
		/// <summary>
		/// The result comes back through p_MessageClass, which stays empty if the mailbox id is not
		/// in hshMailbox or no matching tag is met.
		/// </summary>
		internal bool GetProperties_2013(byte[] p_btData,string p_strMailboxId,out string p_MessageClass)
		{
			bool l_booreturn=false;
			MemoryStream l_meoReadingPage = new MemoryStream(p_btData);		
			BinaryReader l_brdPage = new BinaryReader(l_meoReadingPage);
            UInt16 l_int16TaggedFieldCount = 0;
			UInt32 l_int32DataOffset = 0;	
			UInt16 l_int16Tag = 0;
			UInt16 l_int16type = 0;
			UInt64 l_int64_FileTime=0;
			UInt32 l_int32_Type_10 = 0;
			DateTime l_dttFileTime = DateTime.MinValue;
			string l_strSenderdetail="";
            UInt16 l_int16Offset=0;
            Double l_dblGuid;
			p_MessageClass=string.Empty;
			try
			{
                EdbMailbox l_objMailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
				if (l_objMailbox != null)
				{
					// Skips a 6-byte header, then reads the entry count. Each directory entry is 8
					// bytes: a 16-bit type, a 16-bit tag and a 32-bit data offset.
					l_meoReadingPage.Position +=6;
					l_int16TaggedFieldCount=l_brdPage.ReadUInt16();
					// An exception inside an entry skips the decrement, but the reader has already
					// advanced, so the loop ends when fewer than 8 bytes remain.
					while (l_int16TaggedFieldCount  > 0  && !(l_brdPage.BaseStream.Length - l_brdPage.BaseStream.Position < 8))
					{
						try
						{
							l_int16type=l_brdPage.ReadUInt16();
							l_int16Tag=l_brdPage.ReadUInt16();
							l_int32DataOffset=l_brdPage.ReadUInt32();
							// For these types the offset field itself is taken as the value and
							// not followed.
							if(l_int16type==0x1808 ||l_int16type==0x808)
							{
								 l_int32_Type_10=l_int32DataOffset;
							}
							else if(l_int16type==0x3838)
							{
								// Saves the directory position, reads a 64-bit FILETIME at
								// offset+1, then restores the position so the next entry is read
								// in order. A failed conversion leaves MinValue.
								l_int16Offset=(ushort)l_brdPage.BaseStream.Position;
								l_dttFileTime=DateTime.MinValue;
								l_brdPage.BaseStream.Position =l_int32DataOffset+1;
								if(!(l_brdPage.BaseStream.Length - l_brdPage.BaseStream.Position < 8))
								{
									l_int64_FileTime =  l_brdPage.ReadUInt64();
									try
									{
										l_dttFileTime = DateTime.FromFileTime((long)l_int64_FileTime);
									}
									catch(Exception)
									{
									}
								}
								l_brdPage.BaseStream.Position = l_int16Offset;
								
							}
							else if(l_int16type==0xC8C8)
							{
								// Decoded text lands in l_strSenderdetail, which persists across
								// entries. A later tag match therefore uses the most recently
								// decoded value.
								m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData,ref l_int32DataOffset, out l_strSenderdetail);
							}
							else if(l_int16type==0x4848 )
							{
								m_appVariables.m_objHelper.ReadRecord(p_btData,ref l_int32DataOffset,Encoding.UTF8.CodePage,out l_strSenderdetail);
							}
							else if(l_int16type==0x5050 )
							{
								m_appVariables.m_objHelper.ReadRecord(p_btData,ref l_int32DataOffset,Encoding.UTF8.CodePage,out l_strSenderdetail);
							}
                            else if ( l_int16type == 0x3030)
                            {
                                l_int16Offset = (ushort)l_brdPage.BaseStream.Position;
                                l_int32_Type_10 = 0;
                                l_brdPage.BaseStream.Position = l_int32DataOffset + 1;
                                l_dblGuid = l_brdPage.ReadDouble();
                                l_brdPage.BaseStream.Position = l_int16Offset;
                            }
							
	
							// Keys are the tag's decimal text, for example tag 0x85D8 has key
							// "34264". The mapped value is parsed as decimal, and a parse failure
							// keeps the original tag.
							if (l_objMailbox.m_extendedPropertyNameMapping != null && l_objMailbox.m_extendedPropertyNameMapping.ContainsKey(l_int16Tag.ToString()))
							{
								try
								{
									string temp = l_objMailbox.m_extendedPropertyNameMapping[l_int16Tag.ToString()] as string;
									if (!string.IsNullOrEmpty(temp)) l_int16Tag = Convert.ToUInt16(temp);
								}
								catch (Exception)
								{
								}
							}
							switch(l_int16Tag)
							{
                                case 0x001a: 
                                    p_MessageClass = validateMessageClass(l_strSenderdetail);
                                    break;
                                case 0x85D8:
									p_MessageClass=validateMessageClass(l_strSenderdetail);
									break;
							}
							l_int16TaggedFieldCount--;
							


						}
                        catch (Exception ex)
                        {
							// Per-entry errors are logged and the scan continues with the next 8
							// bytes.
							EdbEngine.ObjectHolder.m_objLogFile.Error("in loop");
							EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
							EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
						}
					}
				}
			}
			catch(Exception ex)
			{
				EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
				EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
			}
			
			return l_booreturn;
		}
		/// <summary>
		/// Returns the input unchanged unless it contains a NUL character, in which case it returns
		/// "IPM.Note". For example "IPM.Note\0" becomes "IPM.Note". Null input throws inside the
		/// try, which logs the error and also returns "IPM.Note".
		/// </summary>
		string validateMessageClass(string f_strData)
		{		
			string l_strValue="IPM.Note";

			try
			{				
				if(f_strData.Contains("\0"))
				{
					return l_strValue;				
				}
				else
					return f_strData;
			}
			catch(Exception ex)
			{
				EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
				EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
			}
			return l_strValue;
		}			 
    }
}
