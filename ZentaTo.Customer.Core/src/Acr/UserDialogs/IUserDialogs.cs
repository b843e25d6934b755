using System;
using System.Threading;
using System.Threading.Tasks;


namespace Acr.UserDialogs
{
    /// <summary>
    /// Dialog service contract. Most dialogs come as a pair. The config overload returns an
    /// IDisposable, and disposing it dismisses the dialog. The Async overload takes an optional
    /// CancellationToken that closes the dialog from code. ActionSheetAsync puts the token before
    /// params buttons, so buttons must follow it in the call. AlertInput takes a PasswordConfig and
    /// returns a PasswordResult, the same types as PasswordAsync. The Alert overloads carry the
    /// extra flags ups, cvv and privacy. ConfirmHtmlAsync adds terms. QrDownload takes a link plus
    /// optional amount, message and symbol. ShowLoading and HideLoading are paired calls with no
    /// handle, so every show needs a matching hide.
    /// </summary>
    public interface IUserDialogs
    {
        /// <summary>
        /// Displays a alert dialog with a single Ok button
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        /// <param name="okText"></param>
        IDisposable Alert(
            String message,
            String title = null,
            String okText = null,
            bool ups = false,
            bool cvv = false,
            bool privacy = false
        );


        /// <summary>
        /// Displays a alert dialog with a single Ok button
        /// </summary>
        /// <param name="config"></param>
        IDisposable Alert(AlertConfig config);


        /// <summary>
        /// Displays a alert dialog with a single Ok button
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        /// <param name="ups"></param>
        /// <param name="cvv"></param>
        /// <param name="privacy"></param>
		/// <param name="cancelToken"></param>
        Task AlertAsync(
            string message,
            string title = null,
            string okText = null,
            bool ups = false,
            bool cvv = false,
            bool privacy = false,
			CancellationToken? cancelToken = null
        );


        /// <summary>
        /// Displays a alert dialog with a single Ok button
        /// </summary>
        /// <param name="config"></param>
		/// <param name="cancelToken"></param>
        Task AlertAsync(AlertConfig config, CancellationToken? cancelToken = null);


        /// <summary>
        /// Displays a action sheet with a variable list of buttons
        /// </summary>
        /// <param name="config"></param>
        IDisposable ActionSheet(ActionSheetConfig config);


        /// <summary>
        /// Displays a action sheet with a variable list of buttons
        /// </summary>
        /// <param name="title"></param>
        /// <param name="cancel"></param>
        /// <param name="destructive"></param>
        /// <param name="buttons"></param>
		/// <param name="cancelToken"></param>
        Task<String> ActionSheetAsync(
            String title,
            String cancel,
            String destructive,
            CancellationToken? cancelToken = null,
            params String[] buttons
        );

        /// <summary>
        /// Displays a alert dialog with a single Ok button
        /// </summary>
        /// <param name="config"></param>
        IDisposable AlertHtml(AlertConfig config);


        /// <summary>
        /// Displays a confirm dialog with ok/cancel buttons.  Used Promise so it can be chained
        /// </summary>
        /// <param name="config"></param>
        IDisposable Confirm(ConfirmConfig config);


        /// <summary>
        /// Displays a confirm dialog with ok/cancel buttons.  Used Promise so it can be chained
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        /// <param name="okText"></param>
        /// <param name="cancelText"></param>
		/// <param name="cancelToken"></param>
        Task<Boolean> ConfirmAsync(
            String message,
            String title = null,
            String okText = null,
            String cancelText = null,
			CancellationToken? cancelToken = null
        );


        /// <summary>
        /// Displays a confirm dialog with ok/cancel buttons.  Used Promise so it can be chained
        /// </summary>
        /// <param name="config"></param>
		/// <param name="cancelToken"></param>
        Task<Boolean> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null);


        /// <summary>
        /// Displays a date picker
        /// </summary>
        /// <param name="config"></param>
        IDisposable DatePrompt(DatePromptConfig config);


