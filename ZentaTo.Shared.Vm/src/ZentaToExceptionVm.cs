/*
 * Carries an error response: a numeric code, a message, a numeric severity, and a list of Error
 * entries that is null until assigned.
 */
using System.Collections.Generic;

namespace ZentaTo.Shared.Vm
{
    public class ZentaToExceptionVm
    {
        public int Code { get; set; }

        public string Message { get; set; }

        public int Severity { get; set; }

        public List<Error> Errors { get; set; }
    }
}
