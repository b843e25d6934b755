// Stand-in for Acr.UserDialogs' Android side (not served for net10.0), implementing the core's IUserDialogs for the
// console device. Every dialog the app opens becomes a PendingDialog in UserDialogs.Dialogs (oldest first; raised
// through UserDialogs.DialogOpened/DialogClosed) with its kind, title, message, buttons, choices and input hints,
// until the device answers it: Ok() / Ok(text) / Ok(date) / Cancel() / Choose(index). The answer runs on the UI
// thread: the config's OnAction callback, then the awaited task completes. Disposing the returned handle or cancelling
// the token closes the dialog unanswered; a dialog also closes when its activity is destroyed. ShowLoading/HideLoading
// set UserDialogs.IsLoading (and LoadingTitle); toasts go to UserDialogs.Toasts (raised through UserDialogs.ToastShown).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;

namespace Acr.UserDialogs
{
    public enum DialogKind
    {
        Alert,
        Confirm,
        ActionSheet,
        Prompt,
        Password,
        DatePrompt,
        ExpirationDatePrompt,
        Update,
        QrDownload,
    }

    // A dialog on screen waiting for the user's answer.
    public sealed class PendingDialog
    {
        internal Func<object, bool> OnOk;
        internal Action OnCancel;
        internal Action<int> OnChoose;

        internal PendingDialog(DialogKind kind)
        {
            Kind = kind;
            Activity = UserDialogs.TopActivity;
        }

        public DialogKind Kind { get; }
        public Activity Activity { get; }
        public string Title { get; internal set; }
        public string Message { get; internal set; }
        public bool IsHtml { get; internal set; }
        public string OkText { get; internal set; }
        // Null when the dialog has no cancel button.
        public string CancelText { get; internal set; }
        public IReadOnlyList<string> Choices { get; internal set; } = new string[0];
        public string Placeholder { get; internal set; }
        public string Text { get; internal set; }
        public InputType InputType { get; internal set; }
        public int? MaxLength { get; internal set; }
        public DateTime? SelectedDate { get; internal set; }
        // Other things the dialog shows (ups/cvv/privacy flags, terms, features, QR link, amount...).
        public IDictionary<string, string> Extras { get; } = new Dictionary<string, string>();
        public bool IsOpen { get; private set; } = true;

        // The OK/accept button; for prompts the typed text, for date pickers the date. False when the dialog is closed
        // or refuses the input (a prompt's validation failing).
        public bool Ok() => Ok((object)null);

        public bool Ok(string text) => Ok((object)text);

        public bool Ok(DateTime date) => Ok((object)date);

        bool Ok(object value) => Answer(() => OnOk(value));

        public bool Cancel() => CancelText != null && Answer(() =>
        {
            OnCancel?.Invoke();
            return true;
        });

        // An action-sheet choice by its index in Choices.
        public bool Choose(int index) => OnChoose != null && index >= 0 && index < Choices.Count && Answer(() =>
        {
            OnChoose(index);
            return true;
        });

        bool Answer(Func<bool> action)
        {
            return Looper.MainLooper.PostAndWait(() =>
            {
                if (!IsOpen || !action())
                {
                    return false;
                }
                Close();
                return true;
            });
        }

        internal void Close()
        {
            if (!IsOpen)
            {
                return;
            }
            IsOpen = false;
            UserDialogs.Remove(this);
        }

        public override string ToString()
        {
            var buttons = Choices.Count > 0 ? string.Join(" | ", Choices) : OkText + (CancelText != null ? " | " + CancelText : string.Empty);
            return $"[{Kind}] {Title}: {Message} ({buttons})";
        }
    }

    public static class UserDialogs
    {
        static readonly ObservableCollection<PendingDialog> _dialogs = new ObservableCollection<PendingDialog>();
        static readonly List<ToastConfig> _toasts = new List<ToastConfig>();
        static Func<Activity> _topActivity = () => ActivityStack.Top;