        /// <summary>
        /// Displays a date picker
        /// </summary>
        /// <param name="config"></param>
		/// <param name="cancelToken"></param>
        Task<DatePromptResult> DatePromptAsync(DatePromptConfig config, CancellationToken? cancelToken = null);


        /// <summary>
        /// Displays a date picker
        /// </summary>
        /// <param name="title"></param>
        /// <param name="selectedDate"></param>
        /// <param name="cancelToken"></param>
        Task<DatePromptResult> DatePromptAsync(
            string title = null,
            DateTime? selectedDate = null,
            CancellationToken? cancelToken = null
        );


        /// <summary>
        /// Displays a confirm dialog with ok/cancel buttons.
        /// </summary>
        /// <param name="config"></param>
        IDisposable ConfirmHtml(ConfirmConfig config);


        /// <summary>
        /// Displays a confirm dialog with ok/cancel buttons.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        /// <param name="okText"></param>
        /// <param name="cancelText"></param>
        /// <param name="terms"></param>
		/// <param name="cancelToken"></param>
        Task<Boolean> ConfirmHtmlAsync(
            string message,
            string title = null,
            string okText = null,
            string cancelText = null,
            string terms = null,
			CancellationToken? cancelToken = null
        );


        /// <summary>
        /// Displays a confirm dialog with ok/cancel buttons.
        /// </summary>
        /// <param name="config"></param>
		/// <param name="cancelToken"></param>
        Task<Boolean> ConfirmHtmlAsync(ConfirmConfig config, CancellationToken? cancelToken = null);


        /// <summary>
        /// Displays an update dialog with yes/no buttons and list of features
        /// </summary>
        /// <param name="config"></param>
        IDisposable Update(UpdateConfig config);


        /// <summary>
        /// Displays an update dialog with yes/no buttons and list of features
        /// </summary>
        /// <param name="message"></param>
        /// <param name="features"></param>
        /// <param name="yesText"></param>
        /// <param name="noText"></param>
		/// <param name="cancelToken"></param>
        Task<Boolean> UpdateAsync(
            String message,
            String features = null,
            String yesText = null,
            String noText = null,
			CancellationToken? cancelToken = null
        );


        /// <summary>
        /// Displays an update dialog with yes/no buttons and list of features
        /// </summary>
        /// <param name="config"></param>
		/// <param name="cancelToken"></param>
        Task<Boolean> UpdateAsync(UpdateConfig config, CancellationToken? cancelToken = null);

        /// <summary>
        /// Displays a expiration date (MM/YY) picker
        /// </summary>
        /// <param name="config"></param>
        IDisposable ExpirationDatePrompt(ExpirationDatePromptConfig config);


        /// <summary>
        /// Displays a expiration date (MM/YY) picker
        /// </summary>
        /// <param name="config"></param>
		/// <param name="cancelToken"></param>
        Task<ExpirationDatePromptResult> ExpirationDatePromptAsync(ExpirationDatePromptConfig config, CancellationToken? cancelToken = null);


        /// <summary>
        /// Displays a expiration date (MM/YY) picker
        /// </summary>
        /// <param name="title"></param>
        /// <param name="selectedDate"></param>
        /// <param name="cancelToken"></param>
        Task<ExpirationDatePromptResult> ExpirationDatePromptAsync(
            string title = null,
            DateTime? selectedDate = null,
            CancellationToken? cancelToken = null
        );

        /// <summary>
        /// Displays a prompt dialog with ok/cancel buttons and text field
        /// </summary>
        /// <param name="config"></param>
        IDisposable Prompt(PromptConfig config);


