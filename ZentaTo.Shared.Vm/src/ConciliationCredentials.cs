/*
 * Holds a user name and password pair as plain strings.
 */
namespace ZentaTo.Shared.Vm
{
    public class ConciliationCredentials
    {
        public string UserName { get; set; }

        public string Password { get; set; }
    }
}