        static UserDialogs()
        {
            Dialogs = new ReadOnlyObservableCollection<PendingDialog>(_dialogs);
            ActivityStack.ActivityDestroyed += activity =>
            {
                foreach (var dialog in Open.Where(d => d.Activity == activity))
                {
                    dialog.Close();
                }
            };
        }

        /// <summary>
        /// Preset to a UserDialogsImpl in this stub, so Instance works before Init is called; in
        /// Acr.UserDialogs on Android the Instance getter throws until Init has run.
        /// </summary>
        public static IUserDialogs Instance { get; set; } = new UserDialogsImpl();

        public static ReadOnlyObservableCollection<PendingDialog> Dialogs { get; }

        public static IReadOnlyList<PendingDialog> Open
        {
            get
            {
                lock (_dialogs)
                {
                    return _dialogs.ToList();
                }
            }
        }

        public static event Action<PendingDialog> DialogOpened;
        public static event Action<PendingDialog> DialogClosed;
        public static event Action<ToastConfig> ToastShown;

        public static bool IsLoading { get; internal set; }
        public static string LoadingTitle { get; internal set; }

        public static IReadOnlyList<ToastConfig> Toasts
        {
            get
            {
                lock (_toasts)
                {
                    return _toasts.ToList();
                }
            }
        }

        internal static Activity TopActivity => _topActivity();

        public static void Init(Func<Activity> topActivityFunc)
        {
            _topActivity = topActivityFunc;
            Instance ??= new UserDialogsImpl();
        }

        public static void Init(Activity activity) => Init(() => ActivityStack.Top ?? activity);

        internal static void Add(PendingDialog dialog)
        {
            lock (_dialogs)
            {
                _dialogs.Add(dialog);
            }
            DialogOpened?.Invoke(dialog);
        }

        internal static void Remove(PendingDialog dialog)
        {
            lock (_dialogs)
            {
                _dialogs.Remove(dialog);
            }
            DialogClosed?.Invoke(dialog);
        }

        internal static void AddToast(ToastConfig config)
        {
            lock (_toasts)
            {
                _toasts.Add(config);
            }
            ToastShown?.Invoke(config);
        }
    }

    public class UserDialogsImpl : IUserDialogs
    {
        static IDisposable Open(PendingDialog dialog)
        {
            UserDialogs.Add(dialog);
            return new DisposableAction(() => Looper.MainLooper.Post(dialog.Close));
        }

        // Shows the dialog and completes the task from its answer; the token closes it and cancels the task.
        static Task<T> OpenAsync<T>(PendingDialog dialog, Func<object, T> ok, Func<T> cancel, CancellationToken? cancelToken)
        {
            var source = new TaskCompletionSource<T>();
            var okAction = dialog.OnOk;
            dialog.OnOk = value =>
            {
                if (okAction != null && !okAction(value))
                {
                    return false;
                }
                source.TrySetResult(ok(value));
                return true;
            };
            var cancelAction = dialog.OnCancel;
            dialog.OnCancel = () =>
            {
                cancelAction?.Invoke();
                source.TrySetResult(cancel());
            };
            var handle = Open(dialog);
            cancelToken?.Register(() =>
            {
                handle.Dispose();
                source.TrySetCanceled();
            });
            return source.Task;
        }

        static PendingDialog AlertDialog(AlertConfig config, bool html = false) => new PendingDialog(DialogKind.Alert)
        {
            Title = config.Title,
            Message = config.Message,
            OkText = config.OkText,
            IsHtml = html,
            OnOk = _ =>
            {
                config.OnAction?.Invoke();
                return true;
            },
        };

        static AlertConfig AlertConfigFor(string message, string title, string okText, bool ups) =>
            new AlertConfig { Message = message, Title = title, OkText = okText ?? AlertConfig.DefaultOkText, Ups = ups };

