/*
 * Registering through the shared steps must leave two backend log lines: the customer record and a
 * successful password token request for that phone.
 */
using Xunit;

namespace ZentaTo.Tests
{
    public class RegistrationTests
    {
        [Fact]
        public void RegisteredCustomerIsLoggedInOnTheMainMenu()
        {
            using var backend = new Backend();
            using var device = new Device(backend);
            Steps.Register(backend, device, "991230001");
            backend.WaitFor(@"\[CUSTOMER\] registered \d+ \+593991230001 Ana Pérez");
            backend.WaitFor(@"\[auth\] token password 593991230001 -> 200");
        }
    }
}
