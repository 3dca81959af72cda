/*
 * Checks that a mailbox can be reached with given admin credentials, for either an Exchange or an
 * Office 365 export. A constructor stores the credentials in the field that matches the export
 * type. ValidateUser, which takes its argument as an object cast to AsyncState, reads the global
 * ExportOptionView.ExpAs rather than the stored type and calls the matching ADOperations check. It
 * then keeps the token info and writes the result into GeneralSettings before setting the caller's
 * completion event.
 */
using System;
using System.Windows.Forms;
using TORTEZA.Writer.SysWriterCommon;
using TORTEZA.ADExchangeManager;
using Logger;
using static ExportModule.Settings;
using AsyncHelpers;


namespace ExportUserValidation
{
  internal class UserValidationPresenter
  {
    /// <summary>
    /// Static, so each new presenter replaces the logger for every instance.
    /// </summary>
    public static Logger.ExceptionLogger logger;

    public TORTEZA.Writer.SysWriterCommon.ExchangeUserCredentials ExchangeCredentials;
    public TORTEZA.Writer.SysWriterCommon.ExchangeUserCredentials Office365Credentials;
    
    private TORTEZA.Writer.SysWriterCommon.ExchangeUserCredentials credentials;
    private ExportModule.Settings.ExportAs exportAs;
    
    private TORTEZA.ADExchangeManager.ADOperations adOperations;
    
    /// <summary>
    /// Stays empty unless a validation call reaches GetTokenInfo without throwing.
    /// </summary>
    public string TokenInfo;

    
    /// <summary>
    /// Fills only ExchangeCredentials, so an Office 365 run through this presenter ends with a
    /// caught exception and a false result.
    /// </summary>
    public UserValidationPresenter(TORTEZA.Writer.SysWriterCommon.ExchangeUserCredentials userCredentials)
    {
      
      adOperations = new TORTEZA.ADExchangeManager.ADOperations();

      TokenInfo = string.Empty;

      ExchangeCredentials = userCredentials;

      logger = new Logger.ExceptionLogger("UserValidationControlPresenter");
    }

    /// <summary>
    /// For validating email Id
    /// </summary>    
    public UserValidationPresenter(TORTEZA.Writer.SysWriterCommon.ExchangeUserCredentials userCredentials, ExportModule.Settings.ExportAs exportType)
    {
      adOperations = new TORTEZA.ADExchangeManager.ADOperations();

      TokenInfo = string.Empty;
      if (exportType == ExportModule.Settings.ExportAs.EXCHANGE)
        ExchangeCredentials = userCredentials;
      else
        Office365Credentials = userCredentials;
      exportAs = exportType;

      logger = new Logger.ExceptionLogger("UserValidationControlPresenter");
    }
    #region "Brivitia Implementation
    /// <summary>
    /// Verify if the Credentials entered is valid for that mailbox.
    /// </summary>    
    public void ValidateUser(object p_objParam)
    {
      bool bRetVal = false;
      string mailBoxNameWithoutAlias = "";

      AsyncState objParam = (AsyncState)p_objParam;
      // A missing credential object makes the Office 365 read throw, which is swallowed here and
      // leaves the name empty.
      if (ExportModule.ExportOptionView.ExpAs == ExportModule.Settings.ExportAs.EXCHANGE)
      {
        mailBoxNameWithoutAlias = ExchangeCredentials.SamAccountName;
      }
      else if (ExportModule.ExportOptionView.ExpAs == ExportModule.Settings.ExportAs.Office365)
      {
        try
        {
          mailBoxNameWithoutAlias = Office365Credentials.SamAccountName;
        }
        catch (Exception) { }
      }

      try
      {
        if (ExportModule.ExportOptionView.ExpAs == ExportModule.Settings.ExportAs.EXCHANGE)
        {
          string strDomainName = ExchangeCredentials.UserAdmin.UserName;
          if (!string.IsNullOrEmpty(ExchangeCredentials.UserSMTPAdd))
            GeneralSettings.m_dtMailboxInfo.Rows[objParam.RetryCount]["User SMTP Address"] = ExchangeCredentials.UserSMTPAdd;
          ExchangeCredentials.UserAdmin.UserName = strDomainName;
          bRetVal = adOperations.ValidateExchangeEmailID(ExchangeCredentials.ExchangeServerIP, mailBoxNameWithoutAlias, strDomainName, ExchangeCredentials.UserAdmin.Password, ExportModule.Settings.GeneralSettings.m_useImpersonationExch);
          TokenInfo = adOperations.GetTokenInfo();
        }
        else if (ExportModule.ExportOptionView.ExpAs == ExportModule.Settings.ExportAs.Office365)
        {
          bRetVal = adOperations.ValidateOffice365EmailID(mailBoxNameWithoutAlias, Office365Credentials.UserAdmin.UserName, Office365Credentials.UserAdmin.Password, ExportModule.Settings.GeneralSettings.m_UseImpersonationO365);
          TokenInfo = adOperations.GetTokenInfo();
          if (ExportModule.ExportOptionView.ExpAs == ExportModule.Settings.ExportAs.Office365)
          {
            // Only the first successful Office 365 credentials are kept globally; later ones do
            // not overwrite them.
            if (bRetVal && GeneralSettings.m_objO365UserCredentials == null)
            {
              GeneralSettings.m_objO365UserCredentials = Office365Credentials;
            }
          }
        }
      }
      catch (Exception err)
      {
        logger.LogDebug("UserValidationControlPresenter", "ValidateUser", err);
      }
      finally
      {
        // Runs even after an exception, so a waiting thread is always released. IsCancelled
        // receives the validation result, true on success.
        GeneralSettings.m_bIsMailboxNameInvalid = !bRetVal;
        objParam.IsCancelled = bRetVal;
        if (objParam.CompletedEvent != null) objParam.CompletedEvent.Set();
      }
    }
    #endregion
  }
}