        static void Flags(PendingDialog dialog, bool ups, bool cvv, bool privacy)
        {
            if (ups)
            {
                dialog.Extras["ups"] = "true";
            }
            if (cvv)
            {
                dialog.Extras["cvv"] = "true";
            }
            if (privacy)
            {
                dialog.Extras["privacy"] = "true";
            }
        }

        public IDisposable Alert(string message, string title = null, string okText = null, bool ups = false, bool cvv = false, bool privacy = false)
        {
            var dialog = AlertDialog(AlertConfigFor(message, title, okText, ups));
            Flags(dialog, ups, cvv, privacy);
            return Open(dialog);
        }

        public IDisposable Alert(AlertConfig config)
        {
            var dialog = AlertDialog(config);
            Flags(dialog, config.Ups, false, false);
            return Open(dialog);
        }

        public Task AlertAsync(string message, string title = null, string okText = null, bool ups = false, bool cvv = false, bool privacy = false, CancellationToken? cancelToken = null)
        {
            var dialog = AlertDialog(AlertConfigFor(message, title, okText, ups));
            Flags(dialog, ups, cvv, privacy);
            return OpenAsync(dialog, _ => true, () => false, cancelToken);
        }

        public Task AlertAsync(AlertConfig config, CancellationToken? cancelToken = null)
        {
            var dialog = AlertDialog(config);
            Flags(dialog, config.Ups, false, false);
            return OpenAsync(dialog, _ => true, () => false, cancelToken);
        }

        public IDisposable AlertHtml(AlertConfig config) => Open(AlertDialog(config, true));

        static PendingDialog ActionSheetDialog(ActionSheetConfig config)
        {
            var options = config.Options.ToList();
            if (config.Destructive != null)
            {
                options.Add(config.Destructive);
            }
            return new PendingDialog(DialogKind.ActionSheet)
            {
                Title = config.Title,
                Message = config.Message,
                Choices = options.Select(o => o.Text).ToList(),
                CancelText = config.Cancel?.Text,
                OnChoose = index => options[index].Action?.Invoke(),
                OnCancel = () => config.Cancel?.Action?.Invoke(),
            };
        }

        public IDisposable ActionSheet(ActionSheetConfig config) => Open(ActionSheetDialog(config));

        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            var source = new TaskCompletionSource<string>();
            var config = new ActionSheetConfig { Title = title };
            foreach (var button in buttons ?? new string[0])
            {
                config.Options.Add(new ActionSheetOption(button, () => source.TrySetResult(button)));
            }
            if (destructive != null)
            {
                config.Destructive = new ActionSheetOption(destructive, () => source.TrySetResult(destructive));
            }
            if (cancel != null)
            {
                config.Cancel = new ActionSheetOption(cancel, () => source.TrySetResult(cancel));
            }
            var handle = ActionSheet(config);
            cancelToken?.Register(() =>
            {
                handle.Dispose();
                source.TrySetCanceled();
            });
            return source.Task;
        }

        static PendingDialog ConfirmDialog(ConfirmConfig config, bool html = false) => new PendingDialog(DialogKind.Confirm)
        {
            Title = config.Title,
            Message = config.Message,
            OkText = config.OkText,
            CancelText = config.CancelText,
            IsHtml = html,
            OnOk = _ =>
            {
                config.OnAction?.Invoke(true);
                return true;
            },
            OnCancel = () => config.OnAction?.Invoke(false),
        };

        static ConfirmConfig ConfirmConfigFor(string message, string title, string okText, string cancelText) => new ConfirmConfig
        {
            Message = message,
            Title = title,
            OkText = okText ?? ConfirmConfig.DefaultOkText,
            CancelText = cancelText ?? ConfirmConfig.DefaultCancelText,
        };

