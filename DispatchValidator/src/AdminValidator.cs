/*
 * Decides whether the current Windows user is an administrator in two ways and returns true if
 * either one agrees. First it asks the process's WindowsPrincipal whether it holds the built-in
 * Administrator role. Then it looks up the bare account name in the local machine's account store
 * and, when exactly one account matches, checks that account's membership in the local
 * "Administrators" group. Both the intermediate and the final answer are written to the console.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.DirectoryServices.AccountManagement;

namespace DispatchValidator
{
    public static class AdminValidator
    {
        public static bool IsUserAdmin()
        {
            bool isAdmin = false;
            WindowsIdentity user = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(user);
            isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            Console.WriteLine(isAdmin);
            {
                PrincipalContext PC = new PrincipalContext(ContextType.Machine, Environment.MachineName);
                UserPrincipal up = new UserPrincipal(PC);
                // The identity name has the form DOMAIN\name, and only the part after the last
                // backslash becomes the search filter: "HOST\svc" searches for "svc".
                up.Name = WindowsIdentity.GetCurrent().Name.Split('\\').Last();
                PrincipalSearchResult<Principal> userExists = new PrincipalSearcher(up).FindAll();
                // If no account or several accounts match, the group check is skipped and the
                // role-based answer stands.
                if (userExists.Count() == 1)
                {
                    foreach (var userDetail in userExists)
                    {
                        UserPrincipal upn = (UserPrincipal)userDetail;
                        try
                        {
                            GroupPrincipal Administrator = GroupPrincipal.FindByIdentity(PC, "Administrators");
                            if (upn.IsMemberOf(Administrator))
                            {
                                // The group check can only raise the flag; it never clears a true
                                // result from the role test.
                                isAdmin = true;
                            }
                        }
                        finally
                        {
                            if (upn != null)
                            {
                                upn.Dispose();
                            }
                        }
                    }
                }
            }
            Console.WriteLine(isAdmin);
            return isAdmin;
        }
    }
}
