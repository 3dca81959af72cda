/*
 * Walks the branch pages of an EDB B+-tree and either collects the numbers of pages whose header
 * Flags contain all bits of 2050, or follows a hex search key down to a single such page. Pages
 * are loaded through m_appVariables.m_objHelper.GetEdbPageInstance. Each page's 4-byte tags are
 * read backward from the end of its body, and EdbTable.ScanPageTag turns each tag into a record
 * offset, flag and size, which GetBranchPageRecord or GetCommonPageKey then decode. TraverseBTree
 * runs ReadBranchPageAdvance and then TraverseLinkList, which widens that list through the pages'
 * previous and next links. Most walks end early once isStopEventRaised is set, and the walking
 * methods catch errors and return what they have gathered so far.
 */
using System;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using Oyster.Math;
using System.Runtime.InteropServices;
using log4net;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Class that contains the Update tree read by index read.
    /// </summary>
    internal class B_PlusTree
    {   
        //Object that contains all variables that are used throught the application.
        private EdbEngine.ApplicationVariables m_appVariables;

        //EDB log file path
        public string m_strEdbPath;

        //This flag is true if there are leaf pages pointed by root page.
        public bool boolLeafFound;

        /// <summary>
        /// log file to log the information, error and debug.
        /// </summary>
        internal static ILog m_objLogFile = LogManager.GetLogger("");


        //Constructor
        internal B_PlusTree(EdbEngine.ApplicationVariables p_appVariables)
        {
            this.m_appVariables = p_appVariables;
            this.boolLeafFound = false;
        }

        /// <summary>
        /// Collects the qualifying pages below p_intRootId, then extends that same list in place by
        /// following sibling links. Any exception that reaches this catch is logged, and the list
        /// ReadBranchPageAdvance produced is still returned.
        /// </summary>
        internal ArrayList TraverseBTree(int p_intRootId)
        {
            ArrayList pglst = null;
            try
            {
                pglst = this.ReadBranchPageAdvance(p_intRootId);
                TraverseLinkList(ref pglst);
             

            }
            catch (Exception exp)
            {
                m_objLogFile.Error(exp.Message);
                m_objLogFile.Error(exp.StackTrace);
            }

            return pglst;
        }

        /// <summary>
        /// Will read parent of all the leaf pages.
        /// </summary>
        /// <param name="p_intPage"></param>
        /// <returns></returns>
        private ArrayList ReadParentOfLeaf(int p_intPage)
        {
            // Looks one level below p_intPage. For tags 1 to TagMicFree − 1 it decodes each branch
            // record, loads the child page and keeps the child number when the child's Flags
            // contain all bits of 2050. Any exception ends the loop silently and returns the
            // children found so far.
            ArrayList pglst = null;
            int count = 1;
            try
            {
                pglst = new ArrayList();
                EdbPage pageEntity = m_appVariables.m_objHelper.GetEdbPageInstance(p_intPage,m_appVariables);


                int width = 8;
                short tagFlg = 0;
                short recSize = 0;
                short recFlag = 0;
                byte[] readBytes = new byte[4];
                byte[] pageBody = pageEntity.pageBody;
                Stream stream = new MemoryStream(pageBody);
                BinaryReader reader = new BinaryReader(stream);

                // Tag 0 is skipped because count starts at 1 and width at 8, so the first read is
                // at m_intPgBodySize − 8. Each later tag sits 4 bytes lower; for example, count 3
                // reads at m_intPgBodySize − 16.
                for (; count < pageEntity.m_pgHead.TagMicFree; count++)
                {

                    reader.BaseStream.Seek(m_appVariables.m_intPgBodySize - width, SeekOrigin.Begin);

                    readBytes = reader.ReadBytes(4);
                    tagFlg = 0;

                    if (EdbTable.ScanPageTag(ref readBytes, out tagFlg, out recFlag, out recSize, m_appVariables.m_intPageSize))
                    {
                        // tagFlg is used as the record's offset in the body, so offsets of 0 or at
                        // or beyond the page size are skipped rather than read.
                        if (tagFlg < m_appVariables.m_intPageSize && tagFlg > 0)
                        {
                            BranchRecord branchRecord = this.GetBranchPageRecord(ref pageBody, (int)tagFlg, ref recFlag, recSize);

                            if ((m_appVariables.m_objHelper.GetEdbPageInstance(branchRecord.m_intChildPgNo, m_appVariables).m_pgHead.Flags & 2050) == 2050)
                            {
                                pglst.Add(branchRecord.m_intChildPgNo);
                            }

                          
                        }
                    }

                    width += 4;
                }
            }
            catch (Exception)
            {
            }


            return pglst;

        }

        /// <summary>
        /// Grows p_objPglst in place. Every entry walks its PreviousPageNumber chain, and whichever
        /// entry is at the current end of the list also walks its NextPageNumber chain, appending
        /// each page not already listed. Because Count is re-read on each pass, pages appended here
        /// are visited by the same for loop. Returns true when the walk finishes or is cut short by
        /// a limit or the stop event, and false only when an exception was caught and logged.
        /// </summary>
        internal bool TraverseLinkList(ref ArrayList p_objPglst)
        {
            EdbPage currentPage = new EdbPage();
            int nextpgCount = 0;
            int prevPgCount = 0;
            bool status = false;
            try
            {
                if (p_objPglst != null)
                {
                    for (int i = 0; i < p_objPglst.Count; i++)
                    {
                        nextpgCount = 0;
                        prevPgCount = 0;
                        // Caps the outer loop at index 1000, so at most 1001 entries have their
                        // links followed, however far the list grows.
                        if (i > 1000 || m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        currentPage = m_appVariables.m_objHelper.GetEdbPageInstance((int)p_objPglst[i],m_appVariables);
                        
                        // A chain ends at a page already in the list, at page number 0, on the
                        // stop event, or once more than 1000 pages have been added. The size check
                        // runs after the add, so one chain can append up to 1001 pages. Every
                        // visited page is added, so a chain that loops back ends at the Contains
                        // test.
                        while (!p_objPglst.Contains(currentPage.m_pgHead.PreviousPageNumber))
                        {
                            if (currentPage.m_pgHead.PreviousPageNumber == 0)
                            {
                                break;
                            }


                            prevPgCount++;
                            if (m_appVariables.isStopEventRaised)
                            {
                                break;
                            }

                            p_objPglst.Add(currentPage.m_pgHead.PreviousPageNumber);
                            currentPage = m_appVariables.m_objHelper.GetEdbPageInstance(currentPage.m_pgHead.PreviousPageNumber, m_appVariables);

                            if (prevPgCount > 1000)
                            {
                                break;
                            }


                        }


                        // This is true only when i is the last index. If the previous-page walk
                        // above has just appended pages, the test fails here and instead fires on
                        // a later pass, at whichever entry is then last.
                        if (i + 1 == p_objPglst.Count)
                        {
                            //last page.
                            currentPage = m_appVariables.m_objHelper.GetEdbPageInstance((int)p_objPglst[i], m_appVariables);

                            while (!p_objPglst.Contains(currentPage.m_pgHead.NextPageNumber))
                            {
                                if (currentPage.m_pgHead.NextPageNumber == 0)
                                {
                                    break;
                                }


                                nextpgCount++;

                                if (m_appVariables.isStopEventRaised)
                                {
                                    break;
                                }

                                p_objPglst.Add(currentPage.m_pgHead.NextPageNumber);
                                currentPage = m_appVariables.m_objHelper.GetEdbPageInstance(currentPage.m_pgHead.NextPageNumber, m_appVariables);

                                if (nextpgCount > 1000)
                                {
                                    break;
                                }

                            }
                        }


                    }
                }
                status = true;
            }
             
          
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }
            finally
            {
                // Drops the body of the last page loaded.
                currentPage.pageBody = null;
            }
            return status;
        }

        /// <summary>
        /// The function will traverse the B-tree and return the list of the leaf page numbers.
        /// </summary>
        /// <param name="p_intNodeId"></param>
        /// <returns></returns>
        private ArrayList ReadBranchPageAdvance(int p_intNodeId)
        {
            // Depth-first walk from p_intNodeId. If the start page's Flags contain all bits of
            // 2050, the result is just that page; otherwise it is the results gathered through the
            // page's branch records in tag order. A child with bit 1 set or bit 2 clear is
            // recursed into, a child passing the 2050 test is added directly, and any other child
            // is skipped. A child with bits 1, 2 and 2048 set takes the recursive branch, where
            // the call's own 2050 test returns just that page. Exceptions are swallowed, so a
            // failing page yields whatever was collected before it.
            EdbPage pageEntity = new EdbPage(), childPageEntity = new EdbPage();
            ArrayList objPagelst = null;
            ArrayList p_objPgLst = null;
            int nodeId = 1;
            Stream stream = null;
            BinaryReader reader = null;
            byte[] readBytes = null;
            byte[] pageBody = null;

            try
            {
                objPagelst = new ArrayList();
                pageEntity =  m_appVariables.m_objHelper.GetEdbPageInstance(p_intNodeId, m_appVariables);
           
              
                int width = 8;
                short tagFlg = 0;
                short recSize = 0;
                short recFlag = 0;
                readBytes = new byte[4];
                 pageBody = pageEntity.pageBody ;
                 stream = new MemoryStream(pageBody);
                 reader = new BinaryReader(stream);
                
                if ((pageEntity.m_pgHead.Flags & 2050) == 2050)
                {
                    objPagelst.Add(p_intNodeId);
                }
                else
                {
                    // Visits tags 1 to TagMicFree − 1. nodeId and width advance together, so tag n
                    // is read at m_intPgBodySize − 4 − 4n.
                    while (nodeId < pageEntity.m_pgHead.TagMicFree)
                    {

                        reader.BaseStream.Seek(m_appVariables.m_intPgBodySize - width, SeekOrigin.Begin);

                        readBytes = reader.ReadBytes(4);
                        tagFlg = 0;

                        if (EdbTable.ScanPageTag(ref readBytes, out tagFlg, out recFlag, out recSize, m_appVariables.m_intPageSize))
                        {
                            if (tagFlg < m_appVariables.m_intPageSize && tagFlg > 0)
                            {
                                // Stopping here returns the pages gathered so far rather than an
                                // empty list.
                                if (this.m_appVariables.isStopEventRaised)
                                {
                                    break;
                                }
                                BranchRecord branchRecord = this.GetBranchPageRecord(ref pageBody, (int)tagFlg, ref recFlag, recSize);

                                childPageEntity = m_appVariables.m_objHelper.GetEdbPageInstance(branchRecord.m_intChildPgNo, m_appVariables);
                                if ((childPageEntity.m_pgHead.Flags & 1) == 1 ||
                                    (childPageEntity.m_pgHead.Flags & 2) != 2)
                                {
                                    p_objPgLst = ReadBranchPageAdvance(branchRecord.m_intChildPgNo);
                                    // AddRange copies the entries, so clearing p_objPgLst in the
                                    // finally block leaves objPagelst unchanged.
                                    objPagelst.AddRange(p_objPgLst);
                                }
                                else if ((childPageEntity.m_pgHead.Flags & 2050) == 2050)
                                {
                                    objPagelst.Add(branchRecord.m_intChildPgNo);
                                }
                            }
                        }

                        //go to next tag
                        width += 4;
                        nodeId++;

                    }
                }


            }
            catch (Exception)
            {
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }

                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
                if (p_objPgLst != null)
                {
                    p_objPgLst.Clear();
                    p_objPgLst = null;
                }
                pageEntity.pageBody = null;
                childPageEntity.pageBody = null;
                readBytes = null;
                pageBody = null;
            }          
            
            return objPagelst;
        }



        /// <summary>
        /// Like ReadBranchPageAdvance, but it stops at the first run of qualifying pages. On
        /// reaching a page that passes the 2050 test, it collects that page and the pages along its
        /// NextPageNumber chain and sets p_boolisUnwind. Every caller then breaks out of its own
        /// tag loop, so only the leftmost such run is returned. Errors are logged with the page
        /// number, and the partial list is returned.
        /// </summary>
        private ArrayList ReadBranchPage(int p_intNodeId, ref bool p_boolisUnwind)
        {
            ArrayList objPgLst = null;
            
            byte[] readBytes = null;
            int offset;
            short tagFlg = 0;
            short recSize = 0 ;
            short recFlag = 0;
            BranchRecord branchRecord;
            byte[] pageBody = null;
            Stream stream = null;
            BinaryReader reader = null;
            int tagCounter = 1;
            
            try
            {
                objPgLst = new ArrayList();
                EdbPage pageEntiy = m_appVariables.m_objHelper.GetEdbPageInstance(p_intNodeId,m_appVariables);
                offset = 8;
                readBytes = new byte[4];
                pageBody = pageEntiy.pageBody;
                stream = new MemoryStream(pageBody);
                reader = new BinaryReader(stream);
                if ((pageEntiy.m_pgHead.Flags & 2050) == 2050)
                {
                    objPgLst.Add(p_intNodeId);
                    pageEntiy = m_appVariables.m_objHelper.GetEdbPageInstance(p_intNodeId, m_appVariables);
                    // Follows NextPageNumber until it reads 0, adding each next number whenever
                    // the page it comes from passes the 2050 test.
                    while (pageEntiy.m_pgHead.NextPageNumber != 0)
                    {
                        if ((pageEntiy.m_pgHead.Flags & 2050) == 2050)
                        {
                            objPgLst.Add(pageEntiy.m_pgHead.NextPageNumber);

                        }

                        pageEntiy = m_appVariables.m_objHelper.GetEdbPageInstance(pageEntiy.m_pgHead.NextPageNumber,m_appVariables);
                    }
                    p_boolisUnwind = true;
                }
                else
                {
                    while (tagCounter < pageEntiy.m_pgHead.TagMicFree)
                    {
                        reader.BaseStream.Seek(m_appVariables.m_intPgBodySize - offset, SeekOrigin.Begin);
                        readBytes = reader.ReadBytes(4);
                        //Go to last 4 bytes to read the page tag
                        tagFlg = 0;
                        if (EdbTable.ScanPageTag(ref readBytes, out tagFlg, out recFlag, out recSize, m_appVariables.m_intPageSize)) // extract the page tag
                        {
                            if (tagFlg < m_appVariables.m_intPageSize && tagFlg > 0)
                            {
                                branchRecord = this.GetBranchPageRecord(ref pageBody, (int)tagFlg, ref recFlag, recSize);
                                EdbPage childPageEntity = m_appVariables.m_objHelper.GetEdbPageInstance(branchRecord.m_intChildPgNo,m_appVariables);

                                if ((childPageEntity.m_pgHead.Flags & 1) == 1 || (childPageEntity.m_pgHead.Flags & 2) != 2)
                                {
                                    ArrayList pglst = this.ReadBranchPage(branchRecord.m_intChildPgNo, ref p_boolisUnwind);
                                    objPgLst.AddRange(pglst);
                                    // A run already collected further down stops this level too,
                                    // and the flag propagates upward through every caller.
                                    if (p_boolisUnwind)
                                    {
                                        break;
                                    }


                                }
                                else if ((childPageEntity.m_pgHead.Flags & 2050) == 2050)
                                {
                                    objPgLst.Add(branchRecord.m_intChildPgNo);
                                    childPageEntity = m_appVariables.m_objHelper.GetEdbPageInstance(branchRecord.m_intChildPgNo, m_appVariables);
                                    EdbEngine.ObjectHolder.m_objLogFile.Info("Child " + branchRecord.m_intChildPgNo.ToString());
                                    // Here a next number is added only when the current page
                                    // passes the 2050 test and the number is not already listed;
                                    // the walk still continues until NextPageNumber is 0.
                                    while (childPageEntity.m_pgHead.NextPageNumber !=0 )
                                    {
                                        if ((childPageEntity.m_pgHead.Flags & 2050) == 2050 &&
                                            !objPgLst.Contains(childPageEntity.m_pgHead.NextPageNumber))
                                        {
                                            objPgLst.Add(childPageEntity.m_pgHead.NextPageNumber);

                                        }

                                        childPageEntity = m_appVariables.m_objHelper.GetEdbPageInstance(childPageEntity.m_pgHead.NextPageNumber,m_appVariables);
                                    }
                                    p_boolisUnwind = true;
                                    break;

                                }



                            }

                        }
                        offset += 4;
                        tagCounter++;
                    }
                }
            }
            catch (EdbException exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message + "at page : " + p_intNodeId.ToString());
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());

            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error("Error occurred while reading branch page : " + p_intNodeId.ToString());
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);

            }
            finally
            {
                readBytes = null;
                pageBody = null;
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
               
                
            }
            return objPgLst;
        }

        /// <summary>
        /// Decodes one branch record at p_intRecOffset: an optional 2-byte common key size, present
        /// when flag bit 0x4 is set; a 2-byte local key size; that many key bytes; then a 4-byte
        /// little-endian child page number. Both sizes keep only their low 13 bits. For example,
        /// without bit 0x4 the bytes 03 E0 0A 1B 2C 07 00 00 00 give a raw size of 0xE003, which
        /// masks to 3, then key "0A1B2C" and child 7. Any read error is rethrown as EdbException
        /// 0xE0000005 with the offset.
        /// </summary>
        private BranchRecord GetBranchPageRecord(ref byte[] p_btPageBody, int p_intRecOffset, ref short p_i16TagFlg , short p_i16Size)
        {
            Stream memStrm = null;
            BinaryReader binReader = null;
            BranchRecord branchRec = null;
            byte[] keyBytes = null;

            try
            {
                memStrm = new MemoryStream(p_btPageBody);
                binReader = new BinaryReader(memStrm);
                branchRec = new BranchRecord();
                binReader.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);
                // For 32768- and 16384-byte pages, the flag comes from the record's first ushort
                // via GetPageTagFlag and replaces the caller's value through ref. The position
                // then steps back 2 bytes so that the same ushort is read again below as a key
                // size.
                if(this.m_appVariables.m_intPageSize == 32768 || this.m_appVariables.m_intPageSize == 16384)
                {
                   ushort tagFlagOffset = binReader.ReadUInt16();
                   p_i16TagFlg = (short)EdbTable.GetPageTagFlag(ref tagFlagOffset);
                   binReader.BaseStream.Position = binReader.BaseStream.Position - 2;
                
                }
                if ((short)(p_i16TagFlg & 0x4) == 0x4)
                {
                    branchRec.m_ui16CommonPgKeySize = (ushort)((binReader.ReadUInt16()) & 0x1FFF);
                }


                // Mask the most significant 3 bits of unsigned short
                branchRec.m_ui16LocalPgKeySz = (ushort)((binReader.ReadUInt16()) & 0x1FFF);
                
                //Instantiate the byte array with local page size
                keyBytes = new byte[branchRec.m_ui16LocalPgKeySz];
                //load the key that is in bytes. will be converted to string later
                keyBytes = binReader.ReadBytes(branchRec.m_ui16LocalPgKeySz);
                // BitConverter gives "0A-1B-2C"; removing the dashes leaves the uppercase hex form
                // that SearchLeafPage joins and compares.
                branchRec.m_strLocalPgKey = BitConverter.ToString(keyBytes);
                branchRec.m_strLocalPgKey = branchRec.m_strLocalPgKey.Replace("-", "");
                
                // read Child page number
                branchRec.m_intChildPgNo = binReader.ReadInt32();
            }
            catch (Exception ex)
            {
                throw new EdbException(0xE0000005u,
                    "Error occurred while reading branch record offset : " + p_intRecOffset +
                    Environment.NewLine + "Error: "  + ex.Message);
            }
            finally
            {
                if (keyBytes != null)
                {
                    keyBytes = null;
                }
                if (memStrm != null)
                {
                    memStrm.Close();
                    memStrm = null;
                }
                if (binReader != null)
                {
                    binReader.Close();
                    binReader = null;
                }
               
            }

            return branchRec;
        }

        /// <summary>
        /// Returns a fresh EdbPage without reading p_intPgNum; the methods in this class load pages
        /// through m_appVariables.m_objHelper.GetEdbPageInstance instead.
        /// </summary>
        private EdbPage GetEdbPageInstance(int p_intPgNum)
        {

            return new EdbPage();

        }

        

        /// <summary>
        /// Descends from p_intBranchPgNo toward the page a hex search key leads to and returns its
        /// number. It returns 0 when no record matches, when the page has more than 7000 tags, on
        /// the stop event, on a tag offset at or beyond the page size, or on an error. A page
        /// passing the 2050 test is itself the answer. Otherwise tag 0 supplies the common key
        /// prefix and tags 1 onward are branch records. The first record for which
        /// IsSearchKeyGreaterThanLocalPageKey returns true is followed recursively, and a keyless
        /// last record is followed unconditionally.
        /// </summary>
        internal int SearchLeafPage(int p_intBranchPgNo, ref string p_strSearchKey)
        {
            int leafPgNo = 0;
            int tagCounter = 0;
            // Offset starts at 4 because this loop also reads tag 0; tag n sits at m_intPgBodySize
            // − 4 − 4n, so tag 2 is at m_intPgBodySize − 12.
            int offset = 4;
            byte[] readBytes = null;
            byte[] pageBody = null;
            Stream memStrm = null;
            BinaryReader binReader = null;
            try
            {
                EdbPage pageEntity = m_appVariables.m_objHelper.GetEdbPageInstance(p_intBranchPgNo, m_appVariables);
                if (pageEntity.m_pgHead.TagMicFree > 7000)
                {
                    return leafPgNo;
                }

                string commPgKey = "";
               
                short tagFlg = 0;
                short size = 0;
                short recFlag = 0;
                readBytes = new byte[4];
                pageBody = pageEntity.pageBody;
                memStrm = new MemoryStream(pageBody);
                binReader = new BinaryReader(memStrm);
                EdbEngine.ObjectHolder.m_objLogFile.Info("In Search Leaf " + pageEntity.m_pgHead.TagMicFree.ToString());
                if ((pageEntity.m_pgHead.Flags & 2050) == 2050)
                {
                    EdbEngine.ObjectHolder.m_objLogFile.Info("In Search Leaf 1 " + pageEntity.m_pgHead.TagMicFree.ToString());
                    leafPgNo = p_intBranchPgNo;
                }
                else
                {
                    while (tagCounter < pageEntity.m_pgHead.TagMicFree)
                    {
                        EdbEngine.ObjectHolder.m_objLogFile.Info("In Search Leaf 2 " + tagCounter.ToString() + " " + pageEntity.m_pgHead.TagMicFree.ToString());
                        if (this.m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        binReader.BaseStream.Seek(m_appVariables.m_intPgBodySize - offset, SeekOrigin.Begin);
                        readBytes = binReader.ReadBytes(4);
                        if (EdbTable.ScanPageTag(ref readBytes, out tagFlg, out recFlag, out size, m_appVariables.m_intPageSize))
                        {
                            if (tagFlg >= this.m_appVariables.m_intPageSize)
                            {
                                break;
                            }
                            BranchRecord branchRecord = null;
                            // When Flags bit 1 is set, tag 0 is not decoded and commPgKey stays
                            // empty, so full keys are made of local keys alone.
                            if (tagCounter == 0 )
                            {
                                if ((pageEntity.m_pgHead.Flags & 1) != 1)
                                {
                                    commPgKey = this.GetCommonPageKey(ref pageBody, (int)tagFlg, recFlag, size);
                                }
                            }
                            else
                            {
                                string fullKey = "";
                                branchRecord = this.GetBranchPageRecord(ref pageBody, (int)tagFlg, ref recFlag, size);
                                // An empty local key in the final tag is descended into without
                                // any key comparison.
                                if (branchRecord.m_strLocalPgKey == "" && tagCounter == pageEntity.m_pgHead.TagMicFree - 1)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Info("**************Key Less entry**********");
                                    leafPgNo = this.SearchLeafPage(branchRecord.m_intChildPgNo, ref  p_strSearchKey);
                                    break;
                                }
                                // recFlag may have just been replaced by GetBranchPageRecord for
                                // 32K and 16K pages. The common size counts bytes, and the hex
                                // string uses two characters per byte, so a size of 3 takes the
                                // first 6 characters of commPgKey.
                                if ((recFlag & 0x4) == 0x4)
                                {
                                    fullKey = commPgKey.Substring(0, branchRecord.m_ui16CommonPgKeySize * 2);
                                }
                                fullKey += branchRecord.m_strLocalPgKey;
                                try
                                {
                                    if (IsSearchKeyGreaterThanLocalPageKey(p_strSearchKey, fullKey) && branchRecord.m_intChildPgNo > 0)
                                    {
                                        leafPgNo = this.SearchLeafPage(branchRecord.m_intChildPgNo, ref  p_strSearchKey);
                                        break;
                                    }
                                }
                                catch (EdbException exp)
                                {
                                    EdbEngine.ObjectHolder.m_objLogFile.Error(exp.m_strErrorMsg);
                                    EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                                }
                                
                            }
                        }
                        tagCounter++;
                        offset += 4;
                    }
                }


            }
            catch (EdbException exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.m_uintErrorCode.ToString() + " : " + exp.m_strErrorMsg + " Page No :" + p_intBranchPgNo.ToString());
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());

            }
            catch (Exception exp)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(exp.StackTrace);

            }
            finally
            {
                readBytes = null;
                pageBody = null;
                if (binReader != null)
                {
                    binReader.Close();
                    binReader = null;
                }
                if (memStrm != null)
                {
                    memStrm.Close();
                    memStrm = null;
                }

            }
            return leafPgNo;
        }

        /// <summary>
        /// Returns true when the page key, read as a hexadecimal integer, is strictly greater than
        /// the search key after both have been right-padded with '0' to the same length. Equal keys
        /// return false and are only logged. IntX is an arbitrary-precision integer, so long keys
        /// compare without overflow. A key that is not valid hex makes Parse throw, and the error
        /// is rethrown as EdbException 0xE0000007 carrying both padded keys.
        /// </summary>
        private bool IsSearchKeyGreaterThanLocalPageKey(string p_strIndexKey, string p_strLocalPgKey)
        {
            bool retVal = false;
            IntX id;
            IntX local;
            try
            {
                // Right-padding the shorter key with zeros makes the numeric comparison run
                // digit by digit from the left. Search "0A1B2C" against page key "0A1C" compares
                // 0x0A1C00 with 0x0A1B2C and gives true.
                if (p_strLocalPgKey.Length < p_strIndexKey.Length)
                {
                    for (; p_strLocalPgKey.Length != p_strIndexKey.Length; p_strLocalPgKey += "0")
                    {
                        
                    }
                }
                else if (p_strIndexKey.Length < p_strLocalPgKey.Length)
                {
                    p_strIndexKey = p_strIndexKey.PadRight(p_strLocalPgKey.Length, '0');
                }
                id = IntX.Parse(p_strIndexKey, 16);
                local = IntX.Parse(p_strLocalPgKey, 16);

                if (local == id)
                {
                    EdbEngine.ObjectHolder.m_objLogFile.Info("Keys are equal!!");
                }
                if (local > id)
                {
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
            }
            catch (Exception exp)
            {
                throw new EdbException(0xE0000007u,
                    "Error occurred while comparing keys : Idx key - " + p_strIndexKey
                    + " Local Key - " + p_strLocalPgKey
                    + Environment.NewLine + exp.Message);

            }
            return retVal;
        }

        /// <summary>
        /// Reads p_i16Size bytes at p_intRecOffset and returns them as an uppercase hex string
        /// without dashes; SearchLeafPage takes a prefix of this string for each record's full key.
        /// Near the end of the body, ReadBytes returns fewer bytes and so a shorter key. Errors are
        /// rethrown as EdbException 0xE0000006.
        /// </summary>
        internal string GetCommonPageKey(ref byte[] p_btPageBody, int p_intRecOffset,
            short p_i16TagFlg, short p_i16Size)
        {
            BinaryReader reader = null;
            string keyString = null;
            try
            {
                byte[] btCommKeyData;
                reader = new BinaryReader(new MemoryStream(p_btPageBody));
                reader.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);
                
                btCommKeyData = new byte[p_i16Size];
                //fill the byte array
                btCommKeyData = reader.ReadBytes(p_i16Size);
                //Convert byte array to hex string
                keyString = BitConverter.ToString(btCommKeyData);
                //Replace -
                keyString = keyString.Replace("-", "");
            }
            catch (Exception)
            {
                throw new EdbException(0xE0000006u,
                    "Error occurred while reading common page key.");
            }
            finally
            {
                reader.Close();
            }

            return keyString;
        }
    }
   
}
