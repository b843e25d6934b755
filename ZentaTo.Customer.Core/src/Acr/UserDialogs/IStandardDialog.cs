/*
 * Declares dialog contracts: an optional Android style id, a disposable progress dialog with
 * title, percent and show/hide, and a title-and-message config with an Ok/Value result.
 */
namespace Acr.UserDialogs
{
    public interface IAndroidStyleDialogConfig
    {
        int? AndroidStyleId { get; set; }
    }

    public interface IProgressDialog : System.IDisposable
    {
        string Title { get; set; }
        int PercentComplete { get; set; }
        bool IsShowing { get; }

        void Show();
        void Hide();
    }

    public interface IStandardDialogConfig
    {
        string Title { get; set; }
        string Message { get; set; }
    }

    public interface IStandardDialogResult<T>
    {
        bool Ok { get; }
        T Value { get; }
    }
}
