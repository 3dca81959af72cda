/*
 * Writes an attachment's bytes into a "Temp" folder beside the running assembly and returns the
 * path it wrote to. The file name comes from the attachment's FileName, or else its DisplayName,
 * with any directory part removed by Path.GetFileName. Errors are logged and not rethrown.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Logger;
using TORTEZA.DalvoNix;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string SaveAttachToFile(string attachSavePath, Attachment attach)
        {
            var executableLocation = string.Empty;
            var savePath = string.Empty;
            try
            {
                executableLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                executableLocation = Path.Combine(executableLocation, "Temp");

                if (!Directory.Exists(executableLocation))
                {
                    Directory.CreateDirectory(executableLocation);
                  }

                if (!string.IsNullOrEmpty(attach.FileName))
                {
                    savePath = attach.FileName;
                }
                else if (!string.IsNullOrEmpty(attach.DisplayName))
                {
                    savePath = attach.DisplayName;
                }
                // If both names are empty, savePath stays empty and this resolves to the Temp
                // folder itself, so the write below throws and is logged.
                attachSavePath = Path.Combine(executableLocation, Path.GetFileName(savePath));

                // Save attachment to disk
                File.WriteAllBytes(attachSavePath, attach.AsArray);
            }
            catch (Exception e)
            {
                m_objLogFile.LogInformation(e.Message);
                m_objLogFile.LogInformation(e.StackTrace);
            }
            // After a failure, this is the incoming argument if the error came before the combine
            // above, otherwise the combined path that was not written.
            return attachSavePath;
        }

    }
}