        /// <summary>
        /// Displays a prompt dialog with ok/cancel buttons and text field
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        /// <param name="okText"></param>
        /// <param name="cancelText"></param>
        /// <param name="placeholder"></param>
        /// <param name="inputType"></param>
        /// <param name="cancelToken"></param>
		Task<PromptResult> PromptAsync(
            String message,
            String title = null,
            String okText = null,
            String cancelText = null,
            String placeholder = "",
            InputType inputType = InputType.Default,
			CancellationToken? cancelToken = null
        );


        /// <summary>
        /// Displays a prompt dialog with ok/cancel buttons and text field
        /// </summary>
        /// <param name="config"></param>
        /// <param name="cancelToken"></param>
		Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null);


		/// <summary>
		/// Display a password dialog
		/// </summary>
		/// <param name="config"></param>
		IDisposable Password(PasswordConfig config);


		/// <summary>
		/// Display a password dialog
		/// </summary>
		/// <param name="message"></param>
		/// <param name="title"></param>
		/// <param name="okText"></param>
		/// <param name="cancelText"></param>
		/// <param name="cancelToken"></param>
		Task<PasswordResult> PasswordAsync(
			string message,
			string title = null,
			string okText = null,
			string cancelText = null,
			CancellationToken? cancelToken = null
		);


		/// <summary>
		/// Display a password dialog
		/// </summary>
		/// <param name="config"></param>
		/// <param name="cancelToken"></param>
		Task<PasswordResult> PasswordAsync(PasswordConfig config, CancellationToken? cancelToken = null);

		/// <summary>
		/// Display a password dialog
		/// </summary>
		/// <param name="config"></param>
		/// <param name="cancelToken"></param>
		Task<PasswordResult> AlertInput(PasswordConfig config, CancellationToken? cancelToken = null);

        /// <summary>
		/// Displays a download qr dialog with accept buttons 
		/// </summary>
		/// <returns>The download.</returns>
		/// <param name="qrLink">Qr link.</param>
		/// <param name="amount">Amount.</param>
		/// <param name="message">Message.</param>
		/// <param name="symbol">Symbol.</param>
		IDisposable QrDownload(string qrLink, string amount = null, string message = null, string symbol = null);


        /// <summary>
		/// Displays a download qr dialog with accept buttons 
		/// </summary>
		/// <returns>The download.</returns>
        /// <param name="config">Config.</param>
		IDisposable QrDownload(QrConfig config);


		/// <summary>
		/// Displays a download qr dialog with accept buttons 
		/// </summary>
		/// <returns>The download.</returns>
		/// <param name="qrLink">Qr link.</param>
		/// <param name="amount">Amount.</param>
        /// <param name="message">Message.</param>
        /// <param name="symbol">Symbol.</param>
		/// <param name="cancelToken"> Token para cancelar con fuerza el mensaje.</param>
		Task QrDownloadAsync(string qrLink, string amount = null, string message = null, string symbol= null , CancellationToken? cancelToken = null);


        /// <summary>
		/// Displays a download qr dialog with accept buttons 
		/// </summary>
		/// <returns>The download.</returns>
        /// <param name="config">Config.</param>
		/// <param name="cancelToken"> Token para cancelar con fuerza el mensaje.</param>
		Task QrDownloadAsync(QrConfig config, CancellationToken? cancelToken = null);

        /// <summary>
		/// Shows a loading spinner with an optional title
		/// </summary>
		/// <param name="title"></param>
		/// <param name="maskType"></param>
		void ShowLoading(
			String title = null,
			MaskType? maskType = null
		);


		/// <summary>
		/// Hide the current loading indicator if one exists
		/// </summary>
		void HideLoading();


		/// <summary>
		/// Shows non-interactive toast
		/// </summary>
		/// <param name="title"></param>
		/// <param name="dismissTimer"></param>
		/// <returns></returns>
		IDisposable Toast(string title, TimeSpan? dismissTimer = null);


		/// <summary>
		/// Shows non-interactive toast
		/// </summary>
		/// <param name="cfg"></param>
		/// <returns></returns>
		IDisposable Toast(ToastConfig cfg);
    }
}
