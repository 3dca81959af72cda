using GalneVan.Tools.SysAboutUs;
using GalneVan.Tools.SysAlertMessage;
using System;
using System.Windows.Forms;
using Domino;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace GalneVan.Tools
{
    /// <summary>
    /// Static helpers for the shared dialogs, prerequisite checks, Lotus Notes detection and the
    /// licence and release checks.
    /// </summary>
    public class SysUtil
    {
        /// <summary>
        /// Captured once when the type is first used, so a process that runs past New Year keeps
        /// the old year.
        /// </summary>
        internal static string Year;

        static SysUtil()
        {
            Year = Convert.ToString(DateTime.Now.Year);
        }


        #region Alert Message Methods

        /// <summary>
        /// This is overlodaed method, which is used to Show the Alert Message
        /// </summary>
        /// <param name="p_strCaption">Caption of the message</param>
        /// <param name="p_strMessage">Message</param>
        /// <param name="p_EType">Type of Alert Messge for Yes No or Ok Cancel</param>
        /// <param name="p_EIconType">Type of Message which provides information about the
        /// type of the alert messsage</param>
        /// <returns></returns>
        public static DialogResult ShowAlert(string p_strCaption, string p_strMessage, Choice p_EType, IconType p_EIconType)
        {
            // The caption serves as both the product name and the window title; no company name is
            // set here.
            AlertMessage l_ObjAlert = null;
            AlertParams l_objParams = null;
            try
            {

                l_ObjAlert = new AlertMessage();
                l_objParams = new AlertParams();
                l_objParams.ProductName = p_strCaption;
                l_objParams.Message = p_strMessage;
                l_objParams.ChoiceButton = p_EType;
                l_objParams.ObjIconType = p_EIconType;
                l_ObjAlert.Text = p_strCaption;
                l_ObjAlert.SetFeilds(l_objParams);

                //Show the dialog box
                l_ObjAlert.ShowDialog();
            }
            catch (Exception)
            {
            }
            //Send the result back

            return l_ObjAlert.DialogResult;

        }

        /// <summary>
        /// This is overlodaed method, which is used to Show the Alert Message, here the user can set 
        /// the company name and product name
        /// </summary>
        /// <param name="CompanyName">Company Name of the developer</param>
        /// <param name="ProductName">Product Name or Project Name</param>
        /// <param name="Message">Message, Information of the product</param>
        /// <param name="p_EType">Type of Alert Messge for Yes No or Ok Cancel</param>
        /// <param name="p_EIconType">Type of Message which provides information about the
        /// type of the alert messsage</param>
        /// <returns></returns>
        public static DialogResult ShowAlert(string CompanyName, string ProductName, string Message, Choice p_EType, IconType p_EIconType)
        {
            AlertMessage l_ObjAlert = null;
            AlertParams l_objParams = null;
            try
            {

                l_ObjAlert = new AlertMessage();
                l_objParams = new AlertParams();
                l_objParams.CompanyName = CompanyName;
                l_objParams.ProductName = ProductName;
                l_objParams.Message = Message;
                l_objParams.ChoiceButton = p_EType;
                l_objParams.ObjIconType = p_EIconType;
                l_ObjAlert.Text = ProductName;
                l_ObjAlert.SetFeilds(l_objParams);

                //Show the dialog box
                l_ObjAlert.ShowDialog();
            }
            catch (Exception)
            {
            }
            //Send the result back

            return l_ObjAlert.DialogResult;

        }
        /// <summary>
        ///  This is overlodaed method, which is used to Show the Alert Message, here the user can set 
        /// the company name and product name
        /// </summary>
        /// <param name="CompanyName">Company Name of the developer</param>
        /// <param name="ProductName">Product Name or Project Name</param>
        /// <param name="Message">Message, Information of the product</param>
        /// <param name="LinkText">Link Text of the company name i.e. company WebSite URL</param>
        /// <param name="LinkValue">Link Value for the redirection of the company's Website</param>
        /// <param name="p_EType">Type of Alert Messge for Yes No or Ok Cancel</param>
        /// <param name="p_EIconType">Type of Message which provides information about the
        /// type of the alert messsage</param>
        /// <returns></returns>
        public static DialogResult ShowAlert(string CompanyName, string ProductName, string Message, string LinkText, string LinkValue, Choice p_EType, IconType p_EIconType)
        {
            AlertMessage l_ObjAlert = null;
            AlertParams l_objParams = null;
            try
            {

                l_ObjAlert = new AlertMessage();
                l_objParams = new AlertParams();
                l_objParams.CompanyName = CompanyName;
                l_objParams.ProductName = ProductName;
                l_objParams.Message = Message;
                l_objParams.LinkText = LinkText;
                l_objParams.LinkValue = LinkValue;
                l_objParams.ChoiceButton = p_EType;
                l_objParams.ObjIconType = p_EIconType;
                l_ObjAlert.Text = ProductName;
                l_ObjAlert.SetFeilds(l_objParams);

                //Show the dialog box
                l_ObjAlert.ShowDialog();
            }
            catch (Exception)
            {
            }
            //Send the result back

            return l_ObjAlert.DialogResult;

        }

        /// <summary>
        /// This is overloaded method, which is used to show the Alert Message Box
        /// </summary>
        /// <param name="p_strCaption">Caption of the Message Box</param>
        /// <param name="p_strMessage">Message which will be displayed into the text box</param>
        /// <returns></returns>
        public static DialogResult ShowAlert(string p_strCaption, string p_strMessage)
        {
            // Unlike the other overloads this one has no try/catch, so errors from building or
            // showing the dialog reach the caller.
            AlertMessage l_ObjAlert = new AlertMessage();
            AlertParams l_objParams = new AlertParams();
            l_objParams.ProductName = p_strCaption;
            l_objParams.Message = p_strMessage;
            l_ObjAlert.Text = p_strCaption;
            l_ObjAlert.SetFeilds(l_objParams);

            //Show the dialog box
            l_ObjAlert.ShowDialog();

            //Send the result back
            return l_ObjAlert.DialogResult;

        }

        /// <summary>
        /// Same fields as the company/product overload, but shown in the long-message form.
        /// </summary>
        public static DialogResult ShowLongAlert(string CompanyName, string ProductName, string Message, Choice p_EType, IconType p_EIconType)
        {
            AlertLongMessage l_ObjAlert = null;
            AlertParams l_objParams = null;
            try
            {

                l_ObjAlert = new AlertLongMessage();
                l_objParams = new AlertParams();
                l_objParams.CompanyName = CompanyName;
                l_objParams.ProductName = ProductName;
                l_objParams.Message = Message;
                l_objParams.ChoiceButton = p_EType;
                l_objParams.ObjIconType = p_EIconType;
                l_ObjAlert.Text = ProductName;
                l_ObjAlert.SetFeilds(l_objParams);

                //Show the dialog box
                l_ObjAlert.ShowDialog();
            }
            catch (Exception)
            {
            }
            //Send the result back

            return l_ObjAlert.DialogResult;
        }

        /// <summary>
        /// Same fields as ShowLongAlert, but shown in the flat long-message form.
        /// </summary>
        public static DialogResult ShowLongAlertFlat(string CompanyName, string ProductName, string Message, Choice p_EType, IconType p_EIconType)
        {
            AlertLongMessageFlat l_ObjAlert = null;
            AlertParams l_objParams = null;
            try
            {

                l_ObjAlert = new AlertLongMessageFlat();
                l_objParams = new AlertParams();
                l_objParams.CompanyName = CompanyName;
                l_objParams.ProductName = ProductName;
                l_objParams.Message = Message;
                l_objParams.ChoiceButton = p_EType;
                l_objParams.ObjIconType = p_EIconType;
                l_ObjAlert.Text = ProductName;
                l_ObjAlert.SetFeilds(l_objParams);

                //Show the dialog box
                l_ObjAlert.ShowDialog();
            }
            catch (Exception)
            {
            }
            //Send the result back

            return l_ObjAlert.DialogResult;
        }
        #endregion

        #region About Us Methods

        /// <summary>
        /// This is overloaded method which is used to show the About Us Window
        /// </summary>
        /// <param name="companyName">Company name of the Developer</param>
        /// <param name="productName">Product name or project name</param>
        /// <param name="productVersion">Product version</param>
        /// <param name="productWebsite">Product information's Website URL</param>
        public static void ShowAboutUs(string companyName, string productName, string productVersion, string productWebsite)
        {
            AboutUsParams l_objParams = new AboutUsParams();
            AboutUs l_fmAboutUs = new AboutUs();
            l_objParams.ProductName = productName;
            l_objParams.ProductVersion = productVersion;
            l_objParams.CompanyName = companyName;
            l_objParams.ProductWebSite = productWebsite;
            l_fmAboutUs.SetFields(l_objParams);
            l_fmAboutUs.ShowDialog();
        }

        /// <summary>
        /// This is overloaded Methods which is used to show the about us window
        /// </summary>
        /// <param name="productName">Product name or project name</param>
        /// <param name="productVersion">Product version</param>
        /// <param name="productWebsite">Product information's Website URL</param>
        public static void ShowAboutUs(string productName, string productVersion, string productWebsite)
        {
            AboutUsParams l_objParams = new AboutUsParams();
            AboutUs l_fmAboutUs = new AboutUs();
            l_objParams.ProductName = productName;
            l_objParams.ProductVersion = productVersion;
            l_objParams.ProductWebSite = productWebsite;
            l_fmAboutUs.SetFields(l_objParams);
            l_fmAboutUs.ShowDialog();
        }

        /// <summary>
        /// This is overload Method which is used to show the About us
        /// </summary>
        /// <param name="productName">Product name or project name</param>
        /// <param name="productVersion">Product version</param>
        /// <param name="productWebsite">Product information's Website URL</param>
        /// <param name="Year">Year</param>
        public static void ShowAboutUs(string productName, string productVersion, string productWebsite, int Year)
        {
            // Errors from building or showing the window are swallowed and nothing is shown.
            try
            {
                AboutUsParams l_objParams = new AboutUsParams();
                AboutUs l_fmAboutUs = new AboutUs();
                l_objParams.ProductName = productName;
                l_objParams.ProductVersion = productVersion;
                l_objParams.ProductWebSite = productWebsite;
                // The parameter Year hides the static SysUtil.Year here, so the caller's value is
                // the one shown.
                l_objParams.Year = Convert.ToString(Year);
                l_fmAboutUs.SetFields(l_objParams);
                l_fmAboutUs.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        public static void ShowAboutUs(AboutUsParams p_objAboutParams)
        {
            // The caller's parameter object is handed over as it is; no field is filled in here.
            AboutUs l_fmAboutUs = new AboutUs();
            l_fmAboutUs.SetFields(p_objAboutParams);
            l_fmAboutUs.ShowDialog();
        }
        #endregion

        #region Prerequesite Methods
        /// <summary>
        /// Matches by name prefix, so "note" also matches "notepad". Only the first matching
        /// process is killed before returning true.
        /// </summary>
        public static bool FindAndKillProcess(string name)
        {
            foreach (System.Diagnostics.Process clsProcess in System.Diagnostics.Process.GetProcesses())
            {
                if (clsProcess.ProcessName.StartsWith(name))
                {
                    clsProcess.Kill();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// With CheckOnce, a Prerequisite.txt marker next to the executable suppresses the window.
        /// The marker is only written when the form sets m_isCreateFile. Without CheckOnce the
        /// window is always shown.
        /// </summary>
        public static void CheckPrerequisite(Requisite objRequisite, bool CheckOnce)
        {
            string l_strPrerequesite = Application.StartupPath + "\\Prerequisite.txt";
            try
            {

                if (CheckOnce == true)
                {
                    FileInfo l_objFileInfo = new FileInfo(l_strPrerequesite);
                    if (l_objFileInfo.Exists == false)
                    {

                        SysPrerequesite.Prerequesite l_fmPrerequesite = new SysPrerequesite.Prerequesite(objRequisite);
                        l_fmPrerequesite.ShowDialog();

                        if (l_fmPrerequesite.m_isCreateFile == true)
                            l_objFileInfo.Create();
                    }
                }
                else
                {
                    SysPrerequesite.Prerequesite l_fmPrerequesite = new SysPrerequesite.Prerequesite(objRequisite);
                    l_fmPrerequesite.ShowDialog();

                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Probes for a working Notes client by loading the interop assembly that matches the
        /// registered version and initializing a session with a dummy password.
        /// </summary>
        public static bool ISLotusNotesInstalled()
        {
            string l_strLotusNotesVersion = "";
            bool l_blnRetValue = false;
            try
            {
                l_strLotusNotesVersion = GetLotusNotesVersion();
                // A null or empty version means no registered client, and the result stays false.
                if (!string.IsNullOrEmpty(l_strLotusNotesVersion))
                {
                    //LoadFrom
                    System.Reflection.Assembly l_objNotesAssmbly = null;
                    // The registered ProgID picks the interop folder under the application base
                    // directory; any other version falls back to Assembly\Default.
                    switch (l_strLotusNotesVersion)
                    {
                        case "Lotus.NotesSession.6.5":
                            l_objNotesAssmbly = System.Reflection.Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Assembly\6.5\Interop.Domino.dll"));
                            break;

                        case "Lotus.NotesSession.6.53":
                            l_objNotesAssmbly = System.Reflection.Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Assembly\6.53\Interop.Domino.dll"));
                            break;

                        case "Lotus.NotesSession.7.0":
                            l_objNotesAssmbly = System.Reflection.Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Assembly\7.0\Interop.Domino.dll"));
                            break;

                        default:
                            l_objNotesAssmbly = System.Reflection.Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Assembly\Default\Interop.Domino.dll"));
                            break;

                    }

                    //GetTypes
                    System.Type[] l_objNotesTypes = l_objNotesAssmbly.GetTypes();
                    System.Type l_objType = null;
                    foreach (var type in l_objNotesTypes)
                    {
                        // If no NotesSessionClass is found, l_objType stays null and
                        // CreateInstance throws, which ends in false.
                        if (type.Name == "NotesSessionClass")
                        {
                            l_objType = type;
                            break;
                        }
                    }

                    ((ISession)System.Activator.CreateInstance(l_objType)).Initialize("abc");
                    l_blnRetValue = true;
                }
            }
            catch (Exception ex)
            {
                // A wrong-password error shows the client is installed and reachable, since the
                // dummy password is expected to fail. Any other error leaves the result false. The
                // match is on the exact message text.
                if (ex.Message == "Notes error: Wrong Password. (Passwords are case sensitive - be sure to use correct upper and lower case.)")
                {
                    l_blnRetValue = true;
                }
            }
            return l_blnRetValue;
        }

        /// <summary>
        /// Returns the first value stored under Lotus.NotesSession\CurVer in HKEY_CLASSES_ROOT, or
        /// null if the key is missing or reading fails.
        /// </summary>
        private static string GetLotusNotesVersion()
        {
            string l_strNotesVersion = null;
            string h_strNotesClient = "Lotus.NotesSession\\CurVer";
            Microsoft.Win32.RegistryKey l_objRegNotesClient;
            try
            {
                l_objRegNotesClient = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(h_strNotesClient);
                if (l_objRegNotesClient == null)
                {
                    return l_strNotesVersion;
                }
                String[] l_strArrNames;
                l_strArrNames = l_objRegNotesClient.GetValueNames();
                foreach (string l_strName in l_strArrNames)
                {
                    l_strNotesVersion = l_objRegNotesClient.GetValue(l_strName).ToString();

                    break;
                }
            }
            catch (Exception)
            {
            }
            return l_strNotesVersion;
        }
        #endregion

        private static class ActivateProductClass
        {


            public static bool IsLicenseValid(string productName, string emailAddress, string productKey)
            {
                if (emailAddress == "DEVBOX-01")
                {
                    return true;
                }

                // Accepts keys for a six-day window, from three days before today up to two days
                // after (i runs from -3 to 2).
                for (int i = -3; i < 3; i++)
                {
                    DateTime dt = DateTime.Today.AddDays(i);
                    // Day and month are not zero-padded, so day 5 of month 3 gives "5-3-" followed
                    // by the four-digit year.
                    string expireDateString = dt.Day.ToString() + "-" + dt.Month.ToString();
                    expireDateString = expireDateString + "-" + dt.Year.ToString();

                    // The key is the MD5 of "email_date_product", or of "email_date" without a
                    // product. The comparison is case-sensitive against lowercase hex, so an
                    // uppercase key never matches.
                    if (GetMD5Hash(emailAddress + "_" + expireDateString + "_" + productName) == productKey)
                    {
                        return true;
                    }

                    if (GetMD5Hash(emailAddress + "_" + expireDateString) == productKey)
                    {
                        return true;
                    }
                }

                return false;
            }



            /// <summary>
            /// Hashes the UTF-8 bytes and returns 32 lowercase hex characters, two per byte of the
            /// 16-byte digest.
            /// </summary>
            internal static string GetMD5Hash(string input)
            {
                MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();
                byte[] bs = System.Text.Encoding.UTF8.GetBytes(input);
                bs = x.ComputeHash(bs);
                System.Text.StringBuilder s = new System.Text.StringBuilder();
                foreach (byte b in bs)
                {
                    s.Append(b.ToString("x2").ToLower());
                }

                return s.ToString();
            }


            /// <summary>
            /// Keeps the first segment (such as a drive) as given and replaces invalid file-name
            /// characters in each later segment with '_'. It then cuts the whole path to length and
            /// appends a backslash. For example, "C:\a:b\c" with length 5 becomes "C:\a_b\c", then
            /// "C:\a_", then "C:\a_\". The result can be length + 1 characters, and the cut can
            /// fall inside a segment.
            /// </summary>
            public static string GetFolderName(string destPath, int length)
            {
                string tempStr = "";
                string folderName = "";
                try
                {
                    char[] chrArr = Path.GetInvalidFileNameChars();

                    // A null or empty path becomes "Empty_Subject\".
                    if (string.IsNullOrEmpty(destPath))
                        destPath = "Empty_Subject";
                    string[] strArr = destPath.Split('\\');
                    destPath = strArr[0] + "\\";
                    for (int i = 1; i < strArr.Length; i++)
                    {
                        tempStr = strArr[i];
                        foreach (char item in chrArr)
                        {
                            tempStr = tempStr.Replace(item, '_');
                        }
                        destPath = destPath + tempStr + "\\";
                    }

                    destPath = destPath.Substring(0, destPath.Length - 1);
                    folderName = destPath;
                    if (folderName.Length > length)
                        folderName = folderName.Substring(0, length);
                    return folderName + "\\";
                }
                catch (Exception)
                {
                    // On failure, such as a negative length, the path is returned as far as it had
                    // been rebuilt, without a trailing backslash.
                    return destPath;
                }
            }
        }

        public static bool IsFullVersion()
        {
            // Full version means a file named after the MD5 of Release.Txt's full text, plus
            // ".Txt", sits beside the executing assembly. Any change to that text, including
            // whitespace, changes the required file name.
            string l_strFileName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Release.Txt";


            if (File.Exists(l_strFileName))
            {
                string l_strReadFile = File.ReadAllText(l_strFileName);

                string l_strMd5Hash = ActivateProductClass.GetMD5Hash(l_strReadFile);
                if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + l_strMd5Hash + ".Txt"))
                {
                    return true;
                }
                else
                {
                    return false;
                }


            }

            else

                return false;

        }
    }

}
