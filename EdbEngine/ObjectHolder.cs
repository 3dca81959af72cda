/*
 * Wraps the objects through which a data source is read: an OLE DB command and connection pair, a
 * plain file stream, an EWF image stream and a VMDK reader. The EWF and VMDK holders open their
 * source as soon as they are built from a path. The other holders start empty, and their fields
 * are filled from outside.
 */
namespace EdbEngine {
    using System;





    using System.Data.OleDb;

    using System.IO;

    using log4net;



    [Serializable]

    class OleDbObjects

    {

        internal OleDbObjects()

        {

            this.m_objCommand = null;

            this.m_objConnection = null;

        }

        internal OleDbObjects(OleDbObjects p_objToCopy)

        {

            this.m_objCommand = null;

            this.m_objConnection = null;



            // Only the two references are copied, so the new holder and p_objToCopy share the same
            // command and connection objects, and closing one closes it for both.
            this.m_objCommand = p_objToCopy.m_objCommand;

            this.m_objConnection = p_objToCopy.m_objConnection;

        }

        internal System.Data.OleDb.OleDbCommand m_objCommand;

        internal System.Data.OleDb.OleDbConnection m_objConnection;

    }



    [Serializable]

    class DbObjects

    {



    }



    /// <summary>

    /// Stream Object.

    /// </summary>

    [Serializable]

    class StreamObject

    {

        internal StreamObject()

        {

            this.m_objFileStream = null;



        }

        internal System.IO.FileStream m_objFileStream;

    }



    class E01StreamObject



    {

        /// <summary>

        /// Initializes the object.

        /// </summary>

        /// <param name="p_strEdbPath">Path of the EWF image</param>

        internal E01StreamObject(string p_strEdbPath)

        {

            m_objEWFStream = null;

            m_objEWFReader = null;

            m_objEWFSEgProvider = null;

            // The three objects are built in sequence: the segment provider is handed to the image
            // reader, and the reader is handed to the stream.
            m_objEWFSEgProvider = new NPS.Libewfcs.EWFSegmentFileStreamProvider();

            this.m_objEWFReader = new NPS.Libewfcs.EWFImageReader(m_objEWFSEgProvider, p_strEdbPath);

            // Adler-32 checksum checks on image chunks are switched off before the stream starts
            // reading.
            m_objEWFReader.DisableAdler32Validation = true;

            m_objEWFStream = new NPS.Libewfcs.StreamService.EWFImageStream(this.m_objEWFReader);

        }

        internal NPS.Libewfcs.StreamService.EWFImageStream m_objEWFStream;

        internal NPS.Libewfcs.EWFImageReader m_objEWFReader;

        internal NPS.Libewfcs.EWFSegmentFileStreamProvider m_objEWFSEgProvider;

    }



    /// <summary>

    /// Vmdk Stream Object.

    /// </summary>

    [Serializable]

    class VMDKStreamObject

    {

        internal VMDKStreamObject()

        {

            this.f_objVMDKStm = null;



        }



        internal VMDKStreamObject(string p_strPath)

        {

            // The reader is opened from the path at construction; the parameterless constructor
            // leaves it null.
            f_objVMDKStm = new VMDKStreamReader.VMDKStreamReader(p_strPath);

        }



        internal VMDKStreamReader.VMDKStreamReader f_objVMDKStm;

    }



}
