/*
 * Abstract base for presenters that turn an object into view details and hand the result to
 * whoever subscribes to OnLoadViewDetails. A subclass supplies InitViewDetails. GetViewDetails
 * calls the worker's DoWork handler directly, so that handler, InitViewDetails and the completion
 * handler all run in order on the caller's thread. The protected m_ methods raise the matching
 * events and return a default when no one has subscribed. Most of them catch a handler's
 * exception, log it under the class name and return that default. getCharSet reads the charset
 * value out of an HTML body.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using GalneVan.Tools.AlvaVan;
using CoreDataTree.UI.MailPreview;

namespace GalneVan.Widgets.BriroNex.TabPages.Presenter
{
    abstract class ViewPresenter
    {
        #region Class Level Variable(s)

        /// <summary>
        /// Starts as the base class name. The constructor replaces it with the runtime type's name,
        /// so log entries name the concrete subclass.
        /// </summary>
        string CLASS_NAME = "ViewPresenter";

        /// <summary>
        /// Its DoWork and RunWorkerCompleted handlers are attached in the constructor.
        /// GetViewDetails calls the DoWork handler itself instead of starting the worker.
        /// </summary>
        protected BackgroundWorker m_bgworkerLoadView;

        #endregion

        #region Event Handler Property(s)

        public event RequestItem OnRequestItem;
        public event RequestGetTagDescription OnRequestGetTagDescription;
        internal event LoadViewDetails OnLoadViewDetails;
        public event delegate_OnGetHighlightTokens OnGetHighlightTokens;
        public event GetHighlightedHtmlBody OnGetHighlightedHtmlBody;
        internal event FileCreated OnFileCreated;
        public event NonHtmlBodyFound OnNonHtmlBodyFound;
        public event GetHighlightingTokesForField onGetHighlightingTokesForField;

        #endregion

        #region Delegates

        public delegate object RequestItem(object p_itemID);
        public delegate Dictionary<string, string> RequestGetTagDescription(string TagName, object p_itemID);
        public delegate Dictionary<string, HighlightTokens[]> delegate_OnGetHighlightTokens();
        internal delegate bool LoadViewDetails(object p_viewDetails);
        public delegate string GetHighlightedHtmlBody(string p_HtmlBody);
        internal delegate void FileCreated(string p_filePath);
        public delegate void NonHtmlBodyFound(string p_body);
        public delegate HighlightTokens[] GetHighlightingTokesForField(string FieldName, string FieldValue);

        #endregion

        #region Constructor(s)
        public ViewPresenter()
        {
            // For a subclass named DetailPresenter, logs are tagged "DetailPresenter", not
            // "ViewPresenter".
            CLASS_NAME = Convert.ToString(this.GetType().Name);

            try
            {
                m_bgworkerLoadView = new BackgroundWorker();
                RegisterBgWorkerEvents(true);
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "Constructor", ex);
            }
        }

        #endregion


        #region Protected Method(s)

        protected virtual void m_NonHtmlBodyFound(string p_body)
        {
            // This method has no try/catch, so an exception thrown by a subscriber reaches the
            // caller.
            if (this.OnNonHtmlBodyFound != null)
                this.OnNonHtmlBodyFound(p_body);
        }

        protected virtual string m_GetHighlightedHtmlBody(String p_HtmlBody)
        {
            // The caller gets an empty string when there is no subscriber or when the subscriber
            // throws.
            string body = string.Empty;
            try
            {
                if (this.OnGetHighlightedHtmlBody != null)
                {
                    body = this.OnGetHighlightedHtmlBody(p_HtmlBody);
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "m_GetHighlightedHtmlBody", ex);
            }
            return body;
        }

        /// <summary>
        /// Returns false when no one is subscribed or when the handler throws. Otherwise it returns
        /// the handler's own result.
        /// </summary>
        protected virtual bool m_LoadViewDetails(Object p_viewDetails)
        {
            try
            {
                if (this.OnLoadViewDetails != null)
                {
                    return this.OnLoadViewDetails(p_viewDetails);
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "m_LoadViewDetails", ex);
            }
            return false;
        }

        protected virtual HighlightTokens[] m_onGetHighlightingTokesForField(string FieldName, string FieldValue)
        {
            // Returns null when no one is subscribed. With no try/catch here, a subscriber's
            // exception reaches the caller.
            if (onGetHighlightingTokesForField != null)
            {
                return onGetHighlightingTokesForField(FieldName, FieldValue);
            }
            return null;
        }

        protected virtual Dictionary<string, HighlightTokens[]> m_OnGetHighlightTokens()
        {

            try
            {
                if (this.OnGetHighlightTokens != null)
                {
                    return this.OnGetHighlightTokens();
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "m_OnGetHighlightTokens", ex);
            }
            return null;
        }

        protected virtual void m_FileCreated(string p_filePath)
        {
            try
            {
                if (this.OnFileCreated != null)
                {
                    this.OnFileCreated(p_filePath);
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "m_FileCreated", ex);
            }
        }

        /// <summary>
        /// Returns null both when no one is subscribed and when the handler throws, so callers
        /// cannot tell those cases apart.
        /// </summary>
        protected virtual Object m_OnRequestItem(Object p_itemID)
        {
            try
            {
                if (this.OnRequestItem != null)
                {
                    return this.OnRequestItem(p_itemID);
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "m_OnRequestItem", ex);
            }
            return null;
        }

        /// <summary>
        /// The tag name and item id are passed through unchanged. The result is null when there is
        /// no subscriber or the subscriber fails.
        /// </summary>
        protected virtual Dictionary<string, string> m_OnRequestTagDescription(string TagName, Object p_itemID)
        {
            try
            {
                if (this.OnRequestGetTagDescription != null)
                {
                    return this.OnRequestGetTagDescription(TagName, p_itemID);
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "m_OnRequestTagDescription", ex);
            }
            return null;
        }
        #endregion

        #region Abstract Method(s)

        /// <summary>
        /// Subclasses build the view details here. The object they return becomes the argument to
        /// OnLoadViewDetails.
        /// </summary>
        internal abstract Object InitViewDetails(Object p_objectToView);

        #endregion

        #region Private Method(s)

        /// <summary>
        /// Pass true to attach both handlers and false to detach them. Removal works because a new
        /// delegate to the same method on the same instance compares equal to the one that was
        /// added.
        /// </summary>
        private void RegisterBgWorkerEvents(bool register)
        {
            try
            {
                if (register)
                {
                    m_bgworkerLoadView.DoWork += new DoWorkEventHandler(m_bgworkerLoadView_DoWork);
                    m_bgworkerLoadView.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_bgworkerLoadView_RunWorkerCompleted);
                }
                else
                {
                    m_bgworkerLoadView.DoWork -= new DoWorkEventHandler(m_bgworkerLoadView_DoWork);
                    m_bgworkerLoadView.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(m_bgworkerLoadView_RunWorkerCompleted);
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "RegisterBgWorkerEvents", ex);
            }
        }

        /// <summary>
        /// Runs synchronously, with no background thread. Any exception that escapes is logged
        /// under the method tag "OnTabSelected".
        /// </summary>
        public void GetViewDetails(Object p_objectToView)
        {
            try
            {
                var o = new DoWorkEventArgs(p_objectToView);
                m_bgworkerLoadView_DoWork(m_bgworkerLoadView, o);
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "OnTabSelected", ex);
            }
        }

        private void m_bgworkerLoadView_RunWorkerCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Reading e.Result on a cancelled completion throws, so this branch sends null to
                // OnLoadViewDetails and logs e.Error instead.
                if (e.Cancelled)
                {
                    this.m_LoadViewDetails(null);
                    MainUserControl.LogError(CLASS_NAME, "m_bgworkerLoadView_RunWorkerCompleted", e.Error);
                }
                else
                {
                    this.m_LoadViewDetails(e.Result);
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "m_bgworkerLoadView_RunWorkerCompleted", ex);
            }
        }

        private void m_bgworkerLoadView_DoWork(Object sender, DoWorkEventArgs e)
        {
            try
            {
                // If InitViewDetails throws, the catch below logs the exception, the completion
                // handler is never called and OnLoadViewDetails is not raised.
                e.Result = this.InitViewDetails(e.Argument);
                // The completion arguments carry the result, a null error and the DoWork cancel
                // flag.
                var res = new RunWorkerCompletedEventArgs(e.Result, null, e.Cancel);
                this.m_bgworkerLoadView_RunWorkerCompleted(m_bgworkerLoadView, res);
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "m_bgworkerLoadView_DoWork", ex);
            }
        }

        /// <summary>
        /// Each character that Path.GetInvalidFileNameChars reports for the platform becomes an
        /// underscore. On Windows, "a:b.txt" becomes "a_b.txt". The result is then cut to at most
        /// 250 characters.
        /// </summary>
        private String RemoveInvalidCharsFromFileName(String filename)
        {
            var result = filename;
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
            {
                result = result.Replace(c, '_');
            }

            if (result.Length > 250)
            {
                result = result.Substring(0, 250);
            }
            return result;
        }

        #endregion

        #region Protected Method(s)

        /// <summary>
        /// Finds "charset=" ignoring case and takes the text after it up to the first double quote,
        /// or else the first semicolon, or else the first space. For content="text/html;
        /// charset=utf-8", start lands on 'u' and end lands on the closing quote 5 characters
        /// later, giving "utf-8". The result is empty for null input, for a missing "charset=" or
        /// when no delimiter follows.
        /// </summary>
        protected String getCharSet(String p_strHtmlBody)
        {

            var strCharSet = "";
            const string charsetStart = "charset=";
            try
            {
                if (p_strHtmlBody != null)
                {


                    int start = p_strHtmlBody.IndexOf(charsetStart, StringComparison.OrdinalIgnoreCase);
                    int end = -1;
                    int count = 0;

                    if (start != -1)
                    {
                        start = start + charsetStart.Length;
                        // The delimiter search begins one character after the value start.
                        end = p_strHtmlBody.IndexOf("\"", start + 1);

                        if (end == -1)
                            end = p_strHtmlBody.IndexOf(";", start + 1);

                        if (end == -1)
                            end = p_strHtmlBody.IndexOf(" ", start + 1);

                        // A match must lie after start before its distance is used as the
                        // substring length.
                        if ((end != -1) && (end > start))
                        {
                            count = end - start;
                        }
                        if (count > 0)
                            strCharSet = p_strHtmlBody.Substring(start, count);

                    }
                }
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "getCharSet", ex);
            }
            return strCharSet;
        }
        #endregion
    }
}