        public IDisposable Confirm(ConfirmConfig config) => Open(ConfirmDialog(config));

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null) =>
            ConfirmAsync(ConfirmConfigFor(message, title, okText, cancelText), cancelToken);

        public Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null) =>
            OpenAsync(ConfirmDialog(config), _ => true, () => false, cancelToken);

        public IDisposable ConfirmHtml(ConfirmConfig config) => Open(ConfirmDialog(config, true));

        public Task<bool> ConfirmHtmlAsync(string message, string title = null, string okText = null, string cancelText = null, string terms = null, CancellationToken? cancelToken = null)
        {
            var dialog = ConfirmDialog(ConfirmConfigFor(message, title, okText, cancelText), true);
            if (terms != null)
            {
                dialog.Extras["terms"] = terms;
            }
            return OpenAsync(dialog, _ => true, () => false, cancelToken);
        }

        public Task<bool> ConfirmHtmlAsync(ConfirmConfig config, CancellationToken? cancelToken = null) =>
            OpenAsync(ConfirmDialog(config, true), _ => true, () => false, cancelToken);

        static DateTime DateOf(object value, DateTime? fallback) => value is DateTime date ? date : fallback ?? DateTime.Today;

        static PendingDialog DateDialog(DatePromptConfig config) => new PendingDialog(DialogKind.DatePrompt)
        {
            Title = config.Title,
            OkText = config.OkText,
            CancelText = config.CancelText,
            SelectedDate = config.SelectedDate,
            OnOk = value =>
            {
                var date = DateOf(value, config.SelectedDate);
                if ((config.MinimumDate != null && date < config.MinimumDate) || (config.MaximumDate != null && date > config.MaximumDate))
                {
                    return false;
                }
                config.OnAction?.Invoke(new DatePromptResult(true, date));
                return true;
            },
            OnCancel = () => config.OnAction?.Invoke(new DatePromptResult(false, config.SelectedDate ?? DateTime.Today)),
        };

        public IDisposable DatePrompt(DatePromptConfig config) => Open(DateDialog(config));

        public Task<DatePromptResult> DatePromptAsync(DatePromptConfig config, CancellationToken? cancelToken = null) =>
            OpenAsync(DateDialog(config), value => new DatePromptResult(true, DateOf(value, config.SelectedDate)), () => new DatePromptResult(false, config.SelectedDate ?? DateTime.Today), cancelToken);

        public Task<DatePromptResult> DatePromptAsync(string title = null, DateTime? selectedDate = null, CancellationToken? cancelToken = null) =>
            DatePromptAsync(new DatePromptConfig { Title = title, SelectedDate = selectedDate }, cancelToken);

        static PendingDialog ExpirationDialog(ExpirationDatePromptConfig config) => new PendingDialog(DialogKind.ExpirationDatePrompt)
        {
            Title = config.Title,
            OkText = config.OkText,
            CancelText = config.CancelText,
            SelectedDate = config.SelectedDate,
            OnOk = value =>
            {
                var date = DateOf(value, config.SelectedDate);
                if ((config.MinimumDate != null && date < config.MinimumDate) || (config.MaximumDate != null && date > config.MaximumDate))
                {
                    return false;
                }
                config.OnAction?.Invoke(new ExpirationDatePromptResult(true, date));
                return true;
            },
            OnCancel = () => config.OnAction?.Invoke(new ExpirationDatePromptResult(false, config.SelectedDate ?? DateTime.Today)),
        };

        public IDisposable ExpirationDatePrompt(ExpirationDatePromptConfig config) => Open(ExpirationDialog(config));

        public Task<ExpirationDatePromptResult> ExpirationDatePromptAsync(ExpirationDatePromptConfig config, CancellationToken? cancelToken = null) =>
            OpenAsync(ExpirationDialog(config), value => new ExpirationDatePromptResult(true, DateOf(value, config.SelectedDate)), () => new ExpirationDatePromptResult(false, config.SelectedDate ?? DateTime.Today), cancelToken);

        public Task<ExpirationDatePromptResult> ExpirationDatePromptAsync(string title = null, DateTime? selectedDate = null, CancellationToken? cancelToken = null) =>
            ExpirationDatePromptAsync(new ExpirationDatePromptConfig { Title = title, SelectedDate = selectedDate }, cancelToken);

        static PendingDialog UpdateDialog(UpdateConfig config) => new PendingDialog(DialogKind.Update)
        {
            Message = config.Message,
            OkText = config.YesText,
            CancelText = config.NoText,
            OnOk = _ =>
            {
                config.OnAction?.Invoke(true);
                return true;
            },
            OnCancel = () => config.OnAction?.Invoke(false),
        };

        static void WithFeatures(PendingDialog dialog, string features)
        {
            if (features != null)
            {
                dialog.Extras["features"] = features;
            }
        }

        public IDisposable Update(UpdateConfig config)
        {
            var dialog = UpdateDialog(config);
            WithFeatures(dialog, config.Features);
            return Open(dialog);
        }

        public Task<bool> UpdateAsync(string message, string features = null, string yesText = null, string noText = null, CancellationToken? cancelToken = null) =>
            UpdateAsync(new UpdateConfig { Message = message, Features = features, YesText = yesText ?? UpdateConfig.DefaultYes, NoText = noText ?? UpdateConfig.DefaultNo }, cancelToken);

        public Task<bool> UpdateAsync(UpdateConfig config, CancellationToken? cancelToken = null)
        {
            var dialog = UpdateDialog(config);
            WithFeatures(dialog, config.Features);
            return OpenAsync(dialog, _ => true, () => false, cancelToken);
        }

        // Applies the prompt's length limit and validation to the typed text; null when OK is refused.
        static string Validate(string text, int? maxLength, Action<PromptTextChangedArgs> onTextChanged)
        {
            text ??= string.Empty;
            if (maxLength is int max && text.Length > max)
            {
                text = text.Substring(0, max);
            }
            if (onTextChanged != null)
            {
                var args = new PromptTextChangedArgs { Value = text };
                onTextChanged(args);
                if (!args.IsValid)
                {
                    return null;
                }
                text = args.Value;
            }
            return text;
        }

        static PendingDialog PromptDialog(PromptConfig config) => new PendingDialog(DialogKind.Prompt)
        {
            Title = config.Title,
            Message = config.Message,
            OkText = config.OkText,
            CancelText = config.CancelText,
            Placeholder = config.Placeholder,
            Text = config.Text,
            InputType = config.InputType,
            MaxLength = config.MaxLength,
            OnOk = value =>
            {
                var text = Validate(value as string ?? config.Text, config.MaxLength, config.OnTextChanged);
                if (text == null)
                {
                    return false;
                }
                config.Text = text;
                config.OnAction?.Invoke(new PromptResult(true, text));
                return true;
            },
            OnCancel = () => config.OnAction?.Invoke(new PromptResult(false, config.Text)),
        };

        public IDisposable Prompt(PromptConfig config) => Open(PromptDialog(config));

        public Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default, CancellationToken? cancelToken = null) =>
            PromptAsync(new PromptConfig
            {
                Message = message,
                Title = title,
                OkText = okText ?? PromptConfig.DefaultOkText,
                CancelText = cancelText ?? PromptConfig.DefaultCancelText,
                Placeholder = placeholder,
                InputType = inputType,
            }, cancelToken);

        public Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null) =>
            OpenAsync(PromptDialog(config), _ => new PromptResult(true, config.Text), () => new PromptResult(false, config.Text), cancelToken);

        static PendingDialog PasswordDialog(PasswordConfig config) => new PendingDialog(DialogKind.Password)
        {
            Title = config.Title,
            Message = config.Message,
            OkText = config.OkText,
            CancelText = config.IsCancellable ? config.CancelText : null,
            Placeholder = config.Placeholder,
            Text = config.Text,
            InputType = config.InputType,
            MaxLength = config.MaxLength,
            OnOk = value =>
            {
                var text = Validate(value as string ?? config.Text, config.MaxLength, config.OnTextChanged);
                if (text == null)
                {
                    return false;
                }
                config.Text = text;
                config.OnAction?.Invoke(new PasswordResult(true, text));
                return true;
            },
            OnCancel = () => config.OnAction?.Invoke(new PasswordResult(false, config.Text)),
        };

        public IDisposable Password(PasswordConfig config)
        {
            var dialog = PasswordDialog(config);
            if (config.IsSms)
            {
                dialog.Extras["sms"] = "true";
            }
            return Open(dialog);
        }

        public Task<PasswordResult> PasswordAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null) =>
            PasswordAsync(new PasswordConfig
            {
                Message = message,
                Title = title,
                OkText = okText ?? PasswordConfig.DefaultOkText,
                CancelText = cancelText ?? PasswordConfig.DefaultCancelText,
                InputType = InputType.Password,
            }, cancelToken);

        public Task<PasswordResult> PasswordAsync(PasswordConfig config, CancellationToken? cancelToken = null)
        {
            var dialog = PasswordDialog(config);
            if (config.IsSms)
            {
                dialog.Extras["sms"] = "true";
            }
            return OpenAsync(dialog, _ => new PasswordResult(true, config.Text), () => new PasswordResult(false, config.Text), cancelToken);
        }

        public Task<PasswordResult> AlertInput(PasswordConfig config, CancellationToken? cancelToken = null) => PasswordAsync(config, cancelToken);

        static PendingDialog QrDialog(QrConfig config)
        {
            var dialog = new PendingDialog(DialogKind.QrDownload)
            {
                Message = config.Message,
                OkText = AlertConfig.DefaultOkText,
                OnOk = _ =>
                {
                    config.OnAction?.Invoke();
                    return true;
                },
            };
            dialog.Extras["qrLink"] = config.QrLink;
            if (config.Amount != null)
            {
                dialog.Extras["amount"] = config.Amount;
            }
            if (config.Symbol != null)
            {
                dialog.Extras["symbol"] = config.Symbol;
            }
            return dialog;
        }

        static QrConfig QrConfigFor(string qrLink, string amount, string message, string symbol) =>
            new QrConfig { QrLink = qrLink, Amount = amount, Message = message, Symbol = symbol };

        public IDisposable QrDownload(string qrLink, string amount = null, string message = null, string symbol = null) => QrDownload(QrConfigFor(qrLink, amount, message, symbol));

        public IDisposable QrDownload(QrConfig config) => Open(QrDialog(config));

        public Task QrDownloadAsync(string qrLink, string amount = null, string message = null, string symbol = null, CancellationToken? cancelToken = null) =>
            QrDownloadAsync(QrConfigFor(qrLink, amount, message, symbol), cancelToken);

        public Task QrDownloadAsync(QrConfig config, CancellationToken? cancelToken = null) => OpenAsync(QrDialog(config), _ => true, () => false, cancelToken);

        /// <summary>
        /// In this stub maskType is ignored and nothing is drawn: only IsLoading and LoadingTitle
        /// change. Acr.UserDialogs shows a progress overlay masked according to maskType.
        /// </summary>
        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            UserDialogs.LoadingTitle = title ?? LoadingConfig.DefaultTitle;
            UserDialogs.IsLoading = true;
        }

        public void HideLoading()
        {
            UserDialogs.IsLoading = false;
            UserDialogs.LoadingTitle = null;
        }

        public IDisposable Toast(string title, TimeSpan? dismissTimer = null) =>
            Toast(new ToastConfig(title) { Duration = dismissTimer ?? ToastConfig.DefaultDuration });

        /// <summary>
        /// In this stub the toast is only recorded in Toasts and raised through ToastShown.
        /// Duration, Position and Action have no effect, and nothing here removes it again, unlike
        /// Acr.UserDialogs, which shows the toast on screen for Duration.
        /// </summary>
        public IDisposable Toast(ToastConfig cfg)
        {
            UserDialogs.AddToast(cfg);
            return new DisposableAction();
        }
    }
}
