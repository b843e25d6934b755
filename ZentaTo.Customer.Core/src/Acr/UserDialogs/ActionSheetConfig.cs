using System.Collections.Generic;

namespace Acr.UserDialogs {
    /// <summary>
    /// Action sheet: a title, the option list, and optional cancel and destructive entries.
    /// </summary>
    public class ActionSheetConfig : IAndroidStyleDialogConfig {
        public static int? DefaultAndroidStyleId { get; set; }

        public string Title { get; set; }
        public string Message { get; set; }
        public ActionSheetOption Cancel { get; set; }
        public ActionSheetOption Destructive { get; set; }
        public IList<ActionSheetOption> Options { get; set; } = new List<ActionSheetOption>();
        public int? AndroidStyleId { get; set; } = DefaultAndroidStyleId;
    }
}
