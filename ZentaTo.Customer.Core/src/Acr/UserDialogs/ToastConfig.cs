/*
 * Describes one toast, whose Duration is copied from DefaultDuration (2.5 seconds unless changed)
 * when the config is constructed.
 */
using System;

namespace Acr.UserDialogs {
    public class ToastConfig {
        public static TimeSpan DefaultDuration { get; set; } = TimeSpan.FromSeconds(2.5);

        public ToastConfig(string message) {
            this.Message = message;
        }

        public string Message { get; set; }
        public TimeSpan Duration { get; set; } = DefaultDuration;
        public ToastPosition Position { get; set; }
        public ToastAction Action { get; set; }
    }
}
