/*
 * Lets FFImageLoading log through its IMiniLogger interface, holding an MvvmCross log named after
 * this class.
 */
using MvvmCross;
using MvvmCross.Logging;

namespace ZentaTo.Customer.Core.Helpers
{
    class FFImageLoadingLogger : FFImageLoading.Helpers.IMiniLogger
    {
        IMvxLog _logger;

        public FFImageLoadingLogger()
        {
			// IMvxLogProvider must already be registered in the MvvmCross container when this is
			// constructed.
			_logger = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor(nameof(FFImageLoadingLogger));
		}

		public void Debug(string message)
        {
        }

        public void Error(string errorMessage)
        {
        }

        public void Error(string errorMessage, System.Exception ex)
        {
        }
    }
}
