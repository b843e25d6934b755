#pragma warning disable 1591

namespace ZentaTo.Customer.Droid {
    
    
    public partial class Resource {
        
        public partial class Styleable {
            
            static Styleable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Styleable() {
            }
        }
        
        public class Transition {

            public const int fade = 2131951616;

            static Transition() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Transition() {
            }
        }
        
        public class Xml {

            public const int file_paths = 2132017152;

            public const int image_share_filepaths = 2132017153;

            public const int xamarin_essentials_fileprovider_file_paths = 2132017154;

            static Xml() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Xml() {
            }
        }
    }
}
#pragma warning restore 1591
