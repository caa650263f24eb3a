/*
 * Singleton wrapper around a COM enhanced-security controller that handles 21 CFR sign-on,
 * security-context switching and audit logging. The private constructor creates the controller by
 * CLSID and asks whether 21 CFR is enabled for the instrument found in the registry; if it is,
 * auto-logoff settings are read from an INI file. Almost every public method does nothing unless
 * that enabled flag is set. A logon runs InitServer, then a register or unregister step, then sets
 * the application context and initializes the auditor, which writes a logon audit entry. UserName
 * and DomainName cache the signed-in identity for audit records.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;

namespace DRALAREN.Guide.Common
{
    /// <summary>
    /// Translation of enhanced security interface (C++) 
    /// </summary>
    public class EnhancedSecurity
    {

        #region Data Members


        /// <summary>
        /// Stays null if creation throws; Initialize then clears m_enhancedSecurityEnabled, which
        /// the flag-guarded methods rely on to avoid touching it.
        /// </summary>
        private PESControllerLib.IPESController m_esController;
        private bool m_enhancedSecurityEnabled;
        /// <summary>
        /// Zero, passed as the user id to every context call.
        /// </summary>
        private const int INVALID_UID = 0;
        private bool m_enableAutoLogoff;
        /// <summary>
        /// Used as the auto-logoff timeout until the settings file supplies a value that parses as
        /// a long.
        /// </summary>
        private const long DefaultTimeoutValue = 999L;
        private const string PE21CFR_REGISTRY_PATH = @"SOFTWARE\GalleVan\Pe21cfr";
        /// <summary>
        /// Win32 INI reader behind IniReadValue.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal,
        int size,string filePath);
        /// <summary>
        /// Created lazily under _lockObject by Instance, so the first access runs the constructor
        /// and every later access gets the same object.
        /// </summary>
        private static EnhancedSecurity _instance = null;
        /// <summary>
        /// Values 0 to 2 index m_securityUserTypeName, and MaxUserType sets the upper bound of the
        /// loop in IsUserInValidGroup.
        /// </summary>
        private enum SecurityUserType : int
        {
            CalmelixUser = 0, // Note: This user type name has been changed to Operator in the UI.
            CalmelixTSE = 1,
            CalmelixAdmin = 2,
            MaxUserType = 3,
            UserTypeInvalid = 4
        };
        private static object _lockObject = new Object();
        public static EnhancedSecurity Instance
        {
            get
            {
                lock (_lockObject)
                {
                    if (_instance == null)
                    {
                        _instance = new EnhancedSecurity();
                    }

                    return _instance;
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Identifier passed to the controller's Initialize call.
        /// </summary>
        private string m_PESControllerID = "PES_CONTROLLER_ID_PLACEHOLDER";
        /// <summary>
        /// Overwritten by each logon method with the application name it was given.
        /// </summary>
        private string m_ApplicationName = String.Empty;
        private long m_timeout = DefaultTimeoutValue;
        /// <summary>
        /// Passed as the event category name in every AuditWrite call; the caller's eventCategory
        /// goes in as a separate argument.
        /// </summary>
        private string m_eventCategoryName = "JANUS_INFO";

        /// <summary>
        /// Group names indexed by SecurityUserType values 0 to 2, so this order must match the
        /// enum.
        /// </summary>
        private readonly string[] m_securityUserTypeName = new string[] { "Calmelix User", "Calmelix TSE", "Calmelix Admin" };


        private EnhancedSecurity()
        {
            try
            {
                // Initialize catches the controller errors itself, so these handlers only see
                // failures from the default-property setup; as a result Instance does not throw
                // from construction.
                Initialize();
            }
            catch (System.Runtime.InteropServices.COMException ce)
            {
                System.Diagnostics.Trace.WriteLine(ce.Message);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message);
            }
        }

        private void Initialize()
        {
            // Default settings.
            UserName = string.Empty;
            DomainName = String.Empty;
            JaaWasLaunchedFromWinPREP = false;
            try
            {
                // Creates the COM object registered under this CLSID; if the class is not
                // registered this throws, and the catch below disables enhanced security.
                m_esController = (PESControllerLib.IPESController)Activator.CreateInstance(
                    Marshal.GetTypeFromCLSID(new System.Guid("93170B32-5F9B-48B0-B5D4-EA8EEEE5B6BF")));
                m_esController.Initialize(m_PESControllerID);
                // A missing instrument-list key makes GetInstrumentId21CFR throw; that is caught
                // below and leaves security disabled.
                m_enhancedSecurityEnabled = Is21CFREnabled(GetInstrumentId21CFR());
                if (m_enhancedSecurityEnabled == true)
                {
                    GetAutoLogoffSettings();
                }
            }
            catch (Exception)
            {
                // Any failure during setup switches the whole class to disabled mode, so the later
                // guarded calls become no-ops.
                m_enhancedSecurityEnabled = false;
            }
        }

        private bool GetAutoLogoffSettings()
        {
            bool retVal = false;
            try
            {
                string instrumentId21CFR = GetInstrumentId21CFR();
                // The INI read runs in application context, and the finally block switches back to
                // workstation context even when a step throws.
                if (this.m_esController.GetPESServer().InitServer("Janus", instrumentId21CFR) == true)
                {
                    SetApplicationContext();
                    string settingsFile =
                        System.IO.Path.Combine(Get21CFRInstallationPath(), instrumentId21CFR, @"pe21cfr_settings.ini");
                    // The value must be exactly "Yes"; for example "yes" or an empty value leaves
                    // auto-logoff off and the timeout at its default.
                    if (IniReadValue(settingsFile, "Security", "EnableAutoLogoff") == "Yes")
                    {
                        m_enableAutoLogoff = true;
                        long timeout;
                        // A value that does not parse keeps the previous timeout, which is 999
                        // unless it was already changed.
                        if (long.TryParse(IniReadValue(settingsFile, "Security", "Timeout"), out timeout))
                        {
                            m_timeout = timeout;
                        }
                    }

                }
            }
            catch (Exception exc)
            {
                System.Diagnostics.Trace.WriteLine(exc.Message);
            }
            finally
            {
                SetWorkstationContext();
            }
            return retVal;
        }

        /// <summary>
        /// Indicates whether 21 CFR is enabled for the instrument
        /// </summary>
        public bool IsEnhancedSecurityEnabled
        {
            get
            {
                return m_enhancedSecurityEnabled;
            }
        }


        public bool JaaWasLaunchedFromWinPREP { get; set; }


        public void SetWorkstationContext()
        {

            if (m_enhancedSecurityEnabled)
            {
                System.Diagnostics.Trace.WriteLine("SetWorkstationContext");
                // Zero is cast to uint for the server call; this does nothing when security is
                // disabled.
                m_esController.GetPESServer().SetWorkstationContext((uint)INVALID_UID);
            }
        }

        /// <summary>
        /// Set the enhanced security context to the application.
        /// </summary>
        public void SetApplicationContext()
        {
            if (m_enhancedSecurityEnabled)
            {
                System.Diagnostics.Trace.WriteLine("SetApplicationContext");
                m_esController.GetPESServer().SetApplicationContext((uint)INVALID_UID);
            }
        }

        /// <summary>
        /// Get the security context - the security context must be one of ESSecContext
        /// </summary>
        /// <returns></returns>
        public int GetCurrentContext()
        {
            // Callers get -1 when security is disabled; otherwise they get the server's context
            // value.
            int securityContext = -1;
            if (m_enhancedSecurityEnabled)
            {
                System.Diagnostics.Trace.WriteLine("GetCurrentContext");
                securityContext = m_esController.GetPESServer().GetCurrentContext(INVALID_UID);
            }
            return securityContext;
        }

        /// <summary>
        /// Set a timeout event
        /// </summary>
        /// <param name="hNotityEvent"></param>
        /// <param name="secTimeout"></param>
        public void SetLogonTimeoutEvent(long hNotityEvent, int secTimeout)
        {
            if (m_enhancedSecurityEnabled)
            {
                System.Diagnostics.Trace.WriteLine("SetLogonTimeoutEvent");
                // Does nothing when security is disabled; the handle and the seconds are cast to
                // the unsigned types the server expects.
                m_esController.GetPESServer().SetLogonTimeoutEvent((uint)hNotityEvent, (UInt32)secTimeout);
            }
        }

        /// <summary>
        /// Set a call back that takes window messages at the timeout point.
        /// </summary>
        /// <param name="hAppWindow"></param>
        /// <param name="wNotifyCodeLow"></param>
        /// <param name="wNotifyCodeHigh"></param>
        /// <param name="secTimeout"></param>
        public void SetLogonTimeoutWinMsg(long hAppWindow, long wNotifyCodeLow, long wNotifyCodeHigh, int secTimeout)
        {
            if (m_enhancedSecurityEnabled)
            {
                System.Diagnostics.Trace.WriteLine("SetLogonTimeoutWinMsg");
                // Each notify code is cast to ushort, so only its low 16 bits reach the server;
                // for example 0x10001 arrives as 1.
                m_esController.GetPESServer().SetLogonTimeoutWinMsg((uint)hAppWindow, (ushort)wNotifyCodeLow,
                                                                    (ushort)wNotifyCodeHigh, (UInt32)secTimeout);
            }

        }
        /// <summary>
        /// Get the current instrument's 21CFR Id
        /// </summary>
        private static string GetInstrumentId21CFR()
        {
            string[] instrumentList;
            // OpenSubKey returns null for a missing key, so a missing instrument list makes
            // GetSubKeyNames throw from this method.
            using (RegistryKey instrumentListKey = Registry.LocalMachine.OpenSubKey(PE21CFR_REGISTRY_PATH + @"\InstrumentList"))
            {
                instrumentList = instrumentListKey.GetSubKeyNames();
            }

            string instrumentId21cfr = string.Empty;
            // Assuming that a Janus is installed, find and return the instrument ID.
            foreach (string instName in instrumentList)
            {
                   // The loop does not stop at the first hit, so the last subkey starting with
                   // that prefix wins; for example [JAN1, X, JAN2] gives JAN2. If none match, the
                   // result is an empty string.
                   if (instName.IndexOf(@"JAN") == 0)
                   {
                       instrumentId21cfr = instName;
                   }
            }
            return instrumentId21cfr;
        }

        /// <summary>
        /// Get the 21CFR installation path
        /// </summary>
        /// <returns></returns>
        private static string Get21CFRInstallationPath()
        {
            using (RegistryKey openSubKey = Registry.LocalMachine.OpenSubKey(PE21CFR_REGISTRY_PATH))
            {
                // A missing value returns null, and the Path.Combine in GetAutoLogoffSettings then
                // throws ArgumentNullException, which that method catches and traces.
                return (string)openSubKey.GetValue("Installedpath");
            }
            
        }

        /// <summary>
        /// Is 21 CFR enabled for the instrument.
        /// </summary>
        /// <param name="instrumentId21CFR"></param>
        /// <returns></returns>
        private bool Is21CFREnabled(string instrumentId21CFR)
        {
            bool ret = false;
            try
            {
                // Both handlers below report false, so any failure in this query reads as "not
                // enabled"; COM failures also trace their error code.
                if (m_esController.Is21CFREnabled(instrumentId21CFR))
                {
                    ret = true;
                    System.Diagnostics.Trace.WriteLine("Security enabled is true");
                }
            }

            catch (System.Runtime.InteropServices.COMException ce)
            {
                System.Diagnostics.Trace.WriteLine(
                    string.Format(
                        "Exception raised by m_esController.Is21CFREnabled call with error code: {0}: {1}",
                        ce.ErrorCode,
                        ce.Message));
                ret = false;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(
                    "Exception raised by m_esController.Is21CFREnabled call:" + e.Message);
                ret = false;
            }
            return ret;
        }

        #region Common 21CFR methods

        /// <summary>
        /// Returns true without prompting when the controller is missing, no instrument id is
        /// found, or security is disabled; it returns false only after a failed or declined logon
        /// or an exception.
        /// </summary>
        public bool LogonWithUIIfRequired(string applicationName)
        {
            bool ret = true;
            if (m_esController != null)
            {
                string instrumentId21CFR = GetInstrumentId21CFR();
                if (instrumentId21CFR != String.Empty)
                {
                    m_ApplicationName = applicationName;

                    if (m_enhancedSecurityEnabled)
                    {

                        try
                        {
                            if (this.m_esController.GetPESServer().InitServer(m_ApplicationName, instrumentId21CFR) == true)
                            {

                                bool result = true;

                                // An application that is already registered is unregistered and
                                // treated as logged on without a prompt; otherwise LogonUser shows
                                // the logon UI until it succeeds or the user gives up.
                                if (this.m_esController.GetPESServer().IsApplicationRegistered(m_ApplicationName))
                                {
                                    m_esController.GetPESServer().UnregisterApplicationByName(m_ApplicationName);
                                }
                                else
                                {
                                    // Register the application.
                                    result = LogonUser(m_ApplicationName);
                                }
                                if (result == true)
                                {
                                    // This repeats InitServer and the registration check before
                                    // switching context and initializing the auditor.
                                    SetToApplicationContextAndInitializeAuditor(applicationName);
                                }
                                ret = result;
                            }
                        }
                        catch (System.Runtime.InteropServices.COMException ce)
                        {
                            // Errors are shown to the user and reported as a failed logon.
                            MessageBox.Show(ce.Message);
                            ret = false;
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show(e.Message);
                            ret = false;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Set context to application and initialize the 21 CFR auditor.
        /// </summary>
        /// <param name="applicationName"></param>
        public void SetToApplicationContextAndInitializeAuditor(string applicationName)
        {
            try
            {
                string instrumentId21CFR = GetInstrumentId21CFR();
                // The && short-circuits, so InitServer is never called while security is disabled.
                if (m_enhancedSecurityEnabled && this.m_esController.GetPESServer().InitServer(applicationName, instrumentId21CFR) == true)
                {
                    if (this.m_esController.GetPESServer().IsApplicationRegistered(applicationName))
                    {
                        m_esController.GetPESServer().UnregisterApplicationByName(applicationName);
                    }
                    this.m_esController.GetPESServer().SetApplicationContext((uint)INVALID_UID);
                    // The auditor must be initialized before LogAuditEvent can write the
                    // activation entry that follows.
                    this.m_esController.GetPESAuditor().InitAuditor(applicationName, instrumentId21CFR);

                    // Log a message to the audit log after log-in.
                    string message = string.Format("{0} activated", applicationName);
                    LogAuditEvent(message, "Logon");
                }
            }
            catch (System.Runtime.InteropServices.COMException ce)
            {
                MessageBox.Show(ce.Message);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Attempt to log on with a user name and password against an indicated domain.
        /// </summary>
        /// <param name="applicationName"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="domainName"></param>
        /// <param name="errMessage"></param>
        /// <returns></returns>
        public bool LogonWithCredentials(string applicationName, string userName, string password,
                                         string domainName, out string errMessage)
        {
            // When security is disabled or no instrument id is found, the method returns true
            // without checking the credentials and leaves errMessage empty.
            bool ret = true;
            errMessage = string.Empty;
            if (m_esController != null && m_enhancedSecurityEnabled)
            {
                string instrumentId21CFR = GetInstrumentId21CFR();
                if (instrumentId21CFR != String.Empty)
                {
                    m_ApplicationName = applicationName;

                    // Register the application.

                    if (m_enhancedSecurityEnabled)
                    {

                        try
                        {
                            if (this.m_esController.GetPESServer().InitServer(m_ApplicationName, instrumentId21CFR) ==
                                true)
                            {
                                ret = LogonUserWithCredential(applicationName, userName, password,
                                                              domainName, out errMessage);
                            }
                        }
                        catch (System.Runtime.InteropServices.COMException ce)
                        {
                            errMessage = ce.Message;
                            ret = false;
                        }
                        catch (Exception e)
                        {
                            errMessage = e.Message;
                            ret = false;
                        }
                    }
                }
            }
            return ret;
        }

        public void LogAuditEvent(string eventDescription, string eventCategory = "")
        {
            try
            {
                if (m_enhancedSecurityEnabled)
                {
                    // The audit file path is the auditor's directory and file name joined with a
                    // backslash.
                    string auditFile = this.m_esController.GetPESAuditor().SystemAuditPath +
                                       @"\" +
                                       this.m_esController.GetPESAuditor().SystemAuditFile;

                    // Check to make sure that we have the logged in user name
                    if (this.UserName == string.Empty && this.m_esController.GetPESServer().IsUserLoggedIn())
                    {
                        int userID = this.m_esController.GetPESServer().GetCurrentUserID();
                        string dn;
                        this.UserName = this.m_esController.GetPESServer().GetUserName(userID, out dn);
                        this.DomainName = dn;
                    }
                    // Two-element string array passed by ref as extra audit data; its entries are
                    // left null.
                    Array Data = new string[2];
                    this.m_esController.GetPESAuditor().AuditWrite(
                        auditFile,
                        this.m_eventCategoryName,
                        this.DomainName + @"\" + this.UserName,
                        eventCategory,
                        eventDescription,
                        ref Data);
                }
            }
            catch (System.Runtime.InteropServices.COMException ce)
            {
                MessageBox.Show(string.Format(this.ESLogAuditExceptionWithErrorCode,
                                            ce.ErrorCode,
                                            ce.Message));
                // A COM failure while writing the audit record is shown and then ends the process
                // with exit code 5; any other exception propagates to the caller.
                Environment.Exit(5);
            }
        }

        /// <summary>
        /// The domain list is read in application context, and the finally block restores
        /// workstation context even if enumeration throws. The exception itself still propagates.
        /// When security is disabled or the list is empty, the only entry is the machine name.
        /// </summary>
        public List<string> EnumerateDomains()
        {
            List<string> domains = new List<string>();
            if (m_enhancedSecurityEnabled)
            {
                try
                {
                    this.SetApplicationContext();
                    foreach (var domain in m_esController.GetPESServer().GetDomainList(""))
                    {
                        domains.Add(domain.ToString());
                    }
                }
                finally
                {
                    this.SetWorkstationContext();
                }
            }
            if (domains.Count == 0)
            {
                domains.Add(System.Environment.MachineName);
            }
            return domains;
        }

        /// <summary>
        /// Auto log-off settings
        /// </summary>
        public bool EnableAutoLogoff
        {
            get { return m_enableAutoLogoff; }
        }

        /// <summary>
        /// Auto-log off timeout value.
        /// </summary>
        public long Timeout
        {
            get { return m_timeout; }
        }

        #endregion
        #endregion

        #region Private Methods

        /// <summary>
        /// Repeats the interactive logon until it succeeds or the user answers No. Tracing the
        /// results: -1 shows the failure message and asks to retry; 0 leaves the loop with false
        /// and no prompt; a positive id in a valid group succeeds; a positive id outside every
        /// group is logged off and the group-membership message is shown.
        /// </summary>
        private bool LogonUser(string applicationName)
        {
            bool bSuccess = false;
            int userId = -1;
            string strErrMsg = ESLoginFailed;
            bool result = true;
            do
            {
                try
                {
                    strErrMsg = ESLoginFailed;
                    result = true;
                    // The cached name is the previous user's; the next audit event reads the new one.
                    UserName = string.Empty;
                    DomainName = string.Empty;
                    userId = this.m_esController.GetPESServer().Logon();
                    if (userId != -1)
                    {
                        if (userId > 0)
                        {
                            result = IsUserInValidGroup();

                            if (result == false)
                            {
                                strErrMsg = ESGroupMembershipFailed;
                                // That was a security failure.
                                m_esController.GetPESServer().Logoff(false);
                            }
                            else
                            {
                                bSuccess = true;
                            }
                        }

                        // Reached when the id is 0 or the user is in a valid group; a 0 id exits
                        // with bSuccess still false.
                        if (result == true)
                        {
                            // No user cancellation has been entered hence break
                            break;
                        }
                    }
                }


                catch (System.Runtime.InteropServices.COMException)
                {
                    strErrMsg = ESLoginFailed;
                }
                catch (Exception)
                {
                    // For non-COM exceptions the server's own error description replaces the
                    // generic message when its last error code is non-zero.
                    uint dwLastError = this.m_esController.GetPESServer().GetLastError();

                    // dwLastError will not be 0 here if -1 is returned like in the case of cancel during logon.
                    if (dwLastError > 0)
                    {
                        strErrMsg = this.m_esController.GetPESServer().GetLastErrorDescription(dwLastError);
                    }
                }
                if (bSuccess == false)
                {
                    // The retry question is appended to whichever message was chosen, and Yes runs
                    // Logon again.
                    strErrMsg += ESRetyLogin;

                    if (DialogResult.No == MessageBox.Show(
                        strErrMsg,
                        applicationName, MessageBoxButtons.YesNo))
                    {
                        break;
                    }
                }
            } while (bSuccess == false);
            return bSuccess;
        }

        private bool LogonUserWithCredential(string applicationName, string userName,
                                             string password, string domainName,
                                             out string errMessage)
        {
            bool bSuccess = false;
            int userId = -1;
            string strErrMsg = ESLoginFailed;
            errMessage = string.Empty;
            try
            {
                string error;
                // Windows checks the credentials first, and the security server is only contacted
                // when they pass; on failure the Windows error text follows the generic message.
                if (WindowsUserLogonValidator.ValidateUser(userName, password, domainName, out error))
                {
                    // Any user already logged on to the server is logged off before the new logon.
                    if (m_esController.GetPESServer().GetCurrentUserID() != 0)
                    {
                        m_esController.GetPESServer().Logoff(false);
                    }
                    strErrMsg = ESLoginFailed;
                    // The cached name is the previous user's; the next audit event reads the new one.
                    UserName = string.Empty;
                    DomainName = string.Empty;
                    userId = m_esController.GetPESServer().LogonWithCredentials(domainName, userName,
                                                                                password);

                    // An id of 0 falls through with false and an empty errMessage.
                    if (userId != -1)
                    {
                        if (userId > 0)
                        {
                            if (!IsUserInValidGroup())
                            {
                                strErrMsg = ESGroupMembershipFailed;
                                // That was a security failure.
                                m_esController.GetPESServer().Logoff(false);
                                errMessage = strErrMsg;
                            }
                            else
                            {
                                bSuccess = true;
                                // Success also switches to application context and initializes the
                                // auditor, which writes the activation audit entry.
                                SetToApplicationContextAndInitializeAuditor(applicationName);
                            }
                        }
                    }
                }
                else
                {
                    errMessage = ESLoginFailed + " " + error;
                }
            }

            catch (System.Runtime.InteropServices.COMException)
            {
                // COM failures report the generic message followed by the server's description of
                // its last error.
                errMessage = ESLoginFailed + " ";
                uint dwLastError = this.m_esController.GetPESServer().GetLastError();
                errMessage += m_esController.GetPESServer().GetLastErrorDescription(dwLastError);
            }
            catch (Exception)
            {
                uint dwLastError = this.m_esController.GetPESServer().GetLastError();

                // dwLastError will not be 0 here if -1 is returned like in the case of cancel during logon.
                if (dwLastError > 0)
                {
                    strErrMsg = this.m_esController.GetPESServer().GetLastErrorDescription(dwLastError);
                    errMessage = strErrMsg;
                }
                else
                {
                    errMessage = ESLoginFailed;
                }
            }

            return bSuccess;
        }


        /// <summary>
        /// Check that the current enhanced security user is in a valid PE user group.
        /// </summary>
        /// <returns>True if the user is in a valid group.</returns>
        private bool IsUserInValidGroup()
        {
            bool bISUserInGroup = false;
            PESControllerLib.UserGroupType groupType = PESControllerLib.UserGroupType.ugAll;
// ReSharper disable RedundantCast
            for (int i = (int)SecurityUserType.MaxUserType - 1; i >= 0; i--)
// ReSharper restore RedundantCast
            {
                if (this.m_esController.GetPESServer().IsUserInGroup((uint)this.m_esController.GetPESServer().GetCurrentUserID(), this.m_securityUserTypeName[i], ref groupType))
                {
                    bISUserInGroup = true;
                    break;
                }
            }
            return bISUserInGroup;
        }
        /// <summary>
        /// Read a value from the standard format Janus config file.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        private string IniReadValue(string path, string Section, string Key)
        {
            // A missing key yields the empty default, and values longer than the buffer are cut
            // off to fit the 255-character buffer.
            StringBuilder temp = new StringBuilder(/*RetVal*/ 255);
            GetPrivateProfileString(Section, Key, "", temp, /*RetVal*/ 255, path);
            return temp.ToString();
        }

        #endregion

        #region reseources

        /// <summary>
        /// Used as a format string, with the COM error code and the message as its two arguments.
        /// </summary>
        string ESLogAuditExceptionWithErrorCode { get { return Properties.Resources.ESLogAuditExceptionWithErrorCode; } }
        string ESLoginFailed { get { return Properties.Resources.ESLoginFailed; } }
        string ESGroupMembershipFailed { get { return Properties.Resources.ESGroupMembershipFailed; } }
        string ESRetyLogin { get { return Properties.Resources.ESRetyLogin; } }

        #endregion


        #region data
        /// <summary>
        /// Cached identity written into audit records; each logon attempt clears it, and
        /// LogAuditEvent refills it when a user is logged in.
        /// </summary>
        public string DomainName { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }
        #endregion
    }
}
