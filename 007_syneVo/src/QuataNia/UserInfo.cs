/*
 * Looks up domain user accounts through System.DirectoryServices.AccountManagement and copies
 * given name, surname, e-mail and login name into UserInfo objects. ActiveDirectory offers two
 * static lookups: a query-by-example search that returns a list, and a single lookup by login
 * name. Both report failure only through the shared static AusStatus. Each call resets it to "OK",
 * and on an exception replaces it with the message and stack trace, so callers read it right after
 * the call.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;

namespace QuataNia
{
    public class ActiveDirectory
    {
        /// <summary>
        /// Shared by both lookups and by every caller, so it describes only the most recent call.
        /// </summary>
        public static string AusStatus = "OK";

        public ActiveDirectory()
        {

        }

        /// <summary>
        /// Query by example: a null first or last name is left out of the filter. If any match
        /// lacks a given name or surname, that name is left null in its entry.
        /// </summary>
        public static List<UserInfo> UserAbfragen(string Domain, string Vorname, string Nachname)
        {
            AusStatus = "OK";
            List<UserInfo> AusWerte = new List<UserInfo>();

            try
            {
                using (PrincipalContext pc = new PrincipalContext(ContextType.Domain, Domain))
                {
                    // Properties set on this principal act as the search template, and
                    // PrincipalSearcher filters only on those that are not null.
                    UserPrincipal up = new UserPrincipal(pc);
                    up.GivenName = Vorname;
                    up.Surname = Nachname;
                    using (PrincipalSearcher search = new PrincipalSearcher(up))
                    {
                        foreach (Principal p in search.FindAll())
                        {
                            UserInfo tmpUser = new UserInfo();
                            // The names are read from the raw directory properties, so a missing
                            // attribute gives a null Value and the ?. keeps that field null.
                            DirectoryEntry de = p.GetUnderlyingObject() as DirectoryEntry;
                            tmpUser.Vorname = de.Properties["givenName"].Value?.ToString();
                            tmpUser.Nachname = de.Properties["sn"].Value?.ToString();
                            tmpUser.EMail = (p as UserPrincipal)?.EmailAddress;
                            tmpUser.LoginName = de.Properties["samAccountName"].Value.ToString();

                            AusWerte.Add(tmpUser);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // On any exception the list built so far is still returned, holding the matches
                // read before the failure.
                AusStatus = ex.Message + Environment.NewLine + ex.StackTrace;
            }

            return AusWerte;
        }

        public static UserInfo UserAbfragen(string Domain, string LoginName)
        {
            AusStatus = "OK";
            UserInfo AusWerte = new UserInfo();

            try
            {
                using (PrincipalContext pc = new PrincipalContext(ContextType.Domain, Domain))
                {
                    // Any exception in this block, including one while reading the found
                    // principal, is caught below, and the returned UserInfo then holds only the
                    // fields set before it.
                    UserPrincipal up = UserPrincipal.FindByIdentity(pc, LoginName);
                    AusWerte.Vorname = up.GivenName;
                    AusWerte.Nachname = up.Surname;
                    AusWerte.EMail = up.EmailAddress;
                    // The login name is echoed from the argument rather than read back from the
                    // directory.
                    AusWerte.LoginName = LoginName;
                }
            }
            catch (Exception ex)
            {
                AusStatus = ex.Message + Environment.NewLine + ex.StackTrace;
            }

            return AusWerte;
        }
    }

    public class UserInfo
    {
        public string Vorname { get; set; }
        public string Nachname { get; set; }
        public string EMail { get; set; }
        public string LoginName { get; set; }

        public UserInfo()
        {

        }
    }
}
