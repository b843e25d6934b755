/*
 * Holds the title for a loading indicator; each new instance copies the static DefaultTitle, and
 * SetTitle returns the same instance for chaining.
 */
using System;

namespace Acr.UserDialogs {
    public class LoadingConfig {
        public static string DefaultTitle { get; set; } = "Loading";

        public string Title { get; set; }

        public LoadingConfig() {
            this.Title = LoadingConfig.DefaultTitle;
        }

        public LoadingConfig SetTitle(String title) {
            this.Title = title;
            return this;
        }
    }
}
