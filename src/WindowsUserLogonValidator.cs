using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace DRALAREN.Guide.Common
{
    /// <summary>
    /// Given user credentials check that they are valid
    /// </summary>
    public class WindowsUserLogonValidator
    {
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword,
        int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// Check if a user with a match password and domain exists
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="domainName"></param>
        /// <param name="error">The error message if the validation fails</param>
        /// <returns></returns>
        public static bool ValidateUser(string userName, string password, string domainName, out string error)
        {
            bool ret = false;
            error = string.Empty;
            IntPtr token = IntPtr.Zero;
            try
            {
                // Validate the user.
                ret = LogonUser(userName, // user name
                                domainName, // domain
                                password, // password
                                (int)WindowsLogonType.LOGON32_LOGON_INTERACTIVE, // log on type
                                (int)WindowsLogonProvider.LOGON32_PROVIDER_DEFAULT, // log on provider
                                ref token // access token
                                );
                if (!ret)
                {
                    Win32Exception w32ex =
                        new Win32Exception(Marshal.GetLastWin32Error());

                    error = w32ex.Message + ".";
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                if (token != IntPtr.Zero)
                    CloseHandle(token);
            }

            return ret;
        }

        /// <summary>
        /// The numbers must match the Win32 logon constants. Only the interactive type and the
        /// default provider are used here.
        /// </summary>
        private enum WindowsLogonType : int
        {
            LOGON32_LOGON_INTERACTIVE = 2,
            LOGON32_LOGON_NETWORK = 3,
            LOGON32_LOGON_BATCH = 4,
            LOGON32_LOGON_SERVICE = 5,
            LOGON32_LOGON_UNLOCK = 7
        }

        private enum WindowsLogonProvider : int
        {
            LOGON32_PROVIDER_DEFAULT = 0,
            LOGON32_PROVIDER_WINNT35 = 1,
            LOGON32_PROVIDER_WINNT40 = 2,
            LOGON32_PROVIDER_WINNT50 = 3
        }
    }
}
